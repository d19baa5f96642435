/*
 * Drives the lobby screen. Footer buttons highlight one iconBg entry and open a GameManager panel,
 * while the table and private-table buttons first check connectivity and a registered number.
 * Phone registration runs as coroutines that post WWWForm requests: LoginWithGoogle decides
 * between number entry, OTP entry or nothing, RegisterWithGoogle sends the number, and
 * VerifyWithOTP confirms the code. enternedNumber and currentPanel carry state between these
 * calls. Every server reply has a response field that is itself a JSON string and is parsed a
 * second time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Linq;

public class Table_Selection_Panel : Singleton<Table_Selection_Panel> 
{
	//Types
	public enum panel
	{
		Login,
		Registration
	}

	[Header("Footer BG Images")]
	public RawImage[] iconBg;

	[Header("UserDetails")]
	public Text profileNameText;
	public Text userCashText;
	public RawImage profileImage;

	[Header("VerifyNumber")]
	public Text errorPaytmMobileNoText;
	public InputField paytmInputNumber;
	public GameObject sendOTPObj;
	public GameObject verifyOTPObj;
	public GameObject resendOTPObj;
	public Animation paytmAnimation;

	public panel currentPanel = panel.Login;
	/// <summary>
	/// The number the OTP belongs to. RegisterGoogle sets it after validation or LoginWithGoogle
	/// sets it from the server, and VerifyWithOTP sends it again.
	/// </summary>
	private string enternedNumber;


	void Start () 
	{
		// All footer highlights start hidden; each footer handler below clears them and lights one
		// by fixed index, so iconBg needs at least five entries.
		for (int i = 0; i < iconBg.Length; i++) 
		{
			iconBg [i].enabled = false;
		}
	}

	#region Footer
	public void ShopClick()
	{
		SoundManager.instance.buttonSound.Play ();
		for (int i = 0; i < iconBg.Length; i++) 
		{
			iconBg [i].enabled = false;
		}
		iconBg [0].enabled = true;
		// Without a registered number the verify prompt opens instead of the add/withdraw panel;
		// that panel gets its money text refreshed before it is shown.
		if (UserProfile.Instance.userPaytmRegisterNumber.Equals (string.Empty)) 
		{
			MyExtension.Open (GameManager.instance.verify_Number_Panel);
		} 
		else 
		{
			GameManager.instance.ShowMoney (GameManager.instance.add_Withdraw_Panel.totalMoneyText);
			MyExtension.Open (GameManager.instance.add_Withdraw_Panel);
		}
	}

	public void SettingClick()
	{
		SoundManager.instance.buttonSound.Play ();
		for (int i = 0; i < iconBg.Length; i++) 
		{
			iconBg [i].enabled = false;
		}
		iconBg [1].enabled = true;
		MyExtension.Open (GameManager.instance.setting_Login_Panel);
	}

	public void PolicyClick()
	{
		SoundManager.instance.buttonSound.Play ();
		for (int i = 0; i < iconBg.Length; i++) 
		{
			iconBg [i].enabled = false;
		}
		iconBg [2].enabled = true;
		MyExtension.Open (GameManager.instance.privacyPolicy_Panel);
	}

	public void LegalityClick()
	{
		SoundManager.instance.buttonSound.Play ();
		for (int i = 0; i < iconBg.Length; i++) 
		{
			iconBg [i].enabled = false;
		}
		iconBg [3].enabled = true;
		MyExtension.Open (GameManager.instance.legality_Panel);
	}

	public void ConditionsClick()
	{
		SoundManager.instance.buttonSound.Play ();
		for (int i = 0; i < iconBg.Length; i++) 
		{
			iconBg [i].enabled = false;
		}
		iconBg [4].enabled = true;
		MyExtension.Open (GameManager.instance.terms_Conditions_Panel);
	}

	public void RateUsClick()
	{
		SoundManager.instance.buttonSound.Play ();
		for (int i = 0; i < iconBg.Length; i++) 
		{
			iconBg [i].enabled = false;
		}
		// Clears the highlights without lighting one, because this opens an external page rather
		// than a panel.
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.cardgame");
	}

	public void InviteFriendsClick()
	{
		SoundManager.instance.buttonSound.Play ();
		MyExtension.Open (GameManager.instance.invite_Friends_Panel);
	}

	public void GameInfoClick()
	{
		SoundManager.instance.buttonSound.Play ();
		// EnableScrollRect runs one second after the panel opens; GameInfo_Panel.CloseClick
		// switches the ScrollRect off again.
		GameManager.instance.gameInfo_Panel.Invoke ("EnableScrollRect", 1f);
		MyExtension.Open (GameManager.instance.gameInfo_Panel);
	}
	#endregion

	#region Private Table
	public void PrivateTableClick()
	{
		SoundManager.instance.buttonSound.Play ();
		if (Application.internetReachability.Equals (NetworkReachability.NotReachable)) 
		{
			GameManager.instance.messagePanel.OpenAlert ("NO INTERNET", "INTERNET IS NOT AVAILABLE !");
		} 
		else 
		{
			// The money text and OnValueChanged are updated before Open, so the panel shows
			// current values when it appears.
			GameManager.instance.ShowMoney (GameManager.instance.privateTable_Panel.totalMoneyText);
			GameManager.instance.privateTable_Panel.OnValueChanged ();
			MyExtension.Open (GameManager.instance.privateTable_Panel);
		}
	}
	#endregion

	#region UserProfile
	public void ResendOTPClick()
	{
		SoundManager.instance.buttonSound.Play ();
		// LoginWithGoogle sets currentPanel: Login when the server reports an unverified number,
		// Registration when login fails.
		if (currentPanel == panel.Login) 
		{
			StartCoroutine ("LoginWithGoogle");
		} 
		else 
		{
			StartCoroutine ("RegisterWithGoogle");
		}
	}

	public void RegisterGoogle()
	{
		SoundManager.instance.buttonSound.Play ();
		// Checks run in order: empty, non-digit, not exactly ten characters. For example, 12345
		// passes the digit check and fails the length check. Only input that passes all three is
		// copied to enternedNumber and sent.
		bool isNumeric = paytmInputNumber.text.All (char.IsDigit);
		if (paytmInputNumber.text.Equals (string.Empty)) 
		{
			errorPaytmMobileNoText.text = "PLEASE ENTER YOUR NUMBER !";
		}
		else if (!isNumeric) 
		{
			errorPaytmMobileNoText.text = "PLEASE ENTER YOUR NUMBER IN DIGITS !";
		}
		else if (!paytmInputNumber.text.Length.Equals (10)) 
		{
			errorPaytmMobileNoText.text = "PLEASE ENTER YOUR 10 DIGIT PROPER NUMBER !";
		} 
		else 
		{
			errorPaytmMobileNoText.text = string.Empty;
			enternedNumber = paytmInputNumber.text;
			StartCoroutine ("RegisterWithGoogle");
		}
	}

	public void VerifyOTP()
	{
		// Reads the same input field, which holds the OTP after a successful register or login has
		// cleared it and changed its placeholder.
		StartCoroutine ("VerifyWithOTP");
	}

	IEnumerator RegisterWithGoogle()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("c_key", "YOUR_CONSUMER_KEY");
		form.AddField ("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField ("user_name", PhotonNetwork.player.NickName);
		form.AddField ("phone_number", enternedNumber);
		form.AddField ("fb_id", PhotonNetwork.player.UserId);
		// loadingObj stays visible until the request completes, whether it succeeds or fails.
		GameManager.instance.loadingObj.SetActive (true);
		using UnityWebRequest www = UnityWebRequest.Post ("https://game-server.example/wservice/v0.1/register.php", form);
		yield return www.SendWebRequest ();
		GameManager.instance.loadingObj.SetActive (false);
		if (www.isNetworkError || www.isHttpError) 
		{
			print (www.error);
			errorPaytmMobileNoText.text = www.error;
		} 
		else 
		{
			JSON_Object jsonObject = new JSON_Object (www.downloadHandler.text);
			JSON_Object registerResponse = new JSON_Object (jsonObject.getString ("response"));
			string resType = registerResponse.getString ("type");
			string errorMsg = registerResponse.getString ("responseMsg");
			// type is compared with the text True; any other value shows responseMsg instead.
			if (resType.Equals ("True")) 
			{
				// Swaps the send button for the verify and resend buttons, starts the 60-second
				// resend lock and clears the input so the OTP can be typed into it.
				sendOTPObj.SetActive (false);
				verifyOTPObj.SetActive (true);
				resendOTPObj.SetActive (true);
				StartCoroutine ("ResendOTPInteractable");
				paytmInputNumber.text = string.Empty;
				paytmInputNumber.placeholder.GetComponent<Text> ().text = "ENTER OTP";
			} 
			else 
			{
				//Failed
				errorPaytmMobileNoText.text = errorMsg;
			}
		}
	}

	/// <summary>
	/// Locks the resend button for 60 seconds and updates its label once a second, from 00:59 down
	/// to 00:00. At zero it re-enables the button, hides the label and stops itself by name, which
	/// ends the endless loop. It therefore has to be started by name, as every caller here does.
	/// </summary>
	IEnumerator ResendOTPInteractable()
	{
		int timerSeconds = 60;
		resendOTPObj.GetComponent<Button> ().interactable = false;
		while (true) 
		{
			yield return new WaitForSeconds (1f);
			timerSeconds--;
			resendOTPObj.GetComponentInChildren<Text> ().enabled = true;
			resendOTPObj.GetComponentInChildren<Text> ().text = "00:" + timerSeconds.ToString ("00");
			if (timerSeconds == 0) 
			{
				resendOTPObj.GetComponent<Button> ().interactable = true;
				resendOTPObj.GetComponentInChildren<Text> ().enabled = false;
				StopCoroutine ("ResendOTPInteractable");
			}
		}
	}

	IEnumerator VerifyWithOTP()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("c_key", "YOUR_CONSUMER_KEY");
		form.AddField ("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField ("phone_number", enternedNumber);
		form.AddField ("phone_otp", paytmInputNumber.text);
		GameManager.instance.loadingObj.SetActive (true);
		using UnityWebRequest www = UnityWebRequest.Post ("https://game-server.example/wservice/v0.1/verify_otp.php", form);
		yield return www.SendWebRequest ();
		GameManager.instance.loadingObj.SetActive (false);
		if (www.isNetworkError || www.isHttpError) 
		{
			print (www.error);
		} 
		else 
		{
			JSON_Object jsonObject = new JSON_Object (www.downloadHandler.text);
			JSON_Object verifyResponse = new JSON_Object (jsonObject.getString ("response"));
			string resType = verifyResponse.getString ("type");
			string errorMsg = verifyResponse.getString ("responseMsg");
			if (resType.Equals ("True")) 
			{
				// On success the server's user_id becomes loginUserID, the number panel closes and
				// the number is stored as registered; GetMoney then refreshes the balance.
				JSON_Object responseData = new JSON_Object (verifyResponse.getString ("responseData"));
				UserProfile.Instance.loginUserID = responseData.getString ("user_id");
				paytmAnimation.Play ("PaytmClose");
				UserProfile.Instance.userPaytmRegisterNumber = enternedNumber;
				GameManager.instance.GetMoney ();
			} 
			else 
			{
				//Failed
				errorPaytmMobileNoText.text = errorMsg;
			}
		}
	}

	/// <summary>
	/// Runs without loadingObj. An unverified number leads to OTP entry, a verified one is stored
	/// directly, and a failed lookup switches the panel to number registration.
	/// </summary>
	IEnumerator LoginWithGoogle()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("c_key", "YOUR_CONSUMER_KEY");
		form.AddField ("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField ("fb_id", PhotonNetwork.player.UserId);
		using UnityWebRequest www = UnityWebRequest.Post ("https://game-server.example/wservice/v0.1/login_with_fb.php", form);
		yield return www.SendWebRequest ();
		if (www.isNetworkError || www.isHttpError) 
		{
			print (www.error);
		} 
		else 
		{
			JSON_Object jsonObject = new JSON_Object (www.downloadHandler.text);
			JSON_Object loginResponse = new JSON_Object (jsonObject.getString ("response"));
			string resType = loginResponse.getString ("type");
			if (resType.Equals ("True"))
			{
				JSON_Object responseData = new JSON_Object (loginResponse.getString ("responseData"));
				// user_phone_verified is parsed with int.Parse; 0 means the number still needs an
				// OTP, and any other value counts as verified.
				int verifyNumber = int.Parse (responseData.getString ("user_phone_verified"));
				if (verifyNumber.Equals (0)) 
				{
					// A localScale y below 0.5 is treated as the panel being closed. In that case
					// this branch takes the number from the server and opens the panel. The else
					// branch only swaps the buttons inside the panel that is already visible.
					if (paytmAnimation.transform.localScale.y < 0.5f)
					{
						enternedNumber = responseData.getString ("user_phone_number");
						sendOTPObj.SetActive (false);
						verifyOTPObj.SetActive (true);
						resendOTPObj.SetActive (true);
						StartCoroutine ("ResendOTPInteractable");
						paytmInputNumber.text = string.Empty;
						paytmInputNumber.placeholder.GetComponent<Text> ().text = "ENTER OTP";
						paytmAnimation.Play ("PaytmOpen");
						currentPanel = panel.Login;
					}
					else
					{
						sendOTPObj.SetActive (false);
						verifyOTPObj.SetActive (true);
						resendOTPObj.SetActive (true);
						StartCoroutine ("ResendOTPInteractable");
						paytmInputNumber.text = string.Empty;
						paytmInputNumber.placeholder.GetComponent<Text> ().text = "ENTER OTP";
						currentPanel = panel.Login;
					}
				} 
				else 
				{
					// A verified number needs no OTP, so it and user_id are stored and the balance
					// is fetched at once.
					string number = responseData.getString ("user_phone_number");
					UserProfile.Instance.loginUserID = responseData.getString ("user_id");
					UserProfile.Instance.userPaytmRegisterNumber = number;
					GameManager.instance.GetMoney ();
				}
			} 
			else 
			{
				//Failed
				sendOTPObj.SetActive (true);
				verifyOTPObj.SetActive (false);
				resendOTPObj.SetActive (false);
				StopCoroutine ("ResendOTPInteractable");
				paytmInputNumber.placeholder.GetComponent<Text> ().text = "ENTER NUMBER";
				paytmAnimation.Play ("PaytmOpen");
				currentPanel = panel.Registration;
			}
		}
	}

	public void ClosePaytmClick()
	{
		SoundManager.instance.buttonSound.Play ();
		paytmAnimation.Play ("PaytmClose");
	}
	#endregion

	#region Profile Pic
	/// <summary>
	/// ShowDetails fills the panel before it opens.
	/// </summary>
	public void ProfilePicClick()
	{
		SoundManager.instance.buttonSound.Play ();
		GameManager.instance.userInfo_Panel.ShowDetails ();
		MyExtension.Open (GameManager.instance.userInfo_Panel);
	}
	#endregion

	#region Tables

	public void PlayTableClick()
	{
		SoundManager.instance.buttonSound.Play ();
		// Connectivity is checked first, then a registered number; only after both pass are tables
		// requested.
		if (Application.internetReachability.Equals (NetworkReachability.NotReachable)) 
		{
			GameManager.instance.messagePanel.OpenAlert ("NO INTERNET", "INTERNET IS NOT AVAILABLE !");
		} 
		else if (UserProfile.Instance.userPaytmRegisterNumber == string.Empty) 
		{
			GameManager.instance.messagePanel.OpenAlert ("Verify", "Please Verify your Registered Paytm Number !");
		} 
		else 
		{
			// The request starts before the loading panel opens; GetTables closes that panel on
			// every outcome, error or not.
			StartCoroutine ("GetTables");
			GameManager.instance.smallLoading_Panel.loadingString = "Retrieving Tables , Please wait";
			MyExtension.Open (GameManager.instance.smallLoading_Panel);
		}
	}

	IEnumerator GetTables()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("c_key", "YOUR_CONSUMER_KEY");
		form.AddField ("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField ("user_id", UserProfile.Instance.loginUserID);
		using UnityWebRequest www = UnityWebRequest.Post ("https://game-server.example/wservice/v0.1/dashboard.php", form);
		yield return www.SendWebRequest ();
		if (www.isNetworkError || www.isHttpError) 
		{
			print (www.error);
			MyExtension.Close (GameManager.instance.smallLoading_Panel);
		}
		else 
		{
			JSON_Object jsonObject = new JSON_Object (www.downloadHandler.text);
			JSON_Object responseObject = new JSON_Object (jsonObject.getString ("response"));
			string resType = responseObject.getString ("type");
			string errorMsg = responseObject.getString ("responseMsg");
			if (resType.Equals ("True"))
			{
				JSON_Object responseData = new JSON_Object (responseObject.getString ("responseData"));
				string balance = responseData.getString ("user_balance");
				string commission = responseData.getString ("app_commission");
				string tables = responseData.getString ("table_data");
				JSONArray tablesArray = new JSONArray (tables);
				// tableAmount is reallocated to the table count before it is filled, which
				// replaces any earlier list. Example: boot amounts 10, 50 and 100 give tableAmount
				// {10, 50, 100} and CreateTables(3).
				JSON_Object[] tablesObject = new JSON_Object[tablesArray.length ()];
				GameManager.instance.select_Table_Panel.snap_Table.tableAmount = new int[tablesObject.Length];
				for (int i = 0; i < tablesObject.Length; i++) 
				{
					tablesObject [i] = new JSON_Object (tablesArray.getString (i));
				}
				for (int i = 0; i < tablesObject.Length; i++) 
				{
					// int.Parse throws on a non-integer table_boot_amount or user_balance, which
					// ends the coroutine before the loading panel is closed.
					GameManager.instance.select_Table_Panel.snap_Table.tableAmount [i] = int.Parse (tablesObject [i].getString ("table_boot_amount"));
				}
				// appCommission is stored as the received text, while the balance is parsed to an
				// int and shown in userCashText.
				UserProfile.Instance.appCommission = commission;
				UserProfile.Instance.totalMoney = int.Parse (balance);
				GameManager.instance.ShowMoney (userCashText);
				GameManager.instance.select_Table_Panel.CreateTables (tablesObject.Length);
				MyExtension.Close (GameManager.instance.smallLoading_Panel);
			} 
			else 
			{
				GameManager.instance.messagePanel.OpenAlert ("Table", errorMsg);
				MyExtension.Close (GameManager.instance.smallLoading_Panel);
			}
		}
	}

	#endregion
}
