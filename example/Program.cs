// Does the engine's part: registers the prefabs, lays out the scenes, runs frames and takes typed commands.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Drives the game from text. Setup builds the prefab templates and the scene builders once, and
// then each line read from standard input goes to Command, which turns it into input presses,
// frame steps or printed state. SceneManager.LoadScene only queues a scene, which is built at the
// end of the next Step, so every command that changes the scene also steps once. Builders wire
// components by setting their public fields, some by reflection on field names, and give every
// object the exact positions and sizes that the stub physics uses.
Example.Setup();
string line;
while(!Application.hasQuit && (line = Console.ReadLine()) != null){
	Example.Command(line);
}

public static class Example {
	public static void Setup(){
		// Register takes each template out of the live scene, so prefabs never update or collide
		// and only their clones do; a repeated name replaces the earlier entry.
		Resources.Register(Box("Coin", 0, 0, 0.6f, 0.6f, "coin1")).AddComponent<CoinControl>();
		Resources.Register(Box("Key", 0, 0, 0.8f, 0.8f, "Key")).AddComponent<Rigidbody2D>();
		Resources.Register(Box("Door", 0, 0, 1.2f, 2, "Door"));
		// Clones copy this disabled ShadowsControl field by field, so a new shadow gets no Start
		// or Update until something enables it.
		Resources.Register(Box("Shadows", 0, 0, 0.8f, 0.6f, "shadows")).AddComponent<ShadowsControl>().enabled = false;
		foreach(string effect in new[] { "GetCoin2", "Diem", "chet", "Smoke", "BatManager" }){
			Resources.Register(new GameObject(effect));
		}
		SceneManager.builders["Menu"] = Menu;
		SceneManager.builders["Map"] = Map;
		SceneManager.builders["GamePlay"] = GamePlay;
		SceneManager.builders["Character"] = () => {};
		Command("scene Menu");
	}

	static GameObject Point(string name, float x, float y){
		GameObject go = new GameObject(name);
		go.transform.position = new Vector2(x, y);
		return go;
	}

	/// <summary>
	/// Colliders are triggers unless asked otherwise. In the stub physics only a non-trigger
	/// collider holds up a falling body, which is why Ground is made solid.
	/// </summary>
	static GameObject Box(string name, float x, float y, float width, float height, string tag = "Untagged", bool trigger = true){
		GameObject go = Point(name, x, y);
		go.tag = tag;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return go;
	}

	static void Menu(){
		MenuControl menu = new GameObject("Menu").AddComponent<MenuControl>();
		menu.gameObject.AddComponent<AudioSource>();
		menu.clickEff = new AudioClip("click");
		menu.soundBtn = Box("BtnSound", 3, 4, 1, 1);
		menu.soundBtn.AddComponent<SpriteRenderer>();
		menu.soundOn = new Sprite("soundOn");
		menu.soundOff = new Sprite("soundOff");
		menu.btnPlay = Box("BtnPlay", 0, -6, 3, 1);
		menu.btnShop = Box("BtnShop", 0, -7, 3, 1);
		menu.btnMoreGame = Box("BtnMoreGame", 0, -8, 3, 1);
	}

	static void Map(){
		MapControl map = new GameObject("MapControl").AddComponent<MapControl>();
		map.gameObject.AddComponent<AudioSource>();
		map.clickButtonEff = new AudioClip("click");
		for(int i = 1; i <= 5; i++){
			Box("Map" + i, i * 3 - 9, 0, 2, 2);
			// Maps sit at x = -6, -3, 0, 3, 6 for i = 1 to 5, and mask2 to mask5 are placed on the
			// same spots; a MapControl without a public field of that name makes GetField return
			// null and SetValue throw.
			if(i > 1) typeof(MapControl).GetField("mask" + i).SetValue(map, Point("mask" + i, i * 3 - 9, 0));
		}
		Box("ButtonHome", -4, -4, 2, 1);
		Box("ButtonPlay", 0, -4, 2, 1);
		Box("ButtonCharacter", 4, -4, 2, 1);
	}

	static void GamePlay(){
		// Ground's top is at -3.1 + 0.5 = -2.6 and the player's half height is 0.8, so a landed
		// player stands at -1.8, the height used for checkpoints and coin spawns.
		Box("Ground", 0, -3.1f, 26, 1, "ground", false);
		GameObject player = Box("Player", 0, -1.8f, 1, 1.6f, "Player", false);
		PlayerControl control = player.AddComponent<PlayerControl>();
		control.moveXSpeed = 5;
		control.jumpSpeed = 29;
		control.factorShadow = 7;
		control.checkpointLeft = Point("CheckpointLeft", -11.5f, -1.8f);
		control.checkpointRight = Point("CheckpointRight", 11.5f, -1.8f);
		foreach(string clip in new[] { "getCoin", "getItem", "gameOverFX", "jumpFX", "showShadowsFX" }){
			typeof(PlayerControl).GetField(clip).SetValue(control, new AudioClip(clip));
		}
		control.idle = "idle";
		control.run = "run";
		control.jump = "jump";
		control.fall = "fall";
		control.spineAnim = player.AddComponent<SkeletonAnimation>();
		// With gravityScale 10 the stub pulls the player down at 98.1 units per second squared.
		player.AddComponent<Rigidbody2D>().gravityScale = 10;
		player.AddComponent<AudioSource>();
		player.AddComponent<CoinManager>().spawnPoints = new[] { -9, -6, -3, 3, 6, 9 }.Select(x => new Vector2(x, -1.8f)).ToArray();
		control.tempShadows = (GameObject)Resources.Load("Shadows");
		control.door = new GameObject("door");
		LevelControl level = new GameObject("LevelControl").AddComponent<LevelControl>();
		for(int i = 1; i <= 5; i++){
			GameObject house = new GameObject("house" + i);
			house.SetActive(false);
			typeof(LevelControl).GetField("house" + i).SetValue(level, house);
		}
		ProgressbarControl bar = new GameObject("Progressbar").AddComponent<ProgressbarControl>();
		bar.fillerImage = new GameObject("Filler").AddComponent<Image>();
		bar.fillerImage.fillAmount = 0;
		new GameObject("Admod").AddComponent<AdmodControl>();
		Box("PandoraBox", -6, 1.7f, 1, 1, "pandora_box");
		Box("Ghost", 6, 1.7f, 1, 1, "ghost");
	}

	public static void Command(string line){
		// Splits at the first space only, so everything after the verb, spaces included, is one
		// argument, looked up as an object name.
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		GameObject target = GameObject.Find(arg);
		PlayerControl player = GameObject.Find("Player")?.GetComponent<PlayerControl>();
		if(words[0] == "scene" && SceneManager.builders.ContainsKey(arg)){
			SceneManager.LoadScene(arg);
			SceneManager.Step();
		}else if(words[0] == "tap" && target){
			// The press lasts for this one frame only, since Step releases input at its end.
			Input.PressMouse(target.transform.position);
			SceneManager.Step();
		}else if(words[0] == "escape"){
			Input.PressKey(KeyCode.Escape);
			SceneManager.Step();
		}else if(words[0] == "wait" && float.TryParse(arg, out float seconds)){
			// Runs seconds × 60 frames of 1/60 second at timeScale 1, so 'wait 0.5' is 30 frames.
			// A non-number falls through to the unknown message.
			for(int i = 0; i < seconds * 60 && !Application.hasQuit; i++) SceneManager.Step();
		}else if(words[0] == "show" && target){
			Show(target);
		}else if(words[0] == "state"){
			foreach(FieldInfo f in typeof(Constants).GetFields()) Console.WriteLine(f.Name + " = " + f.GetValue(null));
			foreach(var saved in PlayerPrefs.ints) Console.WriteLine("saved " + saved.Key + " = " + saved.Value);
		}else if(player != null && (words[0] == "left" || words[0] == "right" || words[0] == "stop")){
			// Setting both flags from one word keeps at most one direction on. Like jump, these
			// words step no frame, so their effect shows on the next wait; outside GamePlay player
			// is null and they print the unknown message.
			player.isTurnLeft = words[0] == "left";
			player.isTurnRight = words[0] == "right";
			if(words[0] == "stop") player.counterLeft = player.counterRight = 0;
		}else if(player != null && words[0] == "jump"){
			player.JumpClick();
		}else{
			Console.WriteLine("unknown here: " + line);
		}
	}

	static void Show(GameObject go){
		Console.WriteLine(go.name + (go.activeInHierarchy ? " active" : " hidden"));
		foreach(Component c in go.GetComponents<Component>()){
			// DeclaredOnly lists just the component's own public fields and properties, not
			// inherited ones such as enabled; collections print as their count.
			foreach(MemberInfo m in c.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(m => m is FieldInfo || m is PropertyInfo)){
				object value = m is FieldInfo f ? f.GetValue(c) : ((PropertyInfo)m).GetValue(c);
				Console.WriteLine("  " + c.GetType().Name + "." + m.Name + " = " + (value is ICollection queue ? queue.Count + " queued" : value));
			}
		}
	}
}
