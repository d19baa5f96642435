/*
 * Closing the prompt clears every footer highlight, including the one ShopClick lit. Verify Now
 * also plays PaytmOpen on the lobby's number panel, where RegisterGoogle takes over; currentPanel
 * is not changed here.
 */
using UnityEngine;
using UnityEngine.UI;

public class Verify_Number_Panel : MonoBehaviour 
{
	public void CloseClick()
	{
		SoundManager.instance.buttonSound.Play ();
		for (int i = 0; i < GameManager.instance.table_Selection_Panel.iconBg.Length; i++) 
		{
			GameManager.instance.table_Selection_Panel.iconBg [i].enabled = false;
		}
		MyExtension.Close (this);
	}

	public void VerifyNowClick()
	{
		SoundManager.instance.buttonSound.Play ();
		for (int i = 0; i < GameManager.instance.table_Selection_Panel.iconBg.Length; i++) 
		{
			GameManager.instance.table_Selection_Panel.iconBg [i].enabled = false;
		}
		MyExtension.Close (this);
		GameManager.instance.table_Selection_Panel.paytmAnimation.Play ("PaytmOpen");
	}
}
