/*
 * Handles the in-table menu buttons. Each handler plays the shared button sound, then closes the
 * menu, leaves the Photon room, switches table or stands the local player up. Switching and
 * standing up both rewrite the local player's Photon custom properties. Both also remove an AI
 * opponent that sits in seat 1 before going on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BackTable_Panel : Singleton<BackTable_Panel> 
{
	/// <summary>
	/// Set to true by SwitchTableClick just before the room is left; nothing in this class resets
	/// it.
	/// </summary>
	public bool switchTable = false;
	public Button switchTableBT;

	public void BackClick()
	{
		SoundManager.instance.buttonSound.Play ();
		MyExtension.Close (this);
	}

	public void ExitClick()
	{
		SoundManager.instance.buttonSound.Play ();
		// With no network, leaving the Photon room is skipped and the Login scene is loaded
		// straight away.
		if (Application.internetReachability.Equals (NetworkReachability.NotReachable)) 
		{
			SceneManager.LoadScene ("Login");
		}
		else 
		{
			PhotonNetwork.LeaveRoom ();
		}
	}

	public void SwitchTableClick()
	{
		SoundManager.instance.buttonSound.Play ();
		MyExtension.Close (this);
		switchTable = true;
		// Republishes the login id and resets StandUp, TimeOut and WinlostMoney to 0 for the local
		// player before the room is left.
		ExitGames.Client.Photon.Hashtable hash;
		hash = new ExitGames.Client.Photon.Hashtable ()
		{
			{"userLoginId", UserProfile.Instance.loginUserID},
			{"StandUp", 0},
			{"TimeOut", 0},
			{"WinlostMoney", 0},
		};
		// fbID and profileURL carry profile data only when the IsGoogleLogin pref is 1; otherwise
		// empty strings overwrite any earlier values.
		if (PlayerPrefs.GetInt ("IsGoogleLogin").Equals (1)) 
		{
			hash.Add ("fbID", UserProfile.Instance.userId);
			hash.Add ("profileURL", UserProfile.Instance.userProfileURL);
		} 
		else 
		{
			hash.Add ("fbID", string.Empty);
			hash.Add ("profileURL", string.Empty);
		}
		PhotonNetwork.player.SetCustomProperties (hash);
		CardManager.instance.smallLoading_Panel.loadingString = "Switching Table ";
		MyExtension.Open (CardManager.instance.smallLoading_Panel);
		if (CardManager.instance.aI_Player.aiPlayerMode) 
		{
			// The AI opponent is expected at index 1 of both currentSeats and roomUsers. Its
			// panels are deactivated before RemoveAt, because after removal index 1 points to a
			// different entry.
			UserProfile.Instance.currentSeats [1] = string.Empty;
			CardManager.instance.roomUsers [1].DeactivatePanels ();
			CardManager.instance.roomUsers.RemoveAt (1);
			CardManager.instance.aI_Player.aiPlayerMode = false;
			CardManager.instance.aI_Player.noPlayersInRoom = false;
			if (CardManager.instance.table_Panel.newRound) 
			{
				CardManager.instance.table_Panel.newRound = false;
				CardManager.instance.table_Panel.currentMode = Table_Panel.gameMode.Init;
				// StopCoroutine by name only stops a BeginAIGame coroutine that table_Panel
				// started with that string name.
				CardManager.instance.table_Panel.StopCoroutine ("BeginAIGame");
			}
		} 
		else 
		{
			CardManager.instance.aI_Player.noPlayersInRoom = false;
		}
		PhotonNetwork.LeaveRoom ();
	}

	public void StandUpClick()
	{
		SoundManager.instance.buttonSound.Play ();
		if (CardManager.instance.aI_Player.aiPlayerMode) 
		{
			// Here the AI opponent is removed only while newRound is set; otherwise it stays in
			// its seat.
			if (CardManager.instance.table_Panel.newRound) 
			{
				UserProfile.Instance.currentSeats [1] = string.Empty;
				CardManager.instance.roomUsers [1].DeactivatePanels ();
				CardManager.instance.roomUsers.RemoveAt (1);
				CardManager.instance.aI_Player.aiPlayerMode = false;
				CardManager.instance.aI_Player.noPlayersInRoom = false;
				CardManager.instance.table_Panel.newRound = false;
				CardManager.instance.table_Panel.currentMode = Table_Panel.gameMode.Init;
				CardManager.instance.table_Panel.StopCoroutine ("BeginAIGame");
				CardManager.instance.table_Panel.tableMsgObj.SetActive (false);
			}
		}
		if (CardManager.instance.table_Panel.userTurnAnimation.GetComponent<RectTransform> ().pivot.y < 2f) 
		{
			CardManager.instance.table_Panel.userTurnAnimation.Play ("TurnClose");
		}
		ExitGames.Client.Photon.Hashtable hash;
		hash = new ExitGames.Client.Photon.Hashtable ()
		{
			{"StandUp" , 1}
		};
		PhotonNetwork.player.SetCustomProperties (hash);
		// Only the roomUsers entry whose userId matches the local Photon player is hidden and
		// stood up; with no match, nothing changes.
		for (int i = 0; i < CardManager.instance.roomUsers.Count; i++) 
		{
			if (PhotonNetwork.player.UserId.Equals (CardManager.instance.roomUsers [i].userId)) 
			{
				CardManager.instance.roomUsers [i].GetComponent<RawImage> ().enabled = false;
				CardManager.instance.roomUsers [i].StandUp ();
			}
		}
		MyExtension.Close (this);
		if (CardManager.instance.roomUsers.Count.Equals (0)) 
		{
			CardManager.instance.table_Panel.tableMsgObj.SetActive (false);
			CardManager.instance.aI_Player.noPlayersInRoom = false;
		}
	}
}
