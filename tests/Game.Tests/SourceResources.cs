using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

// The game's Resources (the tables' default layout, the texts) for the tests: the build copies
// src/Resources beside them; where it has not, the source folder's are used.
internal static class SourceResources
{
	public static void Use()
	{
		if (!File.Exists(Path.Combine(StandInEngine.ResourcesPath, "Levels", "default_level.xml")))
		{
			StandInEngine.ResourcesPath = Path.Combine(SourceFolder(), "..", "..", "src", "Resources");
		}
	}

	private static string SourceFolder([CallerFilePath] string path = "")
	{
		return Path.GetDirectoryName(path);
	}
}
