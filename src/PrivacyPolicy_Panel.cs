/*
 * Closes this panel with the button sound and hides every icon background highlight on the table
 * selection panel.
 */
using UnityEngine;

public class PrivacyPolicy_Panel : MonoBehaviour {

	public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
        foreach (UnityEngine.UI.RawImage img in GameManager.instance.table_Selection_Panel.iconBg)
        {
            img.enabled = false;
        }
    }
}
