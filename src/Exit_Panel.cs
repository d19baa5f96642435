/*
 * Exit confirmation: closing plays the button sound and hides the panel, while exiting quits the
 * application.
 */
using UnityEngine;
using UnityEngine.UI;

public class Exit_Panel : Singleton<Exit_Panel>
{
    public RectTransform rectTransform; 

    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
    }

    public void ExitClick()
    {
        Application.Quit();
    }
}
