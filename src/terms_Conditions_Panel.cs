/*
 * Closing plays the button sound, closes the panel and clears every footer highlight, including
 * the one ConditionsClick lit.
 */
using UnityEngine;
using UnityEngine.UI;

public class Terms_Conditions_Panel : MonoBehaviour 
{

	public void CloseClick()
	{
		SoundManager.instance.buttonSound.Play ();
		MyExtension.Close (this);
		for (int i = 0; i < GameManager.instance.table_Selection_Panel.iconBg.Length; i++) 
		{
			GameManager.instance.table_Selection_Panel.iconBg [i].enabled = false;
		}
	}
}
