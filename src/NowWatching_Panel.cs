/*
 * Plays the shared button sound and closes this panel when its close button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class NowWatching_Panel : MonoBehaviour 
{
	public void CloseClick()
	{
		SoundManager.instance.buttonSound.Play ();
		MyExtension.Close (this);
	}
}
