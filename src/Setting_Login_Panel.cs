/*
 * A settings screen with three switches. Each switch toggles a RawImage between on_offTexture[0]
 * and [1] and saves its PlayerPrefs key as 1 or 0, and Start restores the images from those keys.
 * SoundClick only shows or hides two of the switch rows. Log out clears the table-selection
 * highlights, signs out of Google when that login is active, resets the saved number and the login
 * flags, and disconnects from Photon.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting_Login_Panel : Singleton<Setting_Login_Panel> {

    public RawImage chatOnOff,gameRequestOnOff, playerTurnOnOff;
    public Texture[] on_offTexture;
    public GameObject gameRequestObj,playerTurnObj;
    void Start()
    {
        // A missing key reads as 0, so each switch shows on_offTexture[1] until it has been
        // toggled.
        if (PlayerPrefs.GetInt("Chat").Equals(0))
        {
            chatOnOff.texture = on_offTexture[1];
        }
        else
        {
            chatOnOff.texture = on_offTexture[0];
        }
        if (PlayerPrefs.GetInt("GameRequest").Equals(0))
        {
            gameRequestOnOff.texture = on_offTexture[1];
        }
        else
        {
            gameRequestOnOff.texture = on_offTexture[0];
        }
        if (PlayerPrefs.GetInt("PlayerTurn").Equals(0))
        {
            playerTurnOnOff.texture = on_offTexture[1];
        }
        else
        {
            playerTurnOnOff.texture = on_offTexture[0];
        }
    }
    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
        foreach (RawImage img in GameManager.instance.table_Selection_Panel.iconBg)
        {
            img.enabled = false;
        }
    }
    public void GameRequestClick()
    {
        SoundManager.instance.buttonSound.Play();
        // The current state is read from the displayed texture, not from PlayerPrefs, so the
        // texture and the saved value must stay in step.
        if (gameRequestOnOff.texture == on_offTexture[0])
        {
            gameRequestOnOff.texture = on_offTexture[1];
            PlayerPrefs.SetInt("GameRequest", 0);
        }
        else
        {
            gameRequestOnOff.texture = on_offTexture[0];
            PlayerPrefs.SetInt("GameRequest", 1);
        }
    }
    public void PlayerTurnClick()
    {
        SoundManager.instance.buttonSound.Play();
        if (playerTurnOnOff.texture == on_offTexture[0])
        {
            playerTurnOnOff.texture = on_offTexture[1];
            PlayerPrefs.SetInt("PlayerTurn", 0);
        }
        else
        {
            playerTurnOnOff.texture = on_offTexture[0];
            PlayerPrefs.SetInt("PlayerTurn", 1);
        }
    }
    public void ChatClick()
    {
        if (chatOnOff.texture == on_offTexture[0])
        {
            chatOnOff.texture = on_offTexture[1];
            PlayerPrefs.SetInt("Chat", 0);
        }
        else
        {
            chatOnOff.texture = on_offTexture[0];
            PlayerPrefs.SetInt("Chat", 1);
        }
    }
    public void SoundClick()
    {
        // Both rows follow the game-request row's current visibility, and no PlayerPrefs value is
        // written.
        if (gameRequestObj.activeSelf)
        {
            gameRequestObj.SetActive(false);
            playerTurnObj.SetActive(false);
        }
        else
        {
            gameRequestObj.SetActive(true);
            playerTurnObj.SetActive(true);
        }
    }
    public void LogOutClick()
    {
        SoundManager.instance.buttonSound.Play();
        foreach (RawImage img in GameManager.instance.table_Selection_Panel.iconBg)
        {
            img.enabled = false;
        }
        this.Close();
        // This check must come before IsGoogleLogin is reset below, or the Google sign-out would
        // be skipped.
        if (PlayerPrefs.GetInt("IsGoogleLogin").Equals(1))
        {
            GoogleLogin.Instance.OnSignOut();
        }
        UserProfile.Instance.userPaytmRegisterNumber = string.Empty;
        PlayerPrefs.SetInt("LeaveRoom", 0);
        // Reset Leave Room PlayerPref
        PlayerPrefs.SetInt("IsGuestLogin", 0);
        PlayerPrefs.SetInt("IsGoogleLogin", 0);

        // The disconnect comes after the login flags are already reset to 0.
        PhotonNetwork.Disconnect();
    }
    public void GameTutorialClick()
    {
        SoundManager.instance.buttonSound.Play();
        // EnableScrollRect runs one second later, after the panel has been opened on the next
        // line.
        GameManager.instance.gameInfo_Panel.Invoke("EnableScrollRect", 1f);
        GameManager.instance.gameInfo_Panel.Open();
    }
}
