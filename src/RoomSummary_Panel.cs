/*
 * Holds the win/loss label and closes the summary panel with the button sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomSummary_Panel : Singleton<RoomSummary_Panel>
{
    public Text win_Losstext;
    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
    }
}
