using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Map selection screen: masks cover locked maps, and a tapped map is saved as the level to play.
/// </summary>
public class MapControl : MonoBehaviour {

	public AudioClip clickButtonEff;
	public GameObject mask2, mask3, mask4, mask5;

	AudioSource sound;

	int maxLevel, currLevel;

	// Use this for initialization
	void Start () {
		Constants.isShowUnlockPopup = false;
		sound = GetComponent<AudioSource>();
		UnlockLevel();
	}

	/// <summary>
	/// The highest level saved so far counts as unlocked, so every map up to it loses its mask. For
	/// example, a highest value of 3 clears mask2 and mask3 and leaves 4 and 5 locked. It is kept
	/// apart from the saved level, which a tap on an earlier map lowers.
	/// </summary>
	void UnlockLevel(){
		maxLevel = Mathf.Max(PlayerPrefs.GetInt("MaxLevel",1), PlayerPrefs.GetInt("CurrentLevel",1));
		PlayerPrefs.SetInt("MaxLevel",maxLevel);
		print("current level = " + maxLevel);
		if(maxLevel > 4){
			mask2.SetActive(false);
			mask3.SetActive(false);
			mask4.SetActive(false);
			mask5.SetActive(false);
		}else if(maxLevel > 3){
			mask2.SetActive(false);
			mask3.SetActive(false);
			mask4.SetActive(false);
		}else if(maxLevel > 2){
			mask2.SetActive(false);
			mask3.SetActive(false);
		}else if(maxLevel > 1){
			mask2.SetActive(false);
		}
	}


	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.Raycast(ray.origin,ray.direction);
			if(hit.collider){
				string objName = hit.collider.gameObject.transform.name;
				// CheckMap runs before the button checks, so a tap on a map only saves the level
				// and loads no scene.
				CheckMap(objName);

				if(objName == "ButtonHome"){
					StartCoroutine(LoadScene("Menu"));
				}else if(objName == "ButtonPlay"){
					StartCoroutine(LoadScene("GamePlay"));
				}else if(objName == "ButtonCharacter"){
					StartCoroutine(LoadScene("Character"));
				}
			}
		}
	}

	/// <summary>
	/// The short wait lets the click sound start before the scene change cuts it off.
	/// </summary>
	IEnumerator LoadScene(string sceneName){
		sound.PlayOneShot(clickButtonEff,1f);
		yield return new WaitForSeconds(0.2f);
		SceneManager.LoadScene(sceneName);
	}

	void CheckMap(string name){
		if(name == "Map1"){
			print("chon map 1");
			PlayerPrefs.SetInt("CurrentLevel",1);
		}else if(name == "Map2"){
			// A map still under its mask is locked, so the tap is ignored and the saved level
			// stays as it was.
			if(!mask2.activeInHierarchy){
				print("chon map 2");
				PlayerPrefs.SetInt("CurrentLevel",2);
			}
		}else if(name == "Map3"){
			if(!mask3.activeInHierarchy){
				print("chon map 3");
				PlayerPrefs.SetInt("CurrentLevel",3);
			}
		}else if(name == "Map4"){
			if(!mask4.activeInHierarchy){
				print("chon map 4");
				PlayerPrefs.SetInt("CurrentLevel",4);
			}
		}else if(name == "Map5"){
			if(!mask5.activeInHierarchy){
				print("chon map 5");
				PlayerPrefs.SetInt("CurrentLevel",5);
			}
		}


	}

}
