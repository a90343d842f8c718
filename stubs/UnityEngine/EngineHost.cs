// Stands in for Unity's engine (UnityEngine): the player loop, scenes, object lifetime and the
// messages sent to scripts, with the small API by which a host program or a test drives it:
// register scenes, load the first one, run frames, feed input, click GUI buttons, reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class StandInEngine
	{
		class Scene { public string name; public int index; public Action build; }
		class PendingLoad { public Scene scene; public bool additive, async; public AsyncOperation op; }
		class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }

		static readonly List<Scene> scenes = new List<Scene>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> awaitingAwake = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<Object> destroyAtEndOfFrame = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> destroyLater = new List<KeyValuePair<float, Object>>();
		static readonly List<PendingLoad> loads = new List<PendingLoad>();
		static readonly List<string> guiClicks = new List<string>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static int deferAwake;
		static string resourcesPath;

		// ---- The host's and the tests' API ----

		// The folder that Resources.Load reads files from: the setting UNITY_RESOURCES_PATH, default
		// the folder "Resources" beside the program, where the build copies the game's resources.
		public static string ResourcesPath
		{
			get
			{
				if (resourcesPath == null)
				{
					resourcesPath = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
					if (string.IsNullOrEmpty(resourcesPath)) resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
				}
				return resourcesPath;
			}
			set { resourcesPath = value; }
		}

		public static string PersistentDataPath
		{
			get { return Application.persistentDataPath; }
			set { Application.persistentDataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Forget(); }
		}

		public static readonly List<string> OpenedUrls = new List<string>();
		// Texts that the last OnGUI pass showed (buttons, boxes, labels).
		public static readonly List<string> GuiTexts = new List<string>();
		// Exceptions thrown by scripts; the loop logs them and goes on, as Unity does.
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitRequested { get; private set; }
		public static int LoadedLevel { get; private set; } = -1;
		public static string LoadedLevelName { get; private set; } = "";
		public static bool IsLoadingLevel { get { return loads.Count > 0; } }
		// Called with the object that ClickObject clicks, for a UI library to deliver its own events.
		public static event Action<GameObject> ObjectClicked;

		// A scene: build creates its root objects (new GameObject, AddComponent of their scripts).
		public static void RegisterScene(string name, int index, Action build)
		{
			scenes.RemoveAll(s => s.name == name || s.index == index);
			scenes.Add(new Scene { name = name, index = index, build = build });
		}

		// A script that a registered scene holds at its root: placeholders never make another one.
		public static void MarkSceneScript(Type script) { Placeholders.SceneScripts.Add(script); }

		// Loads the scene of index 0 at once, as the player does at its start.
		public static void LoadFirstScene() { LoadNow(FindScene(0), false); }

		// Loads a scene at once (between frames).
		public static void LoadScene(string name) { LoadNow(FindScene(name), false); }

		public static void RunFrame() { RunFrame(1f / 30f); }

		public static void RunFrame(float deltaSeconds)
		{
			Time.deltaTime = deltaSeconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += deltaSeconds;
			Time.frameCount++;
			float frameDelta = Time.deltaTime;

			RunStarts();
			while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				ResumeCoroutines(y => y is WaitForFixedUpdate);
			}
			Time.deltaTime = frameDelta;

			RunStarts();
			CallAll("Update");
			RunInvokes();
			ResumeCoroutines(Ready);
			CallAll("LateUpdate");
			GuiTexts.Clear();
			CallAll("OnGUI");
			EndOfFrame();
		}

		public static void RunSeconds(float seconds) { RunSeconds(seconds, 1f / 30f); }

		public static void RunSeconds(float seconds, float deltaSeconds)
		{
			for (float t = 0f; t < seconds - 1e-4f; t += deltaSeconds) RunFrame(deltaSeconds);
		}

		// Runs frames until the condition holds; false if it still fails after maxSeconds.
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (float t = 0f; !condition(); t += 1f / 30f)
			{
				if (t >= maxSeconds || QuitRequested) return false;
				RunFrame();
			}
			return true;
		}

		// An object by its path from the root ("UI Root/Camera/Button"), inactive ones included; a
		// bare name finds the first object of that name anywhere.
		public static GameObject FindPath(string path)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
			{
				Transform t = parts.Length > 1 ? root.transform.FindStrict(parts[1]) : root.transform;
				if (t != null) return t.gameObject;
			}
			return SceneObjects().OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault(g => g.name == path);
		}

		// A click on an object: Unity's mouse messages, then the ObjectClicked listeners; one frame runs.
		public static void ClickObject(GameObject go)
		{
			foreach (string m in new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" }) Deliver(go, m, null);
			ObjectClicked?.Invoke(go);
			RunFrame();
		}

		// Delivers a click to the GUI.Button of this text during one frame; true if a button took it.
		public static bool ClickGuiButton(string text)
		{
			guiClicks.Add(text);
			RunFrame();
			bool taken = !guiClicks.Remove(text);
			guiClicks.Clear();
			return taken;
		}

		public static void Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			int i = Input.touches.FindIndex(t => t.fingerId == fingerId);
			Touch touch = new Touch { fingerId = fingerId, position = position, phase = phase };
			if (i >= 0) Input.touches[i] = touch;
			else Input.touches.Add(touch);
		}

		public static void Mouse(Vector2 position) { Input.mousePosition = position; }

		public static void MouseButton(int button, bool down)
		{
			if (down && !Input.mouseHeld[button]) Input.mouseDown[button] = true;
			if (!down && Input.mouseHeld[button]) Input.mouseUp[button] = true;
			Input.mouseHeld[button] = down;
		}

		public static void Key(KeyCode key, bool down)
		{
			if (down && Input.keysHeld.Add(key)) Input.keysDown.Add(key);
			if (!down) Input.keysHeld.Remove(key);
		}

		public static void Axis(string name, float value) { Input.axes[name] = value; }

		public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }

		// The device leaves or returns to the app: OnApplicationPause(paused) to every script.
		public static void ApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }

		// Forgets every object, scene, timer and input, for the next test. The objects count as destroyed,
		// so that what a static still holds (ControllerHelper's singletons) is looked up again.
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); awaitingAwake.Clear(); coroutines.Clear(); invocations.Clear();
			destroyAtEndOfFrame.Clear(); destroyLater.Clear(); loads.Clear(); guiClicks.Clear(); scenes.Clear();
			OpenedUrls.Clear(); GuiTexts.Clear(); Errors.Clear(); Placeholders.SceneScripts.Clear();
			deferAwake = 0;
			BuildingScene = false;
			QuitRequested = false;
			LoadedLevel = -1;
			LoadedLevelName = "";
			Time.time = Time.deltaTime = Time.fixedTime = Time.realtimeSinceStartup = Time.levelLoadTime = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Input.touches.Clear(); Input.keysHeld.Clear(); Input.keysDown.Clear(); Input.axes.Clear();
			Array.Clear(Input.mouseHeld, 0, 3); Array.Clear(Input.mouseDown, 0, 3); Array.Clear(Input.mouseUp, 0, 3);
			Input.mousePosition = Vector3.zero;
			SetScreenSize(1136, 640);
			Resources.Forget();
			PlayerPrefs.Forget();
		}

		// ---- Objects ----

		internal static bool BuildingScene;

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static List<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }

		internal static void BeginDefer() { deferAwake++; }

		internal static void EndDefer()
		{
			if (--deferAwake > 0) return;
			List<MonoBehaviour> waiting = new List<MonoBehaviour>(awaitingAwake);
			awaitingAwake.Clear();
			foreach (MonoBehaviour mb in waiting)
				if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void ComponentAdded(Component c)
		{
			foreach (RequireComponent r in c.GetType().GetCustomAttributes<RequireComponent>(true))
				if (!c.gameObject.components.Any(r.type.IsInstanceOfType)) c.gameObject.AddComponent(r.type);
			Adopt(c);
		}

		static void Adopt(Component c)
		{
			if (!(c is MonoBehaviour mb) || c.gameObject.isAsset) return;
			behaviours.Add(mb);
			if (deferAwake > 0) awaitingAwake.Add(mb);
			else if (mb.gameObject.activeInHierarchy) Wake(mb);
		}

		internal static void ActiveChanged(List<GameObject> before, List<GameObject> after)
		{
			foreach (GameObject g in before.Except(after))
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
					StopCoroutines(mb, c => true);
				}
			foreach (GameObject g in after.Except(before))
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (!behaviours.Contains(mb) || mb.destroyed || !g.activeInHierarchy) continue;
					if (!mb.awoken)
					{
						if (deferAwake > 0) awaitingAwake.Add(mb);
						else Wake(mb);
					}
					else if (mb.enabled) Call(mb, "OnEnable");
				}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.awoken || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
			Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if ((object)obj == null) return;
			if (delay > 0f) destroyLater.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
			else if (!destroyAtEndOfFrame.Contains(obj)) destroyAtEndOfFrame.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> all = go.transform.Hierarchy().ToList();
				List<MonoBehaviour> scripts = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
				foreach (MonoBehaviour mb in scripts)
					if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
				foreach (MonoBehaviour mb in scripts)
					if (mb.awoken) Call(mb, "OnDestroy");
				go.transform.parent?.children.Remove(go.transform);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components) Forget(c);
					g.destroyed = true;
					objects.Remove(g);
				}
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				if (c is MonoBehaviour mb)
				{
					if (mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				Forget(c);
			}
			else obj.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				behaviours.Remove(mb);
				StopCoroutines(mb, x => true);
				invocations.RemoveAll(i => i.target == mb);
			}
		}

		// Instantiate: a deep copy of the object's hierarchy; references inside it point to the copies.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object asset = original is Material m ? new Material(m)
					: (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				asset.destroyed = false;
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			BeginDefer();
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in map.Values.OfType<Component>()) Adopt(c);
			EndDefer();
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, false) { lenient = source.lenient, tag = source.tag, layer = source.layer };
			copy.activeFlag = source.activeFlag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.Attach(copy);
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		// Game scripts copy their serialized fields, as Unity does; the engine's and the libraries'
		// components copy all their state except what is marked [NonSerialized].
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engineType ? f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType) : !Placeholders.IsSerialized(f)) continue;
					if (f.IsInitOnly && !engineType) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
				}
			if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (v is Array a && a.Rank == 1)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) copy.Add(CopyValue(item, map, depth));
				return copy;
			}
			if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && depth < 8 && !(v is Delegate) && t.Assembly != typeof(object).Assembly)
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}

		// ---- Messages ----

		static MethodInfo[] Methods(Type type, string name)
		{
			if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod));
				methodCache[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		static bool Invoke(MonoBehaviour mb, string name, object value, out object result)
		{
			result = null;
			MethodInfo[] methods = Methods(mb.GetType(), name);
			MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == 1
				&& (value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return false;
			try
			{
				result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
			return true;
		}

		static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		static void Call(MonoBehaviour mb, string name)
		{
			if (Invoke(mb, name, null, out object result) && result is IEnumerator routine && !mb.destroyed)
				StartCoroutine(mb, routine, null);
		}

		internal static object CallByName(MonoBehaviour mb, string name, object value)
		{
			if (!Invoke(mb, name, value, out object result))
				Debug.LogError("Coroutine '" + name + "' couldn't be started!");
			return result;
		}

		// SendMessage to one object: every script on it that has the method; true if one had it.
		internal static bool Deliver(GameObject go, string name, object value)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
				if (!mb.destroyed) any |= Invoke(mb, name, value, out _);
			return any;
		}

		static void SendToAll(string name, object value)
		{
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) Invoke(mb, name, value, out _);
		}

		static void CallAll(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (!mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy && Methods(mb.GetType(), name).Length > 0)
					Call(mb, name);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToList())
				if (!mb.destroyed && mb.awoken && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					Call(mb, "Start");
				}
		}

		// ---- Coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (!mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0) { Finish(co); return; }
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); Finish(co); return; }
				object y = more ? top.Current : null;
				if (!more)
				{
					co.stack.Pop();
					// A nested routine that ended without waiting counts as one frame's wait.
					if (co.yieldedInNested || co.stack.Count == 0) continue;
				}
				else if (y is IEnumerator nested) { co.stack.Push(nested); co.yieldedInNested = false; continue; }
				co.yieldedInNested = true;
				co.waitingFor = y;
				co.resumeTime = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
				co.yieldFrame = Time.frameCount;
				return;
			}
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		static bool Ready(object y)
		{
			switch (y)
			{
				case WaitForFixedUpdate _: return false;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				case Coroutine other: return other.done;
				default: return true;
			}
		}

		static void ResumeCoroutines(Func<object, bool> ready)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.owner.destroyed || co.yieldFrame >= Time.frameCount && !(co.waitingFor is WaitForFixedUpdate)) continue;
				if (co.waitingFor is WaitForSeconds ? Time.time >= co.resumeTime : ready(co.waitingFor)) Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where(c => c.owner == mb && which(c)).ToList()) Finish(co);
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat)
		{
			invocations.Add(new Invocation { target = mb, method = method, time = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour mb, string method)
		{
			invocations.RemoveAll(i => i.target == mb && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return invocations.Any(i => i.target == mb && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invocations.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
			{
				if (!invocations.Contains(inv)) continue;
				if (inv.repeat > 0f) inv.time += inv.repeat;
				else invocations.Remove(inv);
				if (!inv.target.destroyed) Call(inv.target, inv.method);
			}
		}

		// ---- Scenes ----

		static Scene FindScene(object nameOrIndex)
		{
			return scenes.FirstOrDefault(s => nameOrIndex is int i ? s.index == i : s.name == (string)nameOrIndex);
		}

		internal static AsyncOperation RequestLoad(object nameOrIndex, bool additive, bool async)
		{
			Scene scene = FindScene(nameOrIndex);
			if (scene == null)
			{
				Debug.LogError("Level '" + nameOrIndex + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation { requestFrame = Time.frameCount };
			loads.Add(new PendingLoad { scene = scene, additive = additive, async = async, op = op });
			return op;
		}

		static void LoadNow(Scene scene, bool additive)
		{
			if (scene == null) throw new ArgumentException("No such scene registered.");
			if (!additive)
				foreach (GameObject root in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad))
					DestroyNow(root);
			int first = objects.Count;
			BeginDefer();
			BuildingScene = true;
			try { scene.build(); }
			finally { BuildingScene = false; }
			Placeholders.FillScene(objects.Skip(first).Where(g => !g.destroyed).ToList());
			Time.levelLoadTime = Time.time;
			LoadedLevel = scene.index;
			LoadedLevelName = scene.name;
			EndDefer();
		}

		static void EndOfFrame()
		{
			foreach (KeyValuePair<float, Object> d in destroyLater.Where(d => d.Key <= Time.time).ToList())
			{
				destroyLater.Remove(d);
				DestroyNow(d.Value);
			}
			while (destroyAtEndOfFrame.Count > 0)
			{
				Object obj = destroyAtEndOfFrame[0];
				destroyAtEndOfFrame.RemoveAt(0);
				DestroyNow(obj);
			}
			foreach (PendingLoad load in loads.ToList())
			{
				if (load.async && (Time.frameCount <= load.op.requestFrame || !load.op.allowSceneActivation)) continue;
				loads.Remove(load);
				LoadNow(load.scene, load.additive);
				load.op.activated = true;
			}
			Input.EndFrame();
		}

		internal static bool TakeGuiClick(string text) { return guiClicks.Remove(text); }

		internal static void Quit()
		{
			QuitRequested = true;
			SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
	}
}
