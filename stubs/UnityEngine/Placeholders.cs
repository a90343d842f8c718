// Stands in for Unity's engine (UnityEngine): the blank placeholders that take the place of the
// missing scenes, prefabs and art. This is the stand-in's only magic, all of it here:
// (a) when a scene loads, the null serialized fields of its scripts that hold engine objects get a
//     blank placeholder, as the inspector would have set them (a script type is first looked up in
//     the loaded scenes; a script that a scene holds at its root is never made blank, as no scene
//     holds a second one); the empty elements of an array that the scene sized get blanks too;
//     strings, arrays, lists and serializable classes get empty values, as
//     Unity's serializer gives them;
// (b) Transform.Find on an object from a scene or a prefab placeholder returns a blank child for a
//     path it lacks;
// (c) GetComponent on such an object adds the component when it lacks it;
// (d) Resources.Load returns a blank asset of the asked type (a prefab placeholder for GameObject)
//     for the missing art; a missing data file (a text asset outside Textures/) is not there.
// A blank material shows a blank 1x1 texture; a blank mesh is a unit quad (the sprites' shape); a
// blank NGUI sprite draws from a blank atlas.
// Objects that the game's own code creates with new GameObject / AddComponent stay strict.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static readonly HashSet<Type> SceneScripts = new HashSet<Type>();

		// (a) every game script on the objects of a scene that has just been built.
		internal static void FillScene(List<GameObject> sceneObjects)
		{
			Queue<MonoBehaviour> scripts = new Queue<MonoBehaviour>(sceneObjects.SelectMany(g => g.components.OfType<MonoBehaviour>()));
			while (scripts.Count > 0)
			{
				MonoBehaviour mb = scripts.Dequeue();
				foreach (MonoBehaviour added in FillFields(mb)) scripts.Enqueue(added);
			}
		}

		static bool IsGameType(Type t) { return t.Assembly != typeof(Object).Assembly; }

		internal static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		// Returns the scripts it added, whose own fields are to be filled too.
		static List<MonoBehaviour> FillFields(MonoBehaviour mb)
		{
			List<MonoBehaviour> added = new List<MonoBehaviour>();
			if (!IsGameType(mb.GetType())) return added;
			foreach (FieldInfo f in SerializedFields(mb.GetType()))
			{
				object value = f.GetValue(mb);
				if (value is Array array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
				{
					for (int i = 0; i < array.Length; i++)
						if (!(array.GetValue(i) is Object element && element))
							array.SetValue(BlankFieldValue(mb, f.FieldType.GetElementType(), f.Name + i, added), i);
					continue;
				}
				if (value is Object o ? o : value != null) continue;
				if (typeof(Object).IsAssignableFrom(f.FieldType))
				{
					if (f.IsDefined(typeof(HideInInspector), false)) continue;
					Object blank = BlankFieldValue(mb, f.FieldType, f.Name, added);
					if (blank != null) f.SetValue(mb, blank);
				}
				else
					f.SetValue(mb, EmptyValue(f.FieldType, 0));
			}
			return added;
		}

		// A blank stands in a blank group of its own, as an object in a scene stands in its panel: code
		// that hides a field's parent hides that group, not the script's object.
		static Object BlankFieldValue(MonoBehaviour mb, Type t, string name, List<MonoBehaviour> added)
		{
			if (t == typeof(GameObject)) return BlankInGroup(mb, name).gameObject;
			if (t == typeof(Transform)) return BlankInGroup(mb, name);
			if (typeof(Component).IsAssignableFrom(t))
			{
				if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
				if (IsGameType(t))
				{
					Object existing = StandInEngine.SceneObjects().SelectMany(g => g.components).FirstOrDefault(t.IsInstanceOfType);
					if (existing != null || SceneScripts.Contains(t)) return existing;
				}
				Component c = AddBlank(BlankInGroup(mb, name).gameObject, t);
				if (c is MonoBehaviour script) added.Add(script);
				return c;
			}
			return t.IsAbstract || t == typeof(Object) ? null : BlankAsset(t, name);
		}

		// An empty string, array or list, or a new instance of a serializable class.
		static object EmptyValue(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (depth < 4 && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && IsGameType(t) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object o = Activator.CreateInstance(t);
				foreach (FieldInfo f in t.GetFields(Fields))
					if (IsSerialized(f) && f.GetValue(o) == null && !typeof(Object).IsAssignableFrom(f.FieldType))
						f.SetValue(o, EmptyValue(f.FieldType, depth + 1));
				return o;
			}
			return null;
		}

		static Transform BlankInGroup(MonoBehaviour mb, string name)
		{
			return BlankChild(BlankChild(mb.transform, name + " group"), name);
		}

		static Transform BlankChild(Transform parent, string name)
		{
			GameObject go = new GameObject(name, parent.gameObject.isAsset) { lenient = true };
			go.transform.SetParent(parent, false);
			return go.transform;
		}

		static Component AddBlank(GameObject go, Type type)
		{
			Component c = go.AddComponent(type);
			if (c is Renderer r && r.sharedMaterial == null) r.sharedMaterial = (Material)BlankAsset(typeof(Material), go.name);
			if (c is MeshFilter mf && mf.sharedMesh == null) mf.sharedMesh = (Mesh)BlankAsset(typeof(Mesh), go.name);
			if (c is UISprite sprite && sprite.atlas == null) sprite.atlas = (UIAtlas)BlankAsset(typeof(UIAtlas), "Atlas");
			return c;
		}

		// (b)
		internal static Transform MissingChild(Transform t, string path)
		{
			if (!t.gameObject.lenient) return null;
			foreach (string part in path.Split('/'))
				t = t.FindStrict(part) ?? BlankChild(t, part);
			return t;
		}

		// (c)
		internal static Component MissingComponent(GameObject go, Type type)
		{
			if (!go.lenient || go.destroyed || type.IsAbstract || type.IsInterface || type == typeof(Component)
				|| type == typeof(Behaviour) || type == typeof(MonoBehaviour) || !typeof(Component).IsAssignableFrom(type)
				|| type.IsDefined(typeof(NoPlaceholderAttribute), true))
				return null;
			StandInEngine.BeginDefer();
			Component c = AddBlank(go, type);
			if (c is MonoBehaviour mb)
			{
				Queue<MonoBehaviour> scripts = new Queue<MonoBehaviour>(new[] { mb });
				while (scripts.Count > 0)
					foreach (MonoBehaviour added in FillFields(scripts.Dequeue())) scripts.Enqueue(added);
			}
			StandInEngine.EndDefer();
			return c;
		}

		// (d) The kind of asset a path names when the caller asks for none: by the project's folders.
		internal static Type AssetTypeFor(string path)
		{
			string p = path.ToLowerInvariant();
			if (p.StartsWith("audio/") || p.StartsWith("sounds/") || p.StartsWith("music/")) return typeof(AudioClip);
			if (p.StartsWith("levels/") || p.EndsWith("_sprite")) return typeof(TextAsset);
			if (p.StartsWith("textures/")) return typeof(Texture2D);
			if (p.StartsWith("materials/")) return typeof(Material);
			return typeof(GameObject);
		}

		// (d) A missing asset: a blank of the asked type for the art; none for a text file of the game's
		// data (a language it doesn't ship), as Unity gives it. Text assets under Textures/ are art.
		internal static Object MissingAsset(Type type, string path)
		{
			if (type == typeof(TextAsset) && !path.StartsWith("Textures/", StringComparison.OrdinalIgnoreCase)) return null;
			return BlankAsset(type, System.IO.Path.GetFileName(path));
		}

		internal static Object BlankAsset(Type type, string name)
		{
			Object asset;
			if (type == typeof(GameObject)) asset = new GameObject(name, true) { lenient = true };
			else if (typeof(Component).IsAssignableFrom(type)) return AddBlank(new GameObject(name, true) { lenient = true }, type);
			else if (type == typeof(Material)) asset = new Material((Shader)null) { mainTexture = (Texture)BlankAsset(typeof(Texture2D), name) };
			else if (type == typeof(Mesh))
				asset = new Mesh
				{
					vertices = new[] { new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f) },
					uv = new[] { new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(0f, 0f), new Vector2(1f, 0f) },
					triangles = new[] { 0, 1, 2, 2, 1, 3 }
				};
			else if (type == typeof(Texture) || type == typeof(Texture2D)) asset = new Texture2D(1, 1);
			else asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}
	}
}
