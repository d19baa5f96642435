/*
 * Redraws its label every frame as loadingString plus animated dots; callers set loadingString
 * before opening the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmallLoading_Panel : Singleton<SmallLoading_Panel> 
{
	public string loadingString;
	public Text loadingText;

	void Update()
	{
		loadingText.text = loadingString + GetConnectingDots ();
	}

	string GetConnectingDots()
	{
		string dots = " ";
		// Cycles from 0 to 3 dots at three steps a second: at 1.0 s, 3.0 % 4 gives 3 dots; at 1.5
		// s, 4.5 % 4 floors to 0.
		var count = Mathf.FloorToInt(Time.timeSinceLevelLoad * 3.0f % 4);
		for (int i = 0; i < count; ++i)
		{
			dots += ".";
		}
		return dots;
	}
}
