/*
 * Shows the house matching the saved current level, then each frame spawns one Key prefab at a
 * fixed point once the shared score reaches that level's target.
 */
using UnityEngine;

public class LevelControl : MonoBehaviour {

	public GameObject house1, house2, house3, house4, house5;

	/// <summary>
	/// Set when the key spawns, so Update's check succeeds at most once per scene load.
	/// </summary>
	bool isHasKey;

	Vector2 startPos = new Vector2(0, 17f);

	int level;

	void Awake(){
		InitGame();
	}

	void InitGame(){
		Constants.nextLevel = false;
		// Defaults to 1 when nothing is saved; a value outside 1 to 5 activates no house.
		level = PlayerPrefs.GetInt("CurrentLevel",1);
		print(gameObject.name + " level " + level);
		if(level == 1){
			house1.SetActive(true);
		}else if(level == 2){
			house2.SetActive(true);
		}else if(level == 3){
			house3.SetActive(true);
		}else if(level == 4){
			house4.SetActive(true);
		}else if(level == 5){
			house5.SetActive(true);
		}
	}


	// Update is called once per frame
	void Update () {

		if(!Constants.nextLevel && !isHasKey){
			// Targets are 30, 50, 100 and 250 for levels 1 to 4; level 5 has no branch, so no key
			// spawns there.
			if(Constants.score >= 30 && level == 1){
				Constants.nextLevel = true;
				isHasKey = true;
				Instantiate(Resources.Load("Key"),startPos,Quaternion.identity);
			}else if(Constants.score >= 50 && level == 2){
				Constants.nextLevel = true;
				isHasKey = true;
				Instantiate(Resources.Load("Key"),startPos,Quaternion.identity);
			}else if(Constants.score >= 100 && level == 3){
				Constants.nextLevel = true;
				isHasKey = true;
				Instantiate(Resources.Load("Key"),startPos,Quaternion.identity);
			}else if(Constants.score >= 250 && level == 4){
				Constants.nextLevel = true;
				isHasKey = true;
				Instantiate(Resources.Load("Key"),startPos,Quaternion.identity);
			}
			 
		}

	}
}
