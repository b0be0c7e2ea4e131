using UnityEngine;

/// <summary>
/// The values the scripts share across scenes.
/// </summary>
public class Constants {

	public static int score, currentScore, totalCoin, currentShadows, totalShadows, totalBox, ghostCoin, counterRewardAd;
	public static bool nextLevel, isShowUnlockPopup, isHasBox, isHasGhost, isGameover, isPauseInstant;
	public static float isShake;
	public static Vector2 lastPos;

	// The store page that "more games" opens; the id is a placeholder.
	public static string AndroidStore = "market://details?id=com.example.game";
}
