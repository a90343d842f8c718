// Stands in for Unity's engine (UnityEngine): assets loaded by path. A file under the resources
// folder (StandInEngine.ResourcesPath) with a text extension is loaded as a text asset; anything else is
// missing (see Placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".csv", ".bytes", ".htm", ".html", ".yaml" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Forget() { loaded.Clear(); }

		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type type)
		{
			string file = FindFile(path);
			if (type == null) type = file != null ? typeof(TextAsset) : Placeholders.AssetTypeFor(path);
			string key = type.FullName + ":" + path;
			if (!loaded.TryGetValue(key, out Object asset))
			{
				if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
					asset = new TextAsset { name = Path.GetFileName(path), data = File.ReadAllBytes(file) };
				else
					asset = Placeholders.MissingAsset(type, path);
				loaded[key] = asset;
			}
			return asset;
		}

		public static void UnloadUnusedAssets() { }

		static string FindFile(string path)
		{
			string full = Path.Combine(StandInEngine.ResourcesPath, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f)
				.FirstOrDefault(f => TextExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()));
		}
	}
}
