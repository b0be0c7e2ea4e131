// Stands in for the Spine runtime: animations are names on tracks and the skeleton keeps its tint; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine {
	public class AnimationState {
		Dictionary<int, List<string>> tracks = new Dictionary<int, List<string>>();

		List<string> Track(int track){
			if(!tracks.ContainsKey(track)) tracks[track] = new List<string>();
			return tracks[track];
		}

		public void SetAnimation(int track, string name, bool loop){
			ClearTrack(track);
			Track(track).Add(name);
		}

		public void AddAnimation(int track, string name, bool loop, float delay){ Track(track).Add(name); }
		public void ClearTrack(int track){ Track(track).Clear(); }
		/// <summary>
		/// Queued names never advance: this stays the first name until the track is set or cleared,
		/// unlike Spine, which moves to each added animation in turn.
		/// </summary>
		public string GetCurrent(int track){ return Track(track).Count > 0 ? Track(track)[0] : null; }
		public override string ToString(){ return GetCurrent(0); }
	}

	public class Skeleton {
		public Color color = new Color(1, 1, 1);
		public void SetColor(Color color){ this.color = color; }
		public override string ToString(){ return color.ToString(); }
	}
}

namespace Spine.Unity {
	public class SkeletonAnimation : MonoBehaviour {
		public AnimationState state = new AnimationState();
		public Skeleton Skeleton = new Skeleton();
	}

	public class SpineAnimationAttribute : Attribute {}
}
