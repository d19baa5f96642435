/*
 * Runs the Photon connection lifecycle for the lobby: connecting under the profile's user id,
 * reconnecting after a drop for saved logins, and finding or creating a table. JoinRoom publishes
 * the player's properties and asks for a random room whose TableBoot equals tableBootAmount. If
 * none exists, OnPhotonRandomJoinFailed creates a five-seat room with this player in seat 0.
 * Joining any room loads the Table scene one second later. Master-connect and lobby callbacks
 * return the UI to table selection and rerun the saved login.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;


public class ConnectTable : Photon.PunBehaviour
{
    /// <summary>
    /// Boot amount used to filter random joins and stored on rooms this client creates.
    /// </summary>
    public int tableBootAmount;

    #region Connection

    public void ApplyUserIdAndConnect()
    {
        PhotonNetwork.AuthValues = new AuthenticationValues();
        PhotonNetwork.AuthValues.UserId = UserProfile.Instance.userId;
        Debug.Log("Nickname: " + UserProfile.Instance.profileName + " userID: " + UserProfile.Instance.userId, this);
        PhotonNetwork.playerName = UserProfile.Instance.profileName;
        // Photon matches clients only with others that connect under the same game version string.
        PhotonNetwork.ConnectUsingSettings("0.5");
        PhotonHandler.StopFallbackSendAckThread();
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("Connected to Master");
        GameManager.instance.loading_Panel.Close();

        GameManager.instance.loading_Panel.StopCoroutine("LoadTextures");

        GameManager.instance.table_Selection_Panel.Open();

        // The stored login type runs again after every master connection, reconnects included.
        if (PlayerPrefs.GetInt("IsGoogleLogin").Equals(1))
        {
            GameManager.instance.table_Selection_Panel.StartCoroutine("LoginWithGoogle");
        }
        else
        {
           GameManager.instance.guest_Login_Panel.GuestLogin();
        }
        PlayerPrefs.SetInt("ConnectAgain", 0);
    }

    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Debug.Log("Create Failed");
        GameManager.instance.loading_Panel.Close();

        GameManager.instance.loading_Panel.StopCoroutine("LoadTextures");

        GameManager.instance.table_Selection_Panel.Open();

        GameManager.instance.messagePanel.OpenAlert("Table Failed", "Create Table Failed Please Try After 60 Seconds !");
    }

    public override void OnDisconnectedFromPhoton()
    {
        // Reconnects automatically only when a Google or guest login is saved and the device has
        // network access. Otherwise the UI falls back to the login panel.
        if (PlayerPrefs.GetInt("IsGoogleLogin").Equals(1) && Application.internetReachability != NetworkReachability.NotReachable)
        {
            ApplyUserIdAndConnect();
        }
        else if (PlayerPrefs.GetInt("IsGuestLogin").Equals(1) && Application.internetReachability != NetworkReachability.NotReachable)
        {
            ApplyUserIdAndConnect();
        }
        else
        {
            GameManager.instance.table_Selection_Panel.Close();
            GameManager.instance.loading_Panel.Close();
            GameManager.instance.login_Panel.Open();
        }
    }
    #endregion

    #region Create/Join Room

    public void JoinRoom()
    {
        Hashtable user_Hash = new Hashtable();
        user_Hash.Add("userLoginId", UserProfile.Instance.loginUserID);
        // The counters start at zero on each join. UserDetails_Panel reads WinlostMoney from these
        // properties as an int.
        user_Hash.Add("StandUp", 0);
        user_Hash.Add("TimeOut", 0);
        user_Hash.Add("WinlostMoney", 0);

        if (PlayerPrefs.GetInt("IsGoogleLogin").Equals(1))
        {
            user_Hash.Add("fbID", UserProfile.Instance.userId);
            user_Hash.Add("profileURL", UserProfile.Instance.userProfileURL);
        }
        else
        {
            // Non-Google players still get both keys, as empty strings, so the keys are always
            // present.
            user_Hash.Add("fbID", string.Empty);
            user_Hash.Add("profileURL", string.Empty);
        }
        PhotonNetwork.player.SetCustomProperties(user_Hash);

        Hashtable expectedCustomRoomProperties = new Hashtable() { { "TableBoot", tableBootAmount } }; // only rooms that fit this filter will be passed to the random callback
        // 5 is the maximum player count the room must match as well as the TableBoot filter.
        PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, 5);
    }

    public override void OnJoinedLobby()
    {
        // Entering the lobby runs the same UI and login steps as reaching the master server.
        OnConnectedToMaster();
    }

    public override void OnCustomAuthenticationFailed(string debugMessage)
    {
        Debug.LogErrorFormat("Error authenticating to Photon using facebook: {0}", debugMessage);
    }


    public override void OnJoinedRoom()
    {
        Debug.Log("Joined room: " + PhotonNetwork.room.Name);
        Debug.Log(PhotonNetwork.room.CustomProperties["SeatingArrangement"]);
        // Invoke delays the scene load by one second, calling LoadScene by name.
        this.Invoke("LoadScene", 1f);
    }

    void LoadScene()
    {
        SceneManager.LoadScene("Table");
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        GameManager.instance.join_Table_Panel.errorRoomNameTxt.text = "Table does not exist or is full !";
        GameManager.instance.smallLoading_Panel.Close();
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        // No matching room exists, so this client creates one. It is public, holds five players,
        // and is removed as soon as it empties. A leaving player's slot is kept for 60000 ms.
        // TableBoot is exposed to the lobby so later random joins can filter on it.
        RoomOptions roomOptions = new RoomOptions()
        {
            IsOpen = true,
            IsVisible = true,
            MaxPlayers = 5,
            EmptyRoomTtl = 0,
            PlayerTtl = 60000,
            CleanupCacheOnLeave = true, 
            PublishUserId = true,
            CustomRoomPropertiesForLobby = new[] { "TableBoot" }
        };

        // Five comma-separated slots with the creator first; AI_Player.CreateAIPlayer splits this
        // same string. UserProfile's seats mirror it, with this player in seat 0.
        string seatingArrangement = PhotonNetwork.player.UserId + ",,,,";
        UserProfile.Instance.currentSeats[0] = PhotonNetwork.player.UserId;
        UserProfile.Instance.currentSeats[1] = string.Empty;
        UserProfile.Instance.currentSeats[2] = string.Empty;
        UserProfile.Instance.currentSeats[3] = string.Empty;
        UserProfile.Instance.currentSeats[4] = string.Empty;
        UserProfile.Instance.seatNo = 0;

        roomOptions.CustomRoomProperties = new Hashtable() { { "TableBoot", tableBootAmount }, { "CrownWin", string.Empty }, { "SeatingArrangement", seatingArrangement }, { "AIMode", 0 } };
        // A null name lets the server assign a unique room name.
        PhotonNetwork.CreateRoom(null, roomOptions, null);
    }

    public override void OnConnectionFail(DisconnectCause cause)
    {
        Debug.Log("Disconnected due to: " + cause + ". this.previousRoom: ");
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        Debug.Log("MasterClientSwitched" + newMasterClient.NickName);
    }

    void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("ApplicationPause", 0);
        PhotonNetwork.Disconnect();
    }
    #endregion
}
