/*
 * Maps the system language to a locale code for six languages; any other, English included, gives
 * an empty string.
 */
using UnityEngine;

public class Intro
{
	public static string Locale {
		get {
			switch (Application.systemLanguage) {
				case SystemLanguage.German:
					return "de";
				case SystemLanguage.Spanish:
					return "es";
				case SystemLanguage.French:
					return "fr";
				case SystemLanguage.Italian:
					return "it";
				case SystemLanguage.Japanese:
					return "ja";
				case SystemLanguage.Chinese:
					return "zh-hans";
				default:
					return string.Empty;
			}
		}
	}
}
