using UnityEngine;
using UnityEngine.UI;

public class ProgressbarControl : MonoBehaviour {

	public Image fillerImage;

	int requireScore;

	void Start(){
			requireScore = GetRequireScore();
	}

	void Update () {
		// Fills toward score/target, easing half the distance each frame. With no target (level 5)
		// the bar stays as it is.
		if(requireScore > 0){
			fillerImage.GetComponent<Image>().fillAmount = Mathf.Lerp(fillerImage.GetComponent<Image>().fillAmount, (float)Constants.score / requireScore, 0.5f);
		}
	}

	/// <summary>
	/// Targets must match the key thresholds in LevelControl.
	/// </summary>
	int GetRequireScore(){
		int temp = 0;
		int level = PlayerPrefs.GetInt("CurrentLevel",1);
		if(level == 1){
			temp = 30;
		}else if(level == 2){
			temp = 50;
		}else if(level == 3){
			temp = 100;
		}else if(level == 4){
			temp = 250;
		}
		return temp;
	}
}
