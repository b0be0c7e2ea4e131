/*
 * Drives the player: horizontal movement from the turn flags, jumps, Spine animation choice,
 * wrapping between two checkpoints, and trigger handling for ground, coins, items, enemies, key
 * and door. Coin pickups raise the shared score and, at counts set by factorShadow, spawn up to
 * ten shadows; each shadow gets this object as main and a repeating SavePosN that records position
 * and velocity into its own queue pair. Touching a shadow or ghost ends the run, and the key
 * brings a door whose touch advances the saved level and reloads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Advertisements;

public class PlayerControl : MonoBehaviour {

	public GameObject tempShadows;
	public GameObject checkpointLeft,checkpointRight;

	/// <summary>
	/// One queue pair per shadow slot: posN holds recorded positions and stateN the matching
	/// velocities, both filled by SavePosN.
	/// </summary>
	public Queue<Vector2> pos1;
	public Queue<Vector2> pos2;
	public Queue<Vector2> pos3;
	public Queue<Vector2> pos4;
	public Queue<Vector2> pos5;
	public Queue<Vector2> pos6;
	public Queue<Vector2> pos7;
	public Queue<Vector2> pos8;
	public Queue<Vector2> pos9;
	public Queue<Vector2> pos10;

	public Queue<Vector2> state1;
	public Queue<Vector2> state2;
	public Queue<Vector2> state3;
	public Queue<Vector2> state4;
	public Queue<Vector2> state5;
	public Queue<Vector2> state6;
	public Queue<Vector2> state7;
	public Queue<Vector2> state8;
	public Queue<Vector2> state9;
	public Queue<Vector2> state10;

	[SpineAnimation]
	public string idle,run,jump,fall;
	public SkeletonAnimation spineAnim;
	Skeleton ske;
		
	public float moveXSpeed,jumpSpeed;
	public bool isCanJump, isTurnLeft, isTurnRight;

	Rigidbody2D _rigidbody2D;
	Transform _transform;

	/// <summary>
	/// One-shot latches: counterLeft and counterRight become 1 once the run animation starts for
	/// that direction, counterIdle once idle starts; resetting one to 0 lets that animation play
	/// again.
	/// </summary>
	public int counterLeft, counterRight, counterIdle;

	public AudioClip getCoin, getItem, gameOverFX, 
	jumpFX, showShadowsFX;
	public int factorShadow;

	AudioSource audioFX;

	public GameObject door;

	/// <summary>
	/// Raised by InitShadows only when a shadow is actually made.
	/// </summary>
	int counterShadow;

	void Awake(){
		Time.timeScale = 1;
		pos1 = new Queue<Vector2>();
		pos2 = new Queue<Vector2>();
		pos3 = new Queue<Vector2>();
		pos4 = new Queue<Vector2>();
		pos5 = new Queue<Vector2>();
		pos6 = new Queue<Vector2>();
		pos7 = new Queue<Vector2>();
		pos8 = new Queue<Vector2>();
		pos9 = new Queue<Vector2>();
		pos10 = new Queue<Vector2>();
		state1 = new Queue<Vector2>();
		state2 = new Queue<Vector2>();
		state3 = new Queue<Vector2>();
		state4 = new Queue<Vector2>();
		state5 = new Queue<Vector2>();
		state6 = new Queue<Vector2>();
		state7 = new Queue<Vector2>();
		state8 = new Queue<Vector2>();
		state9 = new Queue<Vector2>();
		state10 = new Queue<Vector2>();
		// SetFactor runs in Awake, so factorShadow is set before the first Update uses it in the
		// modulus; a saved level outside 1 to 5 leaves the inspector value.
		SetFactor();
	}

	// Use this for initialization
	void Start () {
		// Static state in Constants outlives scene loads, so each run starts by clearing these
		// flags and counters.
		Constants.isHasBox = false;
		Constants.isHasGhost = false;
		Constants.isGameover = false;
		Constants.isPauseInstant = false;

		Constants.totalCoin = 0;
		Constants.currentShadows = 0;
		Constants.totalShadows = 0;
		Constants.score = 0;
		Constants.currentScore = 0;

		// The score saved at death is restored only when counterRewardAd is exactly 1, which then
		// becomes 2 so later loads skip the restore.
		int tempScore = PlayerPrefs.GetInt("score",0);
		if(Constants.counterRewardAd == 1){
			Constants.score = tempScore;
			Constants.counterRewardAd++;
		}

		isCanJump = true;
		door.SetActive(false);

		_rigidbody2D = GetComponent<Rigidbody2D>();
		_transform = GetComponent<Transform>();
		audioFX = GetComponent<AudioSource>();

		spineAnim.state.SetAnimation(0, idle, true);
		ske = GetComponent<SkeletonAnimation>().Skeleton;
	}
	
	// Update is called once per frame
	void Update () {

		// Past the right checkpoint the player reappears at x -11.2, past the left one at x 11.1,
		// with y kept; the velocity checks leave a player already heading back inward where it is.
		if(_transform.position.x >= checkpointRight.transform.position.x){
			// neu dang di chuyen tu trai qua phải
			if(_rigidbody2D.velocity.x >= 0){
				_transform.position = new Vector2(-11.2f, transform.position.y);	
			}
		}

		if(_transform.position.x < checkpointLeft.transform.position.x){

			//neu dang di chuyen từ phải qua trái
			if(_rigidbody2D.velocity.x < 0){
				_transform.position = new Vector2(11.1f, transform.position.y);
			}
		}
			
		// A new shadow spawns when the coin count gives remainder 2. For example, with
		// factorShadow 7 that is at 2, 9, 16 coins. counterShadow allows one spawn per count, and a
		// coin pickup resets it to 0.
		if(Constants.totalCoin % factorShadow == 2 && counterShadow == 0){
			InitShadows();

		}

		UpdateControl();
		UpdateInvoke();
	}

	/// <summary>
	/// isCanJump follows ground contact: cleared on leaving a ground trigger and set again on every
	/// frame of overlap.
	/// </summary>
	void OnTriggerExit2D(Collider2D col) {
		if(col.gameObject.tag == "ground"){
			isCanJump = false;
		}
	}
	void OnTriggerStay2D(Collider2D col) {
		if(col.gameObject.tag == "ground"){
			isCanJump = true;
		}
	}
	void OnTriggerEnter2D(Collider2D col) {
		if(col.CompareTag("ground")){
			
			// Landing shake from fall speed: between 0 and -5 gives 0.5; below -20 gives 1 plus
			// smoke 0.15 above the player; -5 to -20 shakes nothing.
			if(_rigidbody2D.velocity.y > -5 && _rigidbody2D.velocity.y < 0){
				Constants.isShake = 0.5f;
			}else if(_rigidbody2D.velocity.y < -20){
				Constants.isShake = 1f;
				Instantiate(Resources.Load("Smoke"),new Vector2(transform.position.x, transform.position.y + 0.15f),Quaternion.identity);
			}
		}else if(col.CompareTag("coin1")){
			CoinControl temp = col.GetComponent<CoinControl>();

			// isCoinDeath stops one coin being counted twice, since Destroy only takes effect at
			// the end of the frame.
			if(temp != null && !temp.isCoinDeath){
				temp.isCoinDeath = true;
				// The next shadow appears 1.2 below this point.
				Constants.lastPos = col.transform.position;
				GetComponent<CoinManager>().isHasCoin = false;

				if(Constants.isHasGhost){
					Constants.ghostCoin++;
				}
				Constants.score++;
				Constants.currentScore++;
				Constants.totalCoin++;
				Instantiate(Resources.Load("GetCoin2"),col.transform.position,Quaternion.identity);
				Instantiate(Resources.Load("Diem"),col.transform.position,Quaternion.identity);
				Destroy(col.gameObject);
				audioFX.PlayOneShot(getCoin,1f);	
				counterShadow = 0;
			}
		}else if(col.CompareTag("pandora_box")){
			audioFX.PlayOneShot(getItem,1f);
			Instantiate(Resources.Load("chet"),col.transform.position, Quaternion.identity);
		}
		else if(col.gameObject.tag == "shadows" && !Constants.isPauseInstant){
			// isPauseInstant lets only the first shadow or ghost hit count; the saved score is
			// what Start restores when counterRewardAd is 1.
			Constants.isPauseInstant = true;
			ske.SetColor(Color.black);
			PlayerPrefs.SetInt("score",Constants.score);
			audioFX.PlayOneShot(gameOverFX,1f);
			Instantiate(Resources.Load("chet"),transform.position,Quaternion.identity);

			StartCoroutine(GameOver());
		}
		else if(col.gameObject.tag == "ghost" && !Constants.isPauseInstant){
			Constants.isPauseInstant = true;
			ske.SetColor(Color.black);
			PlayerPrefs.SetInt("score",Constants.score);
			audioFX.PlayOneShot(gameOverFX,1f);
			Instantiate(Resources.Load("chet"),transform.position,Quaternion.identity);

			StartCoroutine(GameOver());
		}else if(col.CompareTag("Key")){
			audioFX.PlayOneShot(getItem,1f);
			Destroy(col.gameObject);
			StartCoroutine(LoadDoor());
		}else if(col.CompareTag("Door")){
			// Disabling the collider keeps the door from firing again during the 0.8 second wait
			// before reload.
			Constants.totalShadows = 0;
			Constants.currentShadows = 0;
			Constants.totalBox = 0;
			Constants.totalCoin = 0;
			gameObject.GetComponent<BoxCollider2D>().enabled = false;
			LoadLevel();
		}
	}

	void UpdateControl(){
		if(isTurnLeft){
			_rigidbody2D.velocity = new Vector2(-1 * moveXSpeed,_rigidbody2D.velocity.y);
			// localScale x is 1 when moving left and -1 when moving right, so the art itself faces
			// left.
			transform.localScale = new Vector3(1, 1, 1);
			if(isCanJump && counterLeft == 0){
				counterLeft = 1;
				spineAnim.state.SetAnimation(0, run, true);
			}
		}else if(isTurnRight){
			_rigidbody2D.velocity = new Vector2(1 * moveXSpeed, _rigidbody2D.velocity.y);
			transform.localScale = new Vector3(-1, 1, 1);
			if(isCanJump && counterRight == 0){
				counterRight = 1;
				spineAnim.state.SetAnimation(0, run, true);
			}
		}

		// The fall animation plays only when dropping straight down off the ground.
		if(_rigidbody2D.velocity.y < 0){
			
			if(_rigidbody2D.velocity.x == 0 && !isCanJump){
				spineAnim.state.ClearTrack(0);
				spineAnim.state.SetAnimation(0, fall, false);
			}
		}

		if(!isTurnLeft && !isTurnRight){
			// With no direction held, horizontal speed is zeroed each frame, so the player stops
			// at once.
			_rigidbody2D.velocity = new Vector3(0,_rigidbody2D.velocity.y,0);
		}

		// Once both run flags are 0, as after a jump, the run animation can start again on the
		// next move. Until then the player stands idle; counterIdle starts idle once on each stop.
		if(counterLeft == 0 && counterRight == 0 && isCanJump){
			if(counterIdle == 0){
				counterIdle = 1;
				spineAnim.state.ClearTrack(0);
				_rigidbody2D.velocity = new Vector3(0,_rigidbody2D.velocity.y,0);			
				spineAnim.state.AddAnimation(0, idle, true, 0);
			}
		}else{
			counterIdle = 0;
		}
	}

	/// <summary>
	/// With N shadows, the recorder for slot N+1 is cancelled and its position queue emptied each
	/// frame; e.g. totalShadows 2 stops SavePos3 and clears pos3. On game over every invoke on this
	/// object stops.
	/// </summary>
	void UpdateInvoke(){
		if(Constants.isGameover){
			CancelInvoke();
		}

		if(Constants.totalShadows == 0){
			CancelInvoke("SavePos1");
			pos1.Clear();

		}else if(Constants.totalShadows == 1){
			CancelInvoke("SavePos2");
			pos2.Clear();
			
		}else if(Constants.totalShadows == 2){
			CancelInvoke("SavePos3");
			pos3.Clear();
			
		}else if(Constants.totalShadows == 3){
			CancelInvoke("SavePos4");
			pos4.Clear();
			
		}else if(Constants.totalShadows == 4){
			CancelInvoke("SavePos5");
			pos5.Clear();
			
		}else if(Constants.totalShadows == 5){
			CancelInvoke("SavePos6");
			pos6.Clear();
			
		}else if(Constants.totalShadows == 6){
			CancelInvoke("SavePos7");
			pos7.Clear();
			
		}else if(Constants.totalShadows == 7){
			CancelInvoke("SavePos8");
			pos8.Clear();
			
		}else if(Constants.totalShadows == 8){
			CancelInvoke("SavePos9");
			pos9.Clear();
			
		}else if(Constants.totalShadows == 9){
			CancelInvoke("SavePos10");
			pos10.Clear();
		}
	}
	/// <summary>
	/// Clearing both run latches lets the run animation restart after landing; the velocity becomes
	/// straight up at 29, dropping horizontal speed until UpdateControl sets it next frame.
	/// </summary>
	public void JumpClick(){
		if(isCanJump){
			counterLeft = 0;
			counterRight = 0;
			isCanJump = false;
			_rigidbody2D.velocity = Vector2.up * 29;
			spineAnim.state.SetAnimation(0, jump, false);
		}
	}
		

	/// <summary>
	/// Runs 0.5 seconds after the hit; isGameover then makes UpdateInvoke cancel every recorder.
	/// </summary>
	IEnumerator GameOver(){
		yield return new WaitForSeconds(0.5f);

		AdmodControl.instance.ShowAds();

		Constants.isGameover = true;
		Constants.score = 0;
		Constants.currentScore = 0;
		Constants.totalShadows = 0;
		Constants.totalBox = 0;
		Constants.ghostCoin = 0;
		Constants.currentShadows = 0;
		Constants.nextLevel = false;
		Constants.totalCoin = 0;
	}
		
	/// <summary>
	/// Each shadow is named ShadowsN and placed under the last coin, and SavePosN starts repeating
	/// every 0.01 seconds; the third spawn, for example, makes Shadows3 and fills pos3 and state3.
	/// </summary>
	void InitShadows(){
		if(Constants.totalShadows < 10){
			Constants.totalShadows++;

			GameObject shadows = Instantiate(tempShadows) as GameObject;

			shadows.transform.position = new Vector2(Constants.lastPos.x , Constants.lastPos.y - 1.2f);
			shadows.name = "Shadows" + Constants.totalShadows;

			string invokeName = "SavePos" +	Constants.totalShadows;

			shadows.GetComponent<ShadowsControl>().enabled = true;
			ShadowsControl temp =  shadows.GetComponent<ShadowsControl>();

			if(temp != null){
				temp.main = this;
			}
			InvokeRepeating(invokeName,0,0.01f);

			counterShadow++;

		}	
	}

	void ShowBatEff(Vector2 pos){
		// Integer Random.Range excludes the upper bound, so 5 comes up one time in ten.
		int ran = UnityEngine.Random.Range(0,10);
		if(ran == 5){
			Instantiate(Resources.Load("BatManager"),pos,Quaternion.identity);
		}
	}


	/// <summary>
	/// Raises the saved level by one up to 5 and reloads GamePlay; level 5 reloads itself, and any
	/// other value loads nothing.
	/// </summary>
	void LoadLevel(){
		int level = PlayerPrefs.GetInt("CurrentLevel",1);
		if(level == 1){
			PlayerPrefs.SetInt("CurrentLevel",2);
			StartCoroutine(LoadScene("GamePlay"));
		}else if(level == 2){
			PlayerPrefs.SetInt("CurrentLevel",3);
			StartCoroutine(LoadScene("GamePlay"));
		}
		else if(level == 3){
			PlayerPrefs.SetInt("CurrentLevel",4);
			StartCoroutine(LoadScene("GamePlay"));
		}else if(level == 4){
			PlayerPrefs.SetInt("CurrentLevel",5);
			StartCoroutine(LoadScene("GamePlay"));
		}else if(level == 5){
			StartCoroutine(LoadScene("GamePlay"));
		}
	}

	/// <summary>
	/// Smaller factors spawn shadows sooner: at factor 5 they come at 2, 7 and 12 coins.
	/// </summary>
	void SetFactor(){
		int level = PlayerPrefs.GetInt("CurrentLevel",1);
		if(level == 1){
			factorShadow = 7;
		}else if(level == 2){
			factorShadow = 6;
		}else if(level == 3){
			factorShadow = 6;
		}else if(level == 4){
			factorShadow = 5;
		}else if(level == 5){
			factorShadow = 5;
		}
	}

	IEnumerator LoadDoor(){
		yield return new WaitForSeconds(0.4f);
		Instantiate(Resources.Load("Door"),new Vector2(0,-1.6f),Quaternion.identity);
	}

	IEnumerator LoadScene(string sceneName){
		yield return new WaitForSeconds(0.8f);
		SceneManager.LoadScene(sceneName);
	}


	/// <summary>
	/// Each SavePosN appends a matched position and velocity pair; InvokeRepeating and CancelInvoke
	/// find these by string name, so renaming one breaks them.
	/// </summary>
	public void SavePos1(){
		pos1.Enqueue(_transform.position);
		state1.Enqueue(_rigidbody2D.velocity);

	}
	public void SavePos2(){
		pos2.Enqueue(_transform.position);
		state2.Enqueue(_rigidbody2D.velocity);
		
	}
	public void SavePos3(){
		pos3.Enqueue(_transform.position);
		state3.Enqueue(_rigidbody2D.velocity);
		
	}
	public void SavePos4(){
		pos4.Enqueue(_transform.position);
		state4.Enqueue(_rigidbody2D.velocity);
		
	}
	public void SavePos5(){
		pos5.Enqueue(_transform.position);
		state5.Enqueue(_rigidbody2D.velocity);
		
	}
	public void SavePos6(){
		pos6.Enqueue(_transform.position);
		state6.Enqueue(_rigidbody2D.velocity);
		
	}
	public void SavePos7(){
		pos7.Enqueue(_transform.position);
		state7.Enqueue(_rigidbody2D.velocity);
		
	}
	public void SavePos8(){
		pos8.Enqueue(_transform.position);
		state8.Enqueue(_rigidbody2D.velocity);
		
	}
	public void SavePos9(){
		pos9.Enqueue(_transform.position);
		state9.Enqueue(_rigidbody2D.velocity);
		
	}
	public void SavePos10(){
		pos10.Enqueue(_transform.position);
		state10.Enqueue(_rigidbody2D.velocity);
		
	}
}
