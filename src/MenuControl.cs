/*
 * Runs the main menu: on start it slides three buttons into place and matches the sound button's
 * sprite to the global audio pause. Each frame a click is raycast into the 2D scene, and the hit
 * object's name picks sound toggling, a scene load or opening the store link; Escape quits.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using System;
using UnityEngine.UI;

public class MenuControl : MonoBehaviour {

	public GameObject soundBtn;
	public Sprite soundOn, soundOff;
	public AudioClip clickEff;

	public GameObject btnPlay, btnShop, btnMoreGame; 

	AudioSource sound;

	void Awake(){
		// WaitForSeconds uses scaled time, so the delays in LoadScene and ShowMyStore would never
		// end if the scale stayed at 0.
		Time.timeScale = 1;
	}
		
	void Start () {
		sound = GetComponent<AudioSource>();

		PlayerPrefs.SetInt("level",1);
		CheckSoundState();
		// Each button tweens to its own y over 0.1, 0.2 and 0.3 seconds, so they arrive one after
		// another.
		iTween.MoveTo(btnPlay, iTween.Hash("y", 0.39, "time", 0.1f, "easetype", iTween.EaseType.easeInQuad));
		iTween.MoveTo(btnShop, iTween.Hash("y", -1.36f, "time", 0.2f, "easetype", iTween.EaseType.easeInQuad));
		iTween.MoveTo(btnMoreGame, iTween.Hash("y", -3.09f, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad));
	}

	void CheckSoundState(){
		if(AudioListener.pause){
			soundBtn.GetComponent<SpriteRenderer>().sprite = soundOff;
		}else {
			soundBtn.GetComponent<SpriteRenderer>().sprite = soundOn;
		}
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.Raycast(ray.origin,ray.direction);
			if(hit.collider){
				string objName = hit.collider.gameObject.transform.name;

				// Contains rather than equality, so any object whose name includes BtnSound
				// toggles sound.
				if(objName.Contains("BtnSound")){
					SoundClick();
				}else if(objName == "BtnPlay"){
					StartCoroutine(LoadScene("GamePlay"));
				}else if(objName == "BtnShop"){
					StartCoroutine(LoadScene("Character"));
				}else if(objName == "BtnMoreGame"){
					StartCoroutine(ShowMyStore());
				}
			}
		}
		if(Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}

	public void SoundClick(){
		// AudioListener.pause mutes all audio globally; sprite and state are flipped together so
		// they stay in step.
		if(AudioListener.pause){
			soundBtn.GetComponent<SpriteRenderer>().sprite = soundOn;
			AudioListener.pause = false;
		}else{
			soundBtn.GetComponent<SpriteRenderer>().sprite = soundOff;
			AudioListener.pause = true;
		}
	}

	IEnumerator ShowMyStore(){
		yield return new WaitForSeconds(0.2f);
		Application.OpenURL(Constants.AndroidStore);
	}

	IEnumerator LoadScene(string sceneName){
		sound.PlayOneShot(clickEff,1f);
		// The click sound starts before the wait, so it is heard before the scene change.
		yield return new WaitForSeconds(0.2f);
		SceneManager.LoadScene(sceneName);
	}
}
