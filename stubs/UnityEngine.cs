// Stands in for the Unity engine: a scene of objects run a frame at a time, with typed input, boxes, bodies and saved ints; nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y){ this.x = x; this.y = y; }
		public static Vector2 up { get { return new Vector2(0, 1); } }
		public static Vector2 operator *(Vector2 v, float f){ return new Vector2(v.x * f, v.y * f); }
		public static implicit operator Vector3(Vector2 v){ return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v){ return new Vector2(v.x, v.y); }
		public override string ToString(){ return FormattableString.Invariant($"({x:F2}, {y:F2})"); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
		public override string ToString(){ return FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})"); }
	}

	public struct Quaternion { public static Quaternion identity; }

	public struct Color {
		public float r, g, b;
		public Color(float r, float g, float b){ this.r = r; this.g = g; this.b = b; }
		public static Color black { get { return new Color(0, 0, 0); } }
		public override string ToString(){ return $"RGB({r}, {g}, {b})"; }
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t){ return a + (b - a) * Math.Clamp(t, 0, 1); }
		public static int Max(int a, int b){ return Math.Max(a, b); }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max){ return random.Next(min, max); }
	}

	public static class Time {
		public static float timeScale = 1, time;
		/// <summary>
		/// Every frame here lasts exactly timeScale/60 seconds, unlike Unity, where deltaTime
		/// follows the real frame time.
		/// </summary>
		public static float deltaTime { get { return timeScale / 60; } }
	}

	public static class PlayerPrefs {
		public static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int value){ return ints.TryGetValue(key, out int saved) ? saved : value; }
		public static void SetInt(string key, int value){ ints[key] = value; }
		public static void DeleteAll(){ ints.Clear(); }
	}

	public static class Resources {
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		public static Object Load(string name){ return prefabs.GetValueOrDefault(name); }
		public static GameObject Register(GameObject prefab){
			GameObject.scene.Remove(prefab);
			prefab.isPrefab = true;
			return prefabs[prefab.name] = prefab;
		}
	}

	public enum KeyCode { None, Escape }

	public static class Input {
		public static Vector3 mousePosition;
		static bool mouse;
		static KeyCode key;
		public static bool GetMouseButtonDown(int button){ return mouse && button == 0; }
		public static bool GetKeyDown(KeyCode code){ return key == code; }
		public static void PressMouse(Vector3 position){ mousePosition = position; mouse = true; }
		public static void PressKey(KeyCode code){ key = code; }
		internal static void Release(){ mouse = false; key = KeyCode.None; }
	}

	public static class AudioListener { public static bool pause; }

	public static class Application {
		public static bool hasQuit;
		public static void OpenURL(string url){ Console.WriteLine("opens " + url); }
		public static void Quit(){ Console.WriteLine("the game quits"); hasQuit = true; }
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds){ this.seconds = seconds; }
	}

	public class Camera {
		public static Camera main = new Camera();
		/// <summary>
		/// The screen point is returned unchanged as the ray's origin, unlike Unity, which projects
		/// screen pixels into the world, so input positions here are world positions.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 point){ return new Ray { origin = point, direction = new Vector3(0, 0, 1) }; }
	}

	public struct Ray { public Vector3 origin, direction; }

	public struct RaycastHit2D { public Collider2D collider; }

	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;
		internal static List<GameObject> doomed = new List<GameObject>();

		public static implicit operator bool(Object o){ return (object)o != null && !o.destroyed; }
		public override string ToString(){ return name; }

		public static Object Instantiate(Object original){
			return Instantiate(original, ((GameObject)original).transform.position, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
			GameObject from = (GameObject)original, copy = new GameObject(from.name + "(Clone)") { tag = from.tag };
			copy.transform.position = position;
			copy.transform.localScale = from.transform.localScale;
			// Components are copied with MemberwiseClone, so every field, private ones included,
			// carries over and reference fields point to the same objects, unlike Unity, which
			// copies serialized fields and gives the clone its own lists.
			foreach(Component c in from.components.Skip(1)){
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			Console.WriteLine("made " + copy.name + " at " + position);
			copy.Wake();
			return copy;
		}

		/// <summary>
		/// Only a GameObject can be destroyed here, because the cast throws for a component, unlike
		/// Unity, where Destroy removes that component.
		/// </summary>
		public static void Destroy(Object obj){ doomed.Add((GameObject)obj); }
	}

	public class GameObject : Object {
		public static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform;
		internal bool isPrefab;
		bool active = true;

		public GameObject(string name){
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public bool activeInHierarchy { get { return active && !destroyed && !isPrefab; } }
		public void SetActive(bool value){ active = value; Wake(); }
		public T GetComponent<T>(){ return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>(){ return components.OfType<T>().ToArray(); }
		/// <summary>
		/// Inactive objects are found here too, and the last one made wins, unlike Unity, where
		/// Find returns only active objects.
		/// </summary>
		public static GameObject Find(string name){ return scene.LastOrDefault(g => g.name == name); }
		internal static IEnumerable<T> Live<T>(){ return scene.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()); }

		public T AddComponent<T>() where T : Component, new(){
			T c = new T { gameObject = this };
			components.Add(c);
			Wake();
			return c;
		}

		internal void Wake(){
			if(!activeInHierarchy || SceneManager.loading) return;
			foreach(MonoBehaviour b in GetComponents<MonoBehaviour>().Where(b => !b.awake)){
				b.awake = true;
				b.Call("Awake");
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public bool CompareTag(string tag){ return gameObject.tag == tag; }
		public T GetComponent<T>(){ return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component {
		public Vector3 position, localScale = new Vector3(1, 1, 1);
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour {
		internal class Routine { public MonoBehaviour owner; public IEnumerator it; public float at; public string invoke; }
		internal static List<Routine> routines = new List<Routine>();
		internal bool awake, started;

		public static void print(object message){ Console.WriteLine(message); }

		internal void Call(string method, params object[] args){
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
		}

		public void StartCoroutine(IEnumerator it){ Resume(new Routine { owner = this, it = it }); }

		internal static void Resume(Routine r){
			if(!r.it.MoveNext()) return;
			r.at = Time.time + ((r.it.Current as WaitForSeconds)?.seconds ?? 0);
			routines.Add(r);
		}

		public void InvokeRepeating(string method, float delay, float rate){
			Resume(new Routine { owner = this, it = Repeat(method, delay, rate), invoke = method });
		}

		IEnumerator Repeat(string method, float delay, float rate){
			yield return new WaitForSeconds(delay);
			while(true){
				Call(method);
				yield return new WaitForSeconds(rate);
			}
		}

		public void CancelInvoke(){ routines.RemoveAll(r => r.owner == this && r.invoke != null); }
		public void CancelInvoke(string method){ routines.RemoveAll(r => r.owner == this && r.invoke == method); }
	}

	public class AudioClip : Object {
		public AudioClip(string name){ this.name = name; }
	}

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip, float volume){
			if(!AudioListener.pause) Console.WriteLine("plays " + clip);
		}
	}

	public class Sprite : Object {
		public Sprite(string name){ this.name = name; }
	}

	public class SpriteRenderer : Component { public Sprite sprite; }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1;
	}

	public class Collider2D : Behaviour {
		public Vector2 size = new Vector2(1, 1);
		public bool isTrigger;

		internal bool Touches(Vector3 point, Vector2 other){
			Vector3 p = transform.position;
			return Math.Abs(point.x - p.x) <= (size.x + other.x) / 2 && Math.Abs(point.y - p.y) <= (size.y + other.y) / 2;
		}
	}

	public class BoxCollider2D : Collider2D {}

	public static class Physics2D {
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction){
			// The direction is ignored and the hit is any enabled live collider containing the
			// origin point, unlike Unity, which casts along the direction.
			return new RaycastHit2D { collider = GameObject.Live<Collider2D>().FirstOrDefault(c => c.enabled && c.Touches(origin, new Vector2(0, 0))) };
		}

		internal static void Simulate(){
			foreach(Rigidbody2D b in GameObject.Live<Rigidbody2D>()){
				b.velocity.y -= 9.81f * b.gravityScale * Time.deltaTime;
				b.transform.position.x += b.velocity.x * Time.deltaTime;
				b.transform.position.y += b.velocity.y * Time.deltaTime;
			}
			List<Collider2D> all = GameObject.Live<Collider2D>().Where(c => c.enabled).ToList();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for(int i = 0; i < all.Count; i++){
				for(int j = i + 1; j < all.Count; j++){
					Collider2D a = all[i], b = all[j];
					if((a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && a.Touches(b.transform.position, b.size)){
						now.Add((a, b));
					}
				}
			}
			// Every touching pair with a body gets trigger messages, solid colliders included,
			// unlike Unity, where two non-trigger colliders get OnCollision messages instead.
			foreach(var pair in now) Send(touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D", pair);
			foreach(var pair in touching.Where(p => !now.Contains(p))) Send("OnTriggerExit2D", pair);
			touching = now;
			foreach(var (a, b) in now){
				Land(a, b);
				Land(b, a);
			}
		}

		static void Send(string message, (Collider2D a, Collider2D b) pair){
			foreach(MonoBehaviour m in pair.a.gameObject.GetComponents<MonoBehaviour>()) m.Call(message, pair.b);
			foreach(MonoBehaviour m in pair.b.gameObject.GetComponents<MonoBehaviour>()) m.Call(message, pair.a);
		}

		static void Land(Collider2D a, Collider2D b){
			Rigidbody2D body = a.GetComponent<Rigidbody2D>();
			float top = b.transform.position.y + b.size.y / 2;
			// Solid colliders stop a body only when it falls onto their top, unlike Unity, which
			// pushes bodies apart on every side.
			if(body != null && body.velocity.y < 0 && !b.isTrigger && a.transform.position.y > top){
				body.velocity.y = 0;
				a.transform.position.y = top + a.size.y / 2;
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static bool loading;
		static string next;

		public static void LoadScene(string name){ next = name; }

		public static void Step(){
			Time.time += Time.deltaTime;
			var due = MonoBehaviour.routines.Where(r => r.at <= Time.time).ToList();
			List<MonoBehaviour> live = GameObject.Live<MonoBehaviour>().Where(b => b.enabled).ToList();
			foreach(MonoBehaviour b in live.Where(b => !b.started)){
				b.started = true;
				b.Call("Start");
			}
			foreach(MonoBehaviour b in live) b.Call("Update");
			foreach(var r in due){
				if(MonoBehaviour.routines.Remove(r) && r.owner.gameObject.activeInHierarchy) MonoBehaviour.Resume(r);
			}
			Physics2D.Simulate();
			foreach(GameObject g in Object.doomed){
				g.destroyed = true;
				GameObject.scene.Remove(g);
			}
			Object.doomed.Clear();
			Input.Release();
			if(next != null) Load();
		}

		static void Load(){
			Console.WriteLine("scene " + next);
			GameObject.scene.ForEach(g => g.destroyed = true);
			GameObject.scene.Clear();
			MonoBehaviour.routines.Clear();
			loading = true;
			builders[next]();
			loading = false;
			next = null;
			GameObject.scene.ToList().ForEach(g => g.Wake());
		}
	}
}

namespace UnityEngine.UI {
	public class Image : MonoBehaviour {
		float fill = 1;
		public float fillAmount { get { return fill; } set { fill = Math.Clamp(value, 0, 1); } }
	}
}

namespace UnityEngine.Advertisements {}
