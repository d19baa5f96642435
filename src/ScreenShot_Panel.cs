/*
 * Closes on its close button; ShareClick hands the texture field to SPShareUtility.ShareMedia with
 * a fixed title and message, so texture must be set before sharing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ScreenShot_Panel : MonoBehaviour 
{
	public AudioSource captureSound;
	public RawImage screenshot;
	public Animation captureAnimation;
	public Texture2D texture;

	public void CloseClick()
	{
		SoundManager.instance.buttonSound.Play ();
		MyExtension.Close (this);
	}

	public void ShareClick()
	{
		SPShareUtility.ShareMedia ("Khaal","Come and Play with Me !\nhttps://play.google.com/store/apps/details?id=com.example.cardgame", texture);
	}
}
