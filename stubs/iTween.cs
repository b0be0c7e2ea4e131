// Stands in for the iTween tweening script: MoveTo eases an object to the given x and y, a step each frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { easeInQuad }

	Hashtable args;
	Vector3 from;
	float elapsed;

	public static Hashtable Hash(params object[] args){
		Hashtable table = new Hashtable();
		for(int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args){
		target.AddComponent<iTween>().args = args;
	}

	void Start(){
		from = transform.position;
	}

	void Update(){
		elapsed += Time.deltaTime;
		float t = Math.Min(elapsed / Convert.ToSingle(args["time"]), 1);
		if(args["easetype"] is EaseType.easeInQuad) t *= t;
		transform.position = new Vector3(Value("x", from.x, t), Value("y", from.y, t), from.z);
		enabled = t < 1;
	}

	float Value(string key, float start, float t){
		if(!args.ContainsKey(key)) return start;
		return t < 1 ? Mathf.Lerp(start, Convert.ToSingle(args[key]), t) : Convert.ToSingle(args[key]);
	}
}
