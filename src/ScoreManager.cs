using UnityEngine;

// The player's progress, saved by the level scenes as Level_N_Unlocked = 1.
public class ScoreManager
{
	public static bool IsLevelUnlocked (int level)
	{
		return PlayerPrefs.GetInt(string.Format("Level_{0}_Unlocked", level), 0) == 1;
	}

	public static bool isNextLevelUnlocked (int level)
	{
		return IsLevelUnlocked(level + 1);
	}
}
