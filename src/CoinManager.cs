using UnityEngine;

/// <summary>
/// Keeps one coin in play: once the last one is taken, the next appears at a random spawn point.
/// </summary>
public class CoinManager : MonoBehaviour {

	public bool isHasCoin;
	public Vector2[] spawnPoints;

	void Update () {
		if(!isHasCoin){
			isHasCoin = true;
			Instantiate(Resources.Load("Coin"), spawnPoints[Random.Range(0, spawnPoints.Length)], Quaternion.identity);
		}
	}
}
