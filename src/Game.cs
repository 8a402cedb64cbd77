/*
 * Keeps the game's shared static state and its settings and purchases, saved as PlayerPrefs ints
 * where 1 means true, and keeps the sound volume and the ad banner in step with them.
 */
using UnityEngine;

public class Game
{
	public static bool isWrecked;
	public static float Score;
	public static bool isNewHighScore;
	public static bool isInDrivingSchool;
	public static int LaunchCount;
	public static int TestNotUnlocked;
	public static bool isAnyPurchaseScreenOn;

	public static bool isIpad {
		// E.g. "iPad3,1" gives true and "iPhone5,2" gives false.
		get { return SystemInfo.deviceModel.StartsWith("iPad"); }
	}

	public static void CorrectPosition (GameObject obj, float offset)
	{
		obj.transform.Translate(offset, 0, 0);
	}

	public static bool soundsEnabled {
		get { return PlayerPrefs.GetInt("SoundsEnabled", 1) == 1; }
		set {
			PlayerPrefs.SetInt("SoundsEnabled", value ? 1 : 0);
			// Saving first lets CheckSounds read the new value and set the volume to 1 or 0.
			CheckSounds();
		}
	}

	public static void CheckSounds ()
	{
		AudioListener.volume = soundsEnabled ? 1 : 0;
	}

	public static void ToggleSounds ()
	{
		soundsEnabled = !soundsEnabled;
	}

	public static bool AutoRepairPurchased {
		get { return PlayerPrefs.GetInt("AutoRepairPurchased", 0) == 1; }
	}

	public static bool AutoRepairActive {
		get { return PlayerPrefs.GetInt("AutoRepairActive", 0) == 1; }
		set { PlayerPrefs.SetInt("AutoRepairActive", value ? 1 : 0); }
	}

	/// <summary>
	/// Passing false clears the purchase but leaves AutoRepairActive as it was.
	/// </summary>
	public static void PurchaseAutoRepair (bool purchased)
	{
		PlayerPrefs.SetInt("AutoRepairPurchased", purchased ? 1 : 0);
		if (purchased) {
			AutoRepairActive = true;
		}
	}

	public static bool IsRemoveAdsPurchased {
		get { return PlayerPrefs.GetInt("RemoveAdsPurchased", 0) == 1; }
	}

	public static void RemoveAdsIsPurchased ()
	{
		PlayerPrefs.SetInt("RemoveAdsPurchased", 1);
		MoPubAndroid.destroyBanner();
	}

	public static void CreateBanner ()
	{
		// Once ads are removed this makes no banner, and buying the removal destroys any that
		// exists.
		if (!IsRemoveAdsPurchased) {
			MoPubAndroid.createBanner();
		}
	}

	public static void NoNetworkAvailable ()
	{
		NativeAlert.Show("No Network", "Please check your internet connection and try again.");
	}
}
