/*
 * Awards the two sharing achievements once each through saved PlayerPrefs flags and keeps a popup
 * up for 3 seconds of game time. Every call reaches the scene's AchievementsManager object, whose
 * popupUntil answers IsNoAchShowing and whose dontShowAnyMore silences later popups.
 */
using UnityEngine;

// One in each scene: a new scene shows popups again. An achievement is awarded once (saved).
public class AchievementsManager : MonoBehaviour
{
	bool dontShowAnyMore;
	float popupUntil;

	static AchievementsManager instance {
		get { return GameObject.Find("AchievementsManager").GetComponent<AchievementsManager>(); }
	}

	public static bool IsNoAchShowing {
		// True before any award, as popupUntil starts at 0.
		get { return Time.time >= instance.popupUntil; }
	}

	public static void WeLIKE ()
	{
		Award("WeLIKE", "We LIKE! - You shared the game on Facebook");
	}

	public static void ChirpChirp ()
	{
		Award("ChirpChirp", "Chirp Chirp - You shared the game on Twitter");
	}

	public static void DontShowAnyMore ()
	{
		instance.dontShowAnyMore = true;
		instance.popupUntil = 0;
	}

	static void Award (string achievement, string popup)
	{
		if (PlayerPrefs.GetInt("Achievement_" + achievement, 0) == 1) {
			return;
		}
		PlayerPrefs.SetInt("Achievement_" + achievement, 1);
		if (!instance.dontShowAnyMore) {
			instance.popupUntil = Time.time + 3;
			Debug.Log("Achievement: " + popup);
		}
	}
}
