/*
 * Shared alert popup: OpenAlert sets the title and message before showing the panel. Each button
 * plays the click sound, then closes the panel, returns to the Login scene, or leaves the Photon
 * room.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class UtilityMessagePanel : MonoBehaviour
{
    public Text titleText;
    public Text messageText;

    public void OpenAlert(string title, string alertMessage)
    {
        titleText.text = title;
        messageText.text = alertMessage;
        this.Open();
    }

    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
    }

    public void HomeClick()
    {
        SoundManager.instance.buttonSound.Play();
        SceneManager.LoadScene("Login");
    }

    public void LeaveRoomClick()
    {
        SoundManager.instance.buttonSound.Play();
        // false leaves the room fully instead of keeping the player's slot for a later return.
        PhotonNetwork.LeaveRoom(false);
    }
}
