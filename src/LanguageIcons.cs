using System;
using UnityEngine;

/// <summary>
/// The icon set for each room language; icons[i] belongs to languages[i].
/// </summary>
public class LanguageIcons : MonoBehaviour {
	public static LanguageIcons inst;
	public string[] languages;
	public Texture2D[] icons;

	void Start() {
		inst = this;
	}

	public Texture2D GetRoomIcon(string language) {
		int i = Array.IndexOf(languages, language);
		return i < 0 ? null : icons[i];
	}
}
