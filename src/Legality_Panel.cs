/*
 * Closes this panel with the button sound and hides every icon background highlight on the table
 * selection panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class Legality_Panel : MonoBehaviour {

    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
        foreach (RawImage img in GameManager.instance.table_Selection_Panel.iconBg)
        {
            img.enabled = false;
        }
    }
}
