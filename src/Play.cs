// The level just played: its scene sets these before it loads the level-end screen.
public class Play
{
	public static int LevelNum;
	public static int currentLevelStars;
	public static int tempScore;
	public static float timeTaken;
}
