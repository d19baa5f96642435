/*
 * Joins a private table by name. An empty name only shows an error. Otherwise the player's custom
 * properties are published, the Photon room named with the PrivateTable: prefix is joined, and the
 * small loading panel opens while the join runs. The prefix and property keys match the ones
 * PrivateTable_Panel uses when it creates a table, so a typed table id reaches that room.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Join_Table_Panel : MonoBehaviour {

    public InputField enterRoomName;
    public Text errorRoomNameTxt;

    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
    }
    public void JoinRoomClick()
    {
        SoundManager.instance.buttonSound.Play();
        if (enterRoomName.text == string.Empty)
        {
            errorRoomNameTxt.text = "Please Enter Table Name";
        }
        else
        {
            // Add Status Of Leave Room.
            ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable()
                {
                {"userLoginId", UserProfile.Instance.loginUserID },
                {"StandUp",0 }, {"TimeOut",0 }, {"WinlostMoney",0 }
                };
            // Google users publish their account id and profile URL, and everyone else publishes
            // empty strings, so fbID and profileURL are always present.
            if (PlayerPrefs.GetInt("IsGoogleLogin").Equals(1))
            {
                props.Add("fbID", UserProfile.Instance.userId);
                props.Add("profileURL",UserProfile.Instance.userProfileURL);
            }
            else
            {
                props.Add("fbID", string.Empty);
                props.Add("profileURL", string.Empty);
            }
            PhotonNetwork.player.SetCustomProperties(props);

            // The typed text is used as the table id, so the room name is the prefix plus that
            // text.
            string roomName = "PrivateTable:" + enterRoomName.text;
            PhotonNetwork.JoinRoom(roomName);

            UserProfile.Instance.tableId = enterRoomName.text;
            // The balance is stored under TempMoney before joining, as the create and
            // table-selection flows also do.
            PlayerPrefs.SetInt("TempMoney", UserProfile.Instance.totalMoney);
            GameManager.instance.smallLoading_Panel.loadingString = "Joining Table ";
            GameManager.instance.smallLoading_Panel.Open();
        }
    }
}
