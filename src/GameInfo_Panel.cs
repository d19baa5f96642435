/*
 * The ScrollRect is switched on one second after opening, when GameInfoClick invokes
 * EnableScrollRect, and switched off again on close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class GameInfo_Panel : MonoBehaviour
{
	public ScrollRect scrollRect;
	
	public void EnableScrollRect()
	{
		scrollRect.enabled = true;
	}

	public void CloseClick()
	{
		SoundManager.instance.buttonSound.Play ();
		scrollRect.enabled = false;
		MyExtension.Close (this);
	}
}
