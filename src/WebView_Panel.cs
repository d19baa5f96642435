/*
 * Closing hides the web view, refreshes the balance through GetMoney and clears all footer
 * highlights in the lobby.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebView_Panel : MonoBehaviour 
{

	public void CloseClick()
	{
		MyExtension.Close (this);
		GameManager.instance.webView.Hide ();
		GameManager.instance.GetMoney ();
		foreach (RawImage iconBg in GameManager.instance.table_Selection_Panel.iconBg) 
		{
			iconBg.enabled = false;
		}
	}
}
