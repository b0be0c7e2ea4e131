/*
 * Plays the game through Example.Command as a player would and checks what it prints, saves and
 * changes. The constructor resets the shared static state and redirects Console, so that Run
 * returns exactly the text printed by its own commands. Most tests start with Play, which loads a
 * GamePlay level with the first coin placed where the test wants it. Frames last 1/60 second, and
 * positions follow the layout built in Example.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests {
	StringWriter output = new StringWriter();

	public GameTests(){
		PlayerPrefs.DeleteAll();
		AudioListener.pause = false;
		Application.hasQuit = false;
		// Statics outlive a test instance, so every value-type field of Constants goes back to its
		// default, 0 or false; reference-type fields keep their values.
		foreach(FieldInfo f in typeof(Constants).GetFields().Where(f => f.FieldType.IsValueType)){
			f.SetValue(null, System.Activator.CreateInstance(f.FieldType));
		}
		System.Console.SetOut(output);
		// Setup ends by loading Menu, which clears whatever scene the previous test left behind.
		Example.Setup();
	}

	string Run(params string[] lines){
		output.GetStringBuilder().Clear();
		foreach(string line in lines) Example.Command(line);
		return output.ToString();
	}

	PlayerControl Play(int level, float coinX = -9){
		PlayerPrefs.SetInt("CurrentLevel", level);
		Run("scene GamePlay");
		CoinManager coins = GameObject.Find("Player").GetComponent<CoinManager>();
		// While the run starts, only coinX is offered as a spawn point, and afterwards only -9, so
		// a test knows where each coin can appear.
		coins.spawnPoints = new[] { new Vector2(coinX, -1.8f) };
		Run("wait 0.05");
		coins.spawnPoints = new[] { new Vector2(-9, -1.8f) };
		return coins.GetComponent<PlayerControl>();
	}

	[Fact]
	public void PlayerRunsFacingItsWayAndStandsIdleWhenLetGo(){
		PlayerControl player = Play(1);
		Rigidbody2D body = player.GetComponent<Rigidbody2D>();
		// Thirty frames at 5 units per second take the player from 0 to 2.5; a localScale.x of -1
		// marks facing right.
		Run("right", "wait 0.5");
		Assert.Equal(5, body.velocity.x);
		Assert.Equal(2.5, player.transform.position.x, 0.1);
		Assert.Equal(-1, player.transform.localScale.x);
		Assert.Equal("run", player.spineAnim.state.GetCurrent(0));
		Run("left", "wait 0.1");
		Assert.Equal(-5, body.velocity.x);
		Assert.Equal(1, player.transform.localScale.x);
		Run("stop", "wait 0.1");
		Assert.Equal(0, body.velocity.x);
		Assert.Equal("idle", player.spineAnim.state.GetCurrent(0));
	}

	/// <summary>
	/// Each fill is score over the level's target (15/30, 25/50, 50/100 and 125/250), the same
	/// targets at which the key drops below; level 5 leaves the bar empty.
	/// </summary>
	[Theory, InlineData(1, 15, 0.5f), InlineData(2, 25, 0.5f), InlineData(3, 50, 0.5f), InlineData(4, 125, 0.5f), InlineData(5, 15, 0f)]
	public void ProgressBarEasesTowardScoreOverTarget(int level, int score, float fill){
		Play(level);
		Constants.score = score;
		Image image = GameObject.Find("Filler").GetComponent<Image>();
		// 0.01 × 60 = 0.6, so this wait runs one frame, and after it the bar has covered half the
		// way.
		Run("wait 0.01");
		Assert.Equal(fill / 2, image.fillAmount, 0.001);
		Run("wait 0.5");
		Assert.Equal(fill, image.fillAmount, 0.001);
	}

	[Fact]
	public void ShadowsStopAtTenAndTheTenthReplaysThePath(){
		Play(1);
		// With totalShadows already at 10 no shadow is made; at 9 the next one is Shadows10 and
		// isPauseInstant must turn on.
		Constants.lastPos = new Vector2(-9, -1.8f);
		Constants.totalShadows = 10;
		Constants.totalCoin = 2;
		Assert.DoesNotContain("Shadows", Run("wait 0.1"));
		Constants.totalShadows = 9;
		Run("wait 1.2");
		Assert.True(GameObject.Find("Shadows10"));
		Assert.True(Constants.isPauseInstant);
	}

	[Theory, InlineData(false, "soundOn"), InlineData(true, "soundOff")]
	public void MenuButtonsSlideInOneAfterAnother(bool muted, string icon){
		AudioListener.pause = muted;
		Run("scene Menu", "wait 0.15");
		Assert.Equal(0.39f, GameObject.Find("BtnPlay").transform.position.y);
		Assert.True(GameObject.Find("BtnMoreGame").transform.position.y < -3.09f);
		Run("wait 0.3");
		Assert.Equal(-1.36f, GameObject.Find("BtnShop").transform.position.y);
		Assert.Equal(-3.09f, GameObject.Find("BtnMoreGame").transform.position.y);
		Assert.Equal(icon, GameObject.Find("BtnSound").GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void SoundButtonMutesAllSoundAndUnmutes(){
		Run("tap BtnSound");
		Assert.True(AudioListener.pause);
		Assert.Equal("soundOff", GameObject.Find("BtnSound").GetComponent<SpriteRenderer>().sprite.name);
		Assert.DoesNotContain("plays", Run("tap BtnPlay"));
		Run("tap BtnSound");
		Assert.False(AudioListener.pause);
		Assert.Equal("soundOn", GameObject.Find("BtnSound").GetComponent<SpriteRenderer>().sprite.name);
	}

	[Theory, InlineData("BtnPlay", "GamePlay"), InlineData("BtnShop", "Character")]
	public void MenuButtonsClickThenLoadTheirScene(string button, string scene){
		string printed = Run("tap " + button, "wait 0.15");
		Assert.Contains("plays click", printed);
		// The click sound plays at once, but the scene change must come only after the first 0.15
		// seconds and within 0.1 more.
		Assert.DoesNotContain("scene", printed);
		Assert.Contains("scene " + scene, Run("wait 0.1"));
	}

	[Fact]
	public void MoreGamesOpensTheStoreLater(){
		Assert.DoesNotContain("opens", Run("tap BtnMoreGame", "wait 0.15"));
		Assert.Contains("opens market://", Run("wait 0.1"));
	}

	[Fact]
	public void EscapeQuits(){
		Run("escape");
		Assert.True(Application.hasQuit);
	}

	[Theory, InlineData(1), InlineData(2), InlineData(3), InlineData(4), InlineData(5)]
	public void SavedLevelUnlocksEveryMapUpToIt(int level){
		PlayerPrefs.SetInt("CurrentLevel", level);
		Run("scene Map", "wait 0.02");
		for(int i = 2; i <= 5; i++){
			// A mask is active only for a map above the saved level, so level 3 leaves mask4 and
			// mask5 on; Find reaches the hidden ones in this stub.
			Assert.Equal(i > level, GameObject.Find("mask" + i).activeInHierarchy);
		}
	}

	[Fact]
	public void TappingAMapSavesItOnlyWhenUnlockedAndLoadsNothing(){
		PlayerPrefs.SetInt("CurrentLevel", 3);
		// Map2 lies within the unlocked 3, so tapping it saves 2 without loading a scene; Map4
		// then lies beyond 2 and saves nothing.
		Run("scene Map", "tap Map2");
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel", 0));
		Assert.DoesNotContain("scene", Run("tap Map4", "wait 0.5"));
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel", 0));
		Run("scene Map", "wait 0.02");
		Assert.False(GameObject.Find("mask3").activeInHierarchy);
	}

	[Theory, InlineData("ButtonHome", "Menu"), InlineData("ButtonPlay", "GamePlay"), InlineData("ButtonCharacter", "Character")]
	public void MapButtonsClickThenLoadTheirScene(string button, string scene){
		Run("scene Map");
		string printed = Run("tap " + button, "wait 0.15");
		Assert.Contains("plays click", printed);
		Assert.DoesNotContain("scene", printed);
		Assert.Contains("scene " + scene, Run("wait 0.1"));
	}

	/// <summary>
	/// Levels outside 1 to 5 show no house and get factor 7, like level 1.
	/// </summary>
	[Theory, InlineData(0, 7), InlineData(1, 7), InlineData(2, 6), InlineData(3, 6), InlineData(4, 5), InlineData(5, 5), InlineData(6, 7)]
	public void LevelShowsOnlyItsHouseAndSetsTheShadowFactor(int level, int factor){
		Assert.Equal(factor, Play(level).factorShadow);
		for(int i = 1; i <= 5; i++){
			Assert.Equal(i == level, GameObject.Find("house" + i).activeInHierarchy);
		}
	}

	/// <summary>
	/// The saved score of 12 comes back only when counterRewardAd is 1, which then becomes 2; the
	/// run totals always start at 0.
	/// </summary>
	[Theory, InlineData(0, 0), InlineData(1, 12), InlineData(2, 0)]
	public void RunStartsAtZeroAndTheSavedScoreComesBackOnce(int counter, int score){
		PlayerPrefs.SetInt("score", 12);
		Constants.counterRewardAd = counter;
		Constants.currentScore = Constants.totalCoin = Constants.totalShadows = 3;
		Play(1);
		Assert.Equal(score, Constants.score);
		Assert.Equal(counter == 1 ? 2 : counter, Constants.counterRewardAd);
		Assert.Equal(0, Constants.currentScore + Constants.totalCoin + Constants.totalShadows);
	}

	[Fact]
	public void JumpIsOnlyFromTheGroundAndFallsBack(){
		PlayerControl player = Play(1);
		Rigidbody2D body = player.GetComponent<Rigidbody2D>();
		// Command runs JumpClick without a frame, so the jump speed of 29 is read before gravity
		// acts.
		Run("jump");
		Assert.Equal(29, body.velocity.y);
		Assert.Equal("jump", player.spineAnim.state.GetCurrent(0));
		// After 0.4 seconds gravity of 98.1 has taken about 39 off the 29, so the player is
		// falling, and a jump in the air changes nothing.
		Run("wait 0.4", "jump");
		Assert.True(body.velocity.y < 0);
		Assert.Equal("fall", player.spineAnim.state.GetCurrent(0));
		Run("wait 0.5");
		Assert.True(player.isCanJump);
	}

	[Theory, InlineData(0.05f, 0.5f, false), InlineData(1, 0, false), InlineData(4, 1, true)]
	public void LandingShakesByItsSpeed(float height, float shake, bool smoke){
		PlayerControl player = Play(1);
		Constants.isShake = 0;
		// Falling 4 units lands at about √(2 × 98.1 × 4) ≈ 28 per second, falling 1 at about 14
		// and falling 0.05 at about 3; each speed gets its own shake, and only the hardest landing
		// makes Smoke.
		player.transform.position = new Vector2(0, -1.8f + height);
		Assert.Equal(smoke, Run("wait 1").Contains("made Smoke"));
		Assert.Equal(shake, Constants.isShake);
	}

	[Theory, InlineData(11.6f, "right", -11.2f), InlineData(-11.6f, "left", 11.1f), InlineData(11.6f, "left", 11.5f), InlineData(-11.6f, "right", -11.5f)]
	public void PlayerWrapsOnlyWhenMovingOutward(float x, string move, float expected){
		PlayerControl player = Play(1);
		// The checkpoints are at ±11.5. Moving outward past one puts the player on the other side,
		// while moving inward just goes on at 5/60 ≈ 0.08 per frame.
		player.transform.position = new Vector2(x, -1.8f);
		player.GetComponent<Rigidbody2D>().velocity = new Vector2(move == "right" ? 5 : -5, 0);
		Run(move, "wait 0.01");
		Assert.Equal(expected, player.transform.position.x, 0.1);
	}

	[Fact]
	public void CoinCountsOnceEvenWhenTriggersOverlapAndTheNextAppears(){
		PlayerControl player = Play(1, 2);
		// A second collider makes two player pairs touch the coin in the same frame, yet the score
		// must rise by only one.
		player.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 1.6f);
		// The coin's box and the player's box meet once their distance is at most 0.3 + 0.5, at x
		// ≈ 1.2, about 0.24 seconds after leaving 0.
		string printed = Run("right", "wait 0.3");
		Assert.Equal(1, Constants.score);
		Assert.Equal(1, Constants.currentScore);
		Assert.Equal(1, Constants.totalCoin);
		Assert.Contains("made GetCoin2(Clone) at (2.00, -1.80, 0.00)", printed);
		Assert.Contains("made Diem(Clone) at (2.00, -1.80, 0.00)", printed);
		Assert.Contains("plays getCoin", printed);
		Assert.Single(GameObject.scene, g => g.name == "Coin(Clone)" && g.transform.position.x == -9);
	}

	[Fact]
	public void ShadowAppearsBelowTheCoinThenFollowsThePath(){
		PlayerControl player = Play(1, 2);
		Constants.totalCoin = 1;
		Run("right", "wait 0.3");
		GameObject shadow = GameObject.Find("Shadows1");
		Assert.Equal("(2.00, -3.00, 0.00)", shadow.transform.position.ToString());
		Run("wait 1.5");
		Assert.Equal(player.transform.position.x - 5, shadow.transform.position.x, 0.2);
		Assert.Equal(-1.8, shadow.transform.position.y, 0.01);
		Assert.Equal(-1, shadow.transform.localScale.x);
		Assert.False(Constants.isPauseInstant);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void TouchingAGhostOrAShadowEndsTheRunOnce(bool ghostFirst){
		PlayerControl player = Play(1);
		Constants.score = 4;
		string printed = Touch(ghostFirst, player);
		Assert.Equal(Color.black, player.spineAnim.Skeleton.color);
		Assert.Equal(4, PlayerPrefs.GetInt("score", 0));
		Assert.Contains("plays gameOverFX", printed);
		Assert.Contains("made chet(Clone)", printed);
		Assert.False(Constants.isGameover);
		printed = Touch(!ghostFirst, player) + Run("wait 0.5");
		Assert.Contains("an ad would show here", printed);
		Assert.DoesNotContain("gameOverFX", printed);
		Assert.True(Constants.isGameover);
		Assert.Equal(0, Constants.score);
	}

	string Touch(bool ghost, PlayerControl player){
		if(ghost){
			GameObject.Find("Ghost").transform.position = player.transform.position;
		}else{
			Object.Instantiate(Resources.Load("Shadows"), player.transform.position, Quaternion.identity);
		}
		return Run("wait 0.1");
	}

	[Fact]
	public void KeyAtTheTargetBringsTheDoorAndTheDoorTheNextLevel(){
		PlayerControl player = Play(1);
		Constants.score = 30;
		// The Key starts at y 17 with gravityScale 1 and meets the player at -1.8 + (1.6 + 0.8)/2
		// = -0.6. That drop of 17.6 takes about √(2 × 17.6 / 9.81) ≈ 1.9 seconds.
		string printed = Run("wait 2.5");
		Assert.Contains("made Key(Clone) at (0.00, 17.00, 0.00)", printed);
		Assert.Contains("plays getItem", printed);
		Assert.Contains("made Door(Clone) at (0.00, -1.60, 0.00)", printed);
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel", 0));
		Assert.False(player.GetComponent<BoxCollider2D>().enabled);
		Assert.Contains("scene GamePlay", Run("wait 1"));
	}

	[Theory, InlineData(1, 30), InlineData(2, 50), InlineData(3, 100), InlineData(4, 250), InlineData(5, 250)]
	public void KeyDropsOnlyAtTheLevelsTarget(int level, int target){
		Play(level);
		Constants.score = target - 1;
		Assert.DoesNotContain("Key", Run("wait 0.1"));
		Constants.score = target;
		// Level 5 has no next level, so reaching 250 there drops no key.
		Assert.Equal(level < 5, Run("wait 0.1").Contains("made Key"));
	}

	[Theory, InlineData(1, 2), InlineData(2, 3), InlineData(3, 4), InlineData(4, 5), InlineData(5, 5)]
	public void DoorSavesTheNextLevelAndReloads(int level, int next){
		Play(level);
		Object.Instantiate(Resources.Load("Door"), new Vector2(0, -1.6f), Quaternion.identity);
		Assert.Contains("scene GamePlay", Run("wait 1"));
		Assert.Equal(next, PlayerPrefs.GetInt("CurrentLevel", 0));
	}

	[Fact]
	public void PandoraBoxIsReachedOnlyByJumping(){
		PlayerControl player = Play(1);
		// The box is reached only with the player's y at least 1.7 - (0.5 + 0.8) = 0.4; standing
		// gives -1.8, while a jump peaks about 29² / (2 × 98.1) ≈ 4.3 higher.
		player.transform.position = new Vector2(-6, -1.8f);
		Assert.DoesNotContain("getItem", Run("wait 0.1"));
		string printed = Run("jump", "wait 0.5");
		Assert.Contains("plays getItem", printed);
		Assert.Contains("made chet(Clone) at (-6.00, 1.70, 0.00)", printed);
	}
}
