using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Replays the player's path from the queues of its own number (ShadowsN reads posN and stateN),
/// a lag's worth of samples behind.
/// </summary>
public class ShadowsControl : MonoBehaviour {

	public PlayerControl main;
	public int lag = 60;

	Queue<Vector2> pos, state;

	void Start () {
		string number = name.Replace("Shadows", "");
		pos = (Queue<Vector2>)typeof(PlayerControl).GetField("pos" + number).GetValue(main);
		state = (Queue<Vector2>)typeof(PlayerControl).GetField("state" + number).GetValue(main);
	}

	void Update () {
		if(pos.Count >= lag){
			transform.position = pos.Dequeue();
			Vector2 velocity = state.Dequeue();
			if(velocity.x < 0){
				transform.localScale = new Vector3(1, 1, 1);
			}else if(velocity.x > 0){
				transform.localScale = new Vector3(-1, 1, 1);
			}
		}
	}
}
