using System.IO;
using UnityEngine;

/// <summary>
/// Saves are files in Application.persistentDataPath, named by their bare file name.
/// </summary>
public static class IOUtils {
	public static string[] GetSavesNames(string pattern) {
		return Directory.GetFiles(Application.persistentDataPath, pattern);
	}

	public static void Load(string name, out byte[] bytes) {
		bytes = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, name));
	}

	public static void Save(string name, byte[] bytes) {
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, name), bytes);
	}
}
