/*
 * Keeps four notification toggles (disable all, game request, player turn, vibrate) in PlayerPrefs
 * and mirrors each as a bool flag and an on/off icon. A stored 0 means on and shows
 * on_offTexture[1]; a stored 1 means off and shows on_offTexture[0]. Start restores the saved
 * state. Each click handler flips a toggle by checking which texture its icon currently shows,
 * then writes the pref and the flag together.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting_Panel : Singleton<Setting_Panel> 
{
	public RawImage disableAllOnOff;
	public RawImage gameRequestOnOff;
	public RawImage playerTurnOnOff;
	public RawImage vibrateOnOff;
	/// <summary>
	/// Index 0 is the off icon and index 1 the on icon; the toggles compare texture references
	/// against these two entries.
	/// </summary>
	public Texture[] on_offTexture;
	public bool isVibrate = true;
	public bool isPlayerTurnSound = true;
	public bool isgameRequestSound = true;

	void Start () 
	{
		// Missing keys read as 0, so with no saved prefs everything starts on.
		if (PlayerPrefs.GetInt ("Disable").Equals (0)) 
		{
			disableAllOnOff.texture = on_offTexture [1];
			gameRequestOnOff.texture = on_offTexture [1];
			playerTurnOnOff.texture = on_offTexture [1];
			vibrateOnOff.texture = on_offTexture [1];
			isVibrate = true;
			isPlayerTurnSound = true;
			isgameRequestSound = true;
		} 
		else 
		{
			disableAllOnOff.texture = on_offTexture [0];
			gameRequestOnOff.texture = on_offTexture [0];
			playerTurnOnOff.texture = on_offTexture [0];
			vibrateOnOff.texture = on_offTexture [0];
			isVibrate = false;
			isPlayerTurnSound = false;
			isgameRequestSound = false;
		}
		// The per-option keys are applied after Disable, so they decide each option's final state;
		// Disable alone only decides the disable-all icon. For example, Disable=1 with
		// GameRequest=0 ends with game requests on.
		if (PlayerPrefs.GetInt ("GameRequest").Equals (0))
		{
			gameRequestOnOff.texture = on_offTexture [1];
			isgameRequestSound = true;
		} 
		else 
		{
			gameRequestOnOff.texture = on_offTexture [0];
			isgameRequestSound = false;
		}
		if (PlayerPrefs.GetInt ("PlayerTurn").Equals (0)) 
		{
			playerTurnOnOff.texture = on_offTexture [1];
			isPlayerTurnSound = true;
		}
		else 
		{
			playerTurnOnOff.texture = on_offTexture [0];
			isPlayerTurnSound = false;
		}
		if (PlayerPrefs.GetInt ("Vibrate").Equals (0)) 
		{
			vibrateOnOff.texture = on_offTexture [1];
			isVibrate = true;
		}
		else 
		{
			vibrateOnOff.texture = on_offTexture [0];
			isVibrate = false;
		}
	}

	public void CloseClick()
	{
		SoundManager.instance.buttonSound.Play ();
		MyExtension.Close (this);
	}

	/// <summary>
	/// Rewrites the three option icons and flags but stores only the Disable key, so on the next
	/// Start the unchanged per-option keys decide those options again.
	/// </summary>
	public void DisableAllClick()
	{
		if (disableAllOnOff.texture == on_offTexture [0]) 
		{
			disableAllOnOff.texture = on_offTexture [1];
			gameRequestOnOff.texture = on_offTexture [1];
			playerTurnOnOff.texture = on_offTexture [1];
			vibrateOnOff.texture = on_offTexture [1];
			PlayerPrefs.SetInt ("Disable", 0);
			isVibrate = true;
			isPlayerTurnSound = true;
			isgameRequestSound = true;
		} 
		else 
		{
			disableAllOnOff.texture = on_offTexture [0];
			gameRequestOnOff.texture = on_offTexture [0];
			playerTurnOnOff.texture = on_offTexture [0];
			vibrateOnOff.texture = on_offTexture [0];
			PlayerPrefs.SetInt ("Disable", 1);
			isVibrate = false;
			isPlayerTurnSound = false;
			isgameRequestSound = false;
		}
	}

	public void GameRequestClick()
	{
		if (gameRequestOnOff.texture == on_offTexture [0]) 
		{
			gameRequestOnOff.texture = on_offTexture [1];
			PlayerPrefs.SetInt ("GameRequest", 0);
			isgameRequestSound = true;
		} 
		else 
		{
			gameRequestOnOff.texture = on_offTexture [0];
			PlayerPrefs.SetInt ("GameRequest", 1);
			isgameRequestSound = false;
		}
	}

	public void PlayerTurnClick()
	{
		if (playerTurnOnOff.texture == on_offTexture [0]) 
		{
			playerTurnOnOff.texture = on_offTexture [1];
			PlayerPrefs.SetInt ("PlayerTurn", 0);
			isPlayerTurnSound = true;
		} 
		else 
		{
			playerTurnOnOff.texture = on_offTexture [0];
			PlayerPrefs.SetInt ("PlayerTurn", 1);
			isPlayerTurnSound = false;
		}
	}

	public void VibrateClick()
	{
		if (vibrateOnOff.texture == on_offTexture [0]) 
		{
			vibrateOnOff.texture = on_offTexture [1];
			PlayerPrefs.SetInt ("Vibrate", 0);
			isVibrate = true;
		} 
		else 
		{
			vibrateOnOff.texture = on_offTexture [0];
			PlayerPrefs.SetInt ("Vibrate", 1);
			isVibrate = false;
		}
	}


}
