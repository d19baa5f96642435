/*
 * Button handlers for the invite panel. Closing plays the button sound and hides the panel, and
 * each share button hands the same invite text, store link and texture to SPShareUtility.
 */
using UnityEngine;

public class Invite_Friends_Panel : MonoBehaviour
{
    public Texture2D texture;
    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
    }

    public void FBShareClick()
    {
        SPShareUtility.ShareMedia("Khaal", "Come and Play with Me !\nhttps://play.google.com/store/apps/details?id=com.example.cardgame", texture); 
    }

    public void WhatsappShareClick()
    {
        SPShareUtility.WhatsappShare("Come and Play with Me !\nhttps://play.google.com/store/apps/details?id=com.example.cardgame", texture);   
    }

    /// <summary>
    /// This makes the same call as FBShareClick, so the two buttons behave identically.
    /// </summary>
    public void DirectShareClick()
    {
        SPShareUtility.ShareMedia("Khaal", "Come and Play with Me !\nhttps://play.google.com/store/apps/details?id=com.example.cardgame", texture);
    }
}
