/*
 * Drives phone-number sign-in and registration with a one-time code. It finishes by storing the
 * session in PlayerPrefs and UserProfile, then starting the loading panel and the table
 * connection. Registration runs SubmitClick, RegisterWithNumber, Register_VerifyOTPClick and
 * RegisterVerifyWithOTP; login runs SendOTPClick, LoginWithNumber, Login_VerifyOTPClick and
 * VerifyWithOTP. Both verify coroutines copy the returned user id and name into UserProfile before
 * calling Guest_Register or Guest_Login, which need loginUserID already set. The paytmInputNumber
 * field takes the phone number first and the code afterwards. The profile picture comes from the
 * preset scroller, the camera or the gallery, recorded in the GuestProfilePick preference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Guest_Login_Panel : Singleton<Guest_Login_Panel>
{
	public enum panel
	{
		Login,
		Registration
	}

	public Text errorUserNameText;

	public Text errorMobileNoText;

	public Text errorText;

	public RawImage guestProfilePic;

	public InputField guestInputName;

	public InputField guestInputNumber;

	public Text errorPaytmMobileNoText;

	public InputField paytmInputNumber;

	public GameObject resendOTP;

	public GameObject sendOTPObj;

	public GameObject login_VerifyOTPObj;

	public GameObject register_VerifyOTPObj;

	public GameObject paytmRegisteredTitle;

	public RawImage loginImage;

	/// <summary>
	/// Index 0 is the selected-tab look and index 1 the unselected one, for both texture arrays.
	/// LoginClick and RegisterClick compare against index 0 to tell whether their tab is already
	/// showing.
	/// </summary>
	public Texture[] loginTexture;

	public RawImage registerImage;

	public Texture[] registerTexture;

	public Animation paytmAnimation;

	public Animation registerAnimation;

	public ScrollRect scrollRect;

	/// <summary>
	/// Set by LoginClick and RegisterClick. ResendOTPClick reads it to decide whether to repeat the
	/// registration request or the login request.
	/// </summary>
	public Guest_Login_Panel.panel currentPanel;

	/// <summary>
	/// Every scroll of the preset picture list calls OnScrollingPic. BackClick, Guest_Login and
	/// Guest_Register remove all listeners again; otherwise each call here would add one more
	/// handler.
	/// </summary>
	public void AddListener()
	{
		scrollRect.onValueChanged.AddListener(delegate(Vector2 a)
		{
			OnScrollingPic();
		});
	}

	public void BackClick()
	{
		scrollRect.onValueChanged.RemoveAllListeners();

		GameManager.instance.guest_Login_Panel.Close();
		GameManager.instance.login_Panel.Open();

		// The scale of the paytmAnimation object acts as the open flag. Above 0.5, its section is
		// showing and gets the close animation; otherwise the register section is closed.
		if (paytmAnimation.transform.localScale.y > 0.5f)
		{
			this.paytmAnimation.Play("PaytmClose");
		}
		else
		{
			this.registerAnimation.Play("RegisterClose");
		}
		SoundManager.instance.buttonSound.Play();
	}

	public void UpdateGuestUserName()
	{
		UserProfile.Instance.profileName = this.guestInputName.text;
	}

	public void Guest_Login()
	{
		scrollRect.onValueChanged.RemoveAllListeners();

		// Marks the session as a guest login and clears IsGoogleLogin and LeaveRoom before the
		// profile is built.
		PlayerPrefs.SetInt("IsGuestLogin", 1);
		PlayerPrefs.SetInt("IsGoogleLogin", 0);

		PlayerPrefs.SetInt("LeaveRoom", 0);

		// GuestProfilePick is 1 after a camera shot and 2 after a gallery pick; both also saved a
		// file path. A value of 0, or a missing key, means a preset texture chosen by GuestPic,
		// which also reads 0 when absent.
		if (PlayerPrefs.GetInt("GuestProfilePick") != 0)
		{
			var path = PlayerPrefs.GetString("GuestProfilePath");
			// If the saved file no longer exists or can't be loaded, PickImage returns null and
			// profileImage is left null.
			UserProfile.Instance.profileImage = PickImage(path, 512);
		}
		else
		{
			UserProfile.Instance.profileImage = GameManager.instance.snapScrolling.guestTexture[PlayerPrefs.GetInt("GuestPic")];
		}

		GameManager.instance.table_Selection_Panel.profileNameText.text = UserProfile.Instance.profileName;
		GameManager.instance.table_Selection_Panel.profileImage.texture = UserProfile.Instance.profileImage;

		GameManager.instance.guest_Login_Panel.Close();
		// loginUserID must already be set, as the verify coroutines do before calling here;
		// otherwise whatever value it holds is saved as GuestUserID.
		PlayerPrefs.SetString("GuestUserID", UserProfile.Instance.loginUserID);

		this.paytmAnimation.Play("PaytmClose");

		// LoadTextures is started by name on the loading panel, and a coroutine can't start on an
		// inactive GameObject. That is why the else branch activates the object first.
		if (GameManager.instance.loading_Panel.gameObject.activeSelf)
		{
			GameManager.instance.loading_Panel.Open();
			GameManager.instance.loading_Panel.StartCoroutine("LoadTextures");
		}
		else
		{
			GameManager.instance.loading_Panel.gameObject.SetActive(true);
			GameManager.instance.loading_Panel.Open();
			GameManager.instance.loading_Panel.StartCoroutine("LoadTextures");
		}

		// Runs last, once the profile, preferences and loading panel are in place.
		GameManager.instance.connectTable.ApplyUserIdAndConnect();
	}

	/// <summary>
	/// Loads a previously saved picture synchronously, passing maxSize to the loader. It returns
	/// null for a null path, a missing file or an image that fails to load.
	/// </summary>
	Texture PickImage(string path, int maxSize)
	{
		if (path == null)
		{
			Debug.Log("Couldn't load texture from ");
			return null;
		}
		if(!File.Exists(path)) //file couldn't be found
		{
            return null;
		}
        Texture2D texture = NativeGallery.LoadImageAtPath(path, maxSize);
		if (texture == null)
		{
			Debug.Log("Couldn't load texture from " + path);
			return null;
		}
		return texture;
	}

	public void Guest_Register()
	{
		scrollRect.onValueChanged.RemoveAllListeners();

		PlayerPrefs.SetInt("IsGuestLogin", 1);
		PlayerPrefs.SetInt("IsGoogleLogin", 0);

		PlayerPrefs.SetInt("LeaveRoom", 0);

		// Saves the preset index the scroller shows now. Guest_Login uses it later when no camera
		// or gallery picture is recorded.
		PlayerPrefs.SetInt("GuestPic", GameManager.instance.snapScrolling.ButtonID);
		PlayerPrefs.SetString("GuestUserID", UserProfile.Instance.loginUserID);

		// Takes whatever guestProfilePic currently shows, whether preset, camera or gallery,
		// without reloading it from disk.
		UserProfile.Instance.profileImage = guestProfilePic.texture;

		GameManager.instance.table_Selection_Panel.profileNameText.text = UserProfile.Instance.profileName;
		GameManager.instance.table_Selection_Panel.profileImage.texture = UserProfile.Instance.profileImage;

		GameManager.instance.guest_Login_Panel.Close();
		this.paytmAnimation.Play("PaytmClose");

		if (GameManager.instance.loading_Panel.gameObject.activeSelf)
		{
			GameManager.instance.loading_Panel.Open();
			GameManager.instance.loading_Panel.StartCoroutine("LoadTextures");
		}
		else
		{
			GameManager.instance.loading_Panel.gameObject.SetActive(true);
			GameManager.instance.loading_Panel.Open();
			GameManager.instance.loading_Panel.StartCoroutine("LoadTextures");
		}

		GameManager.instance.connectTable.ApplyUserIdAndConnect();
	}

	/// <summary>
	/// Any scroll overrides an earlier camera or gallery choice: the preset texture is shown and
	/// GuestProfilePick goes back to 0.
	/// </summary>
	public void OnScrollingPic()
	{
		GameManager.instance.guest_Login_Panel.guestProfilePic.texture = GameManager.instance.snapScrolling.guestTexture[GameManager.instance.snapScrolling.ButtonID];
		PlayerPrefs.SetInt("GuestProfilePick", 0);
	}

	public void CameraClick()
	{
		TakePicture(512);
	}

	private void TakePicture(int maxSize)
	{
		// The callback does nothing for a null path or an image that fails to load. The returned
		// permission result is only logged.
		NativeCamera.Permission permission = NativeCamera.TakePicture((path) => {
			Debug.Log("Image path: " + path);
			if (path != null)
			{
				// Create a Texture2D from the captured image
				Texture2D texture = NativeCamera.LoadImageAtPath(path, maxSize);
				if (texture == null)
				{
					Debug.Log("Couldn't load texture from " + path);
					return;
				}

                guestProfilePic.texture = texture;

                // Value 1 together with the saved path lets Guest_Login reload this picture on a
                // later start.
                PlayerPrefs.SetInt("GuestProfilePick", 1);
                PlayerPrefs.SetString("GuestProfilePath", path);
            }
        }, maxSize);

        Debug.Log("Permission result: " + permission);
    }

    public void GalleryClick()
	{
		PickImage(512);
	}
	/// <summary>
	/// Opens the gallery picker with the image/png type. A picture that loads is shown at once and
	/// recorded with GuestProfilePick 2 and its path.
	/// </summary>
	private void PickImage(int maxSize)
	{
		NativeGallery.Permission permission = NativeGallery.GetImageFromGallery((path) => {
			Debug.Log("Image path: " + path);
			if (path != null)
			{
				Texture2D texture = NativeGallery.LoadImageAtPath(path, maxSize);
				if (texture == null)
				{
					Debug.Log("Couldn't load texture from " + path);
					return;
				}

				guestProfilePic.texture = texture;

                PlayerPrefs.SetInt("GuestProfilePick", 2);
                PlayerPrefs.SetString("GuestProfilePath", path);

            }
        }, "Select a PNG image", "image/png", maxSize);

        Debug.Log("Permission result: " + permission);
    }

    public void LoginClick()
	{
		SoundManager.instance.buttonSound.Play();

		// Pressing the tab that is already selected returns early, so the open and close
		// animations aren't replayed.
		if (loginImage.texture == loginTexture[0])
			return;

		registerAnimation.Play("RegisterClose");
		paytmAnimation.Play("PaytmOpen");

		loginImage.texture = loginTexture[0];
		registerImage.texture = registerTexture[1];

		errorPaytmMobileNoText.text = string.Empty;

		currentPanel = panel.Login;
	}
	public void RegisterClick()
	{
		SoundManager.instance.buttonSound.Play();

		if (registerImage.texture == registerTexture[0])
			return;

		this.registerAnimation.Play("RegisterOpen");
		this.paytmAnimation.Play("PaytmClose");

		this.loginImage.texture = loginTexture[1];
		this.registerImage.texture = registerTexture[0];

		this.errorUserNameText.text = string.Empty;
		this.errorMobileNoText.text = string.Empty;
		this.errorText.text = string.Empty;

		currentPanel = panel.Registration;
	}

	public void ResendOTPClick()
	{
		SoundManager.instance.buttonSound.Play();
		// Repeats whichever request started the code flow. Both requests read the number, and for
		// registration the name, already stored in UserProfile.
		if (currentPanel == panel.Registration)
		{
			StartCoroutine("RegisterWithNumber");
		}
		else
		{
			StartCoroutine("LoginWithNumber");
		}
	}
	public void SubmitClick()
	{
		SoundManager.instance.buttonSound.Play();

		if (guestInputName.text.Equals(string.Empty))
		{
			errorUserNameText.text = "PLEASE ENTER YOUR USERNAME !";
			return;
		}

		// Checks run in order: name, empty number, digits only, then length. For example, "12345"
		// passes the digit test but fails the 10-character test.
		bool isNumber = this.guestInputNumber.text.All(char.IsDigit);

		if (guestInputNumber.text.Equals(string.Empty))
		{
			errorMobileNoText.text = "PLEASE ENTER YOUR NUMBER !";
			return;
		}
		else if (!isNumber)
		{
			errorMobileNoText.text = "PLEASE ENTER YOUR NUMBER IN DIGITS !";
			return;
		}
		else if (!guestInputNumber.text.Length.Equals(10))
		{
			errorMobileNoText.text = "PLEASE ENTER YOUR 10 DIGIT PROPER NUMBER !";
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameManager.instance.messagePanel.OpenAlert("NO INTERNET", "INTERNET IS NOT AVAILABLE !");
			return;
		}

		// Stored before the request because RegisterWithNumber reads these values from
		// UserProfile, not from the input fields.
		UserProfile.Instance.userPaytmRegisterNumber = guestInputNumber.text;
		UserProfile.Instance.profileName = guestInputName.text;

		StartCoroutine("RegisterWithNumber");
	}
		
	IEnumerator RegisterWithNumber()
	{
		
		WWWForm form = new WWWForm();
		form.AddField("c_key", "YOUR_CONSUMER_KEY");
		form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField("user_name", UserProfile.Instance.profileName);
		form.AddField("phone_number", UserProfile.Instance.userPaytmRegisterNumber);

		// Shown for the length of the request and hidden as soon as a reply or error arrives,
		// before the result is examined.
		GameManager.instance.loadingObj.SetActive(true);

		using (UnityWebRequest www = UnityWebRequest.Post("https://cardgame-api.example/wservice/v0.1/register.php", form))
		{
			yield return www.SendWebRequest();

			GameManager.instance.loadingObj.SetActive(false);

			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error);
			}
			else
			{
				JSON_Object jsonObject = new JSON_Object(www.downloadHandler.text);
				JSON_Object response = new JSON_Object(jsonObject.getString("response"));
				string type = response.getString("type");
				string register_msg = response.getString("responseMsg");

				// On success, the login-side input is reused for the code: it is emptied, given an
				// OTP placeholder, the register verify button is shown, and the register section
				// is swapped for the paytm one.
				if (type.Equals("True"))
				{
					UserProfile.Instance.userPaytmRegisterNumber = guestInputNumber.text;
					this.paytmInputNumber.text = string.Empty;
					this.paytmInputNumber.placeholder.GetComponent<Text>().text = "ENTER OTP";

					this.sendOTPObj.SetActive(false);
					this.register_VerifyOTPObj.SetActive(true);
					this.paytmRegisteredTitle.SetActive(false);
					this.resendOTP.SetActive(true);
					this.paytmAnimation.Play("PaytmOpen");
					this.registerAnimation.Play("RegisterClose");

					// Starts the 60-second lock on the resend button.
					StartCoroutine("ResendOTPInteractable");
				}
				else
				{
					errorText.text = register_msg;
				}
			}
		}
	}

	/// <summary>
	/// Counts down from 60 once per second, showing "00:59" through "00:00"; ToString("00") pads
	/// single digits, so 5 becomes "05". At zero the button becomes clickable, the label is hidden
	/// and the coroutine stops itself by name.
	/// </summary>
	IEnumerator ResendOTPInteractable()
	{
		int timerSeconds = 60;
		resendOTP.GetComponent<Button>().interactable = false;
		while (true)
		{
			yield return new WaitForSeconds(1);
			timerSeconds -= 1;
			resendOTP.GetComponentInChildren<Text>().enabled = true;

			this.resendOTP.GetComponentInChildren<Text>().text = "00:" + timerSeconds.ToString("00");

			if (timerSeconds == 0)
			{
				resendOTP.GetComponent<Button>().interactable = true;
				resendOTP.GetComponentInChildren<Text>().enabled = false;
				StopCoroutine("ResendOTPInteractable");
			}
		}
	}
	public void SendOTPClick()
	{
		SoundManager.instance.buttonSound.Play();

		// Same checks as SubmitClick, applied to the number in paytmInputNumber; the message is
		// cleared only after all of them pass.
		bool isNumber = this.paytmInputNumber.text.All(char.IsDigit);

		if (this.paytmInputNumber.text.Equals(string.Empty))
		{
			errorPaytmMobileNoText.text = "PLEASE ENTER YOUR NUMBER !";
			return;
		}
		else if (!isNumber)
		{
			this.errorPaytmMobileNoText.text = "PLEASE ENTER YOUR NUMBER IN DIGITS !";
			return;
		}
		else if (!paytmInputNumber.text.Length.Equals(10))
		{
			errorPaytmMobileNoText.text = "PLEASE ENTER YOUR 10 DIGIT PROPER NUMBER !";
			return;
		}

		errorPaytmMobileNoText.text = string.Empty;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameManager.instance.messagePanel.OpenAlert("NO INTERNET", "INTERNET IS NOT AVAILABLE !");
			return;
		}
		
		// VerifyWithOTP later sends this stored number along with the code, so it must be set
		// before the field is emptied for code entry.
		UserProfile.Instance.userPaytmRegisterNumber = paytmInputNumber.text;

		StartCoroutine("LoginWithNumber");
	}

	IEnumerator LoginWithNumber()
	{
		WWWForm form = new WWWForm();
		form.AddField("c_key", "YOUR_CONSUMER_KEY");
		form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField("phone_number", UserProfile.Instance.userPaytmRegisterNumber);
		GameManager.instance.loadingObj.SetActive(true);

		using (UnityWebRequest www = UnityWebRequest.Post("https://cardgame-api.example/wservice/v0.1/login.php", form))
		{
			yield return www.SendWebRequest();

			GameManager.instance.loadingObj.SetActive(false);

			// On this path the error is also shown to the player in errorPaytmMobileNoText, not
			// only logged.
			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error);
				errorPaytmMobileNoText.text = www.error;
			}
			else
			{
				Debug.Log("Form upload complete!");

				JSON_Object jsonObject = new JSON_Object(www.downloadHandler.text);
				JSON_Object response = new JSON_Object(jsonObject.getString("response"));
				string type = response.getString("type");
				string register_msg = response.getString("responseMsg");

				if (type.Equals("True"))
				{
					this.paytmInputNumber.text = string.Empty;
					this.paytmInputNumber.placeholder.GetComponent<Text>().text = "ENTER OTP";

					this.resendOTP.SetActive(true);
					this.sendOTPObj.SetActive(false);
					this.login_VerifyOTPObj.SetActive(true);
					this.paytmRegisteredTitle.SetActive(false);
					StartCoroutine("ResendOTPInteractable");
				}
				else
				{
					errorPaytmMobileNoText.text = register_msg;
				}
			}
		}
	}

	public void Login_VerifyOTPClick()
	{
		SoundManager.instance.buttonSound.Play();

		// Only emptiness is checked. The field now holds the code typed after LoginWithNumber
		// emptied it.
		if (paytmInputNumber.text.Equals(string.Empty))
		{
			errorPaytmMobileNoText.text = "PLEASE ENTER YOUR OTP !";
			return;
		}

		errorPaytmMobileNoText.text = string.Empty;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameManager.instance.messagePanel.OpenAlert("NO INTERNET", "INTERNET IS NOT AVAILABLE !");
			return;
		}

		StartCoroutine("VerifyWithOTP");
	}

	IEnumerator VerifyWithOTP()
	{
		WWWForm form = new WWWForm();
		form.AddField("c_key", "YOUR_CONSUMER_KEY");
		form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
		// The number comes from UserProfile because paytmInputNumber now holds the code.
		form.AddField("phone_number", UserProfile.Instance.userPaytmRegisterNumber);
		form.AddField("phone_otp", paytmInputNumber.text);
		GameManager.instance.loadingObj.SetActive(true);

		using (UnityWebRequest www = UnityWebRequest.Post("https://cardgame-api.example/wservice/v0.1/verify_otp.php", form))
		{
			yield return www.SendWebRequest();

			GameManager.instance.loadingObj.SetActive(false);

			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error);
			}
			else
			{
				JSON_Object jsonObject = new JSON_Object(www.downloadHandler.text);
				JSON_Object response = new JSON_Object(jsonObject.getString("response"));
				Debug.Log(response);
				var type = response.getString("type");

				// responseData is another JSON string nested inside response, so it is parsed once
				// more to read user_id and user_name.
				if (type.Equals("True"))
				{
					var responseData = new JSON_Object(response.getString("responseData"));
					var user_id = responseData.getString("user_id");
					var user_name = responseData.getString("user_name");
					errorPaytmMobileNoText.text = string.Empty;

					// Set before Guest_Login, which saves loginUserID as GuestUserID and connects
					// with it.
					UserProfile.Instance.userId = user_id;
					UserProfile.Instance.loginUserID = user_id;
					UserProfile.Instance.profileName = user_name;

					// GetMoney runs after this panel has closed and the loading panel has started.
					Guest_Login();
					GameManager.instance.GetMoney();
				}
				else
				{
					var register_msg = response.getString("responseMsg");
					errorPaytmMobileNoText.text = register_msg;
				}
			}
		}
	}

	public void Register_VerifyOTPClick()
	{
		SoundManager.instance.buttonSound.Play();

		if (paytmInputNumber.text.Equals(string.Empty))
		{
			errorPaytmMobileNoText.text = "PLEASE ENTER YOUR OTP !";
			return;
		}

		errorPaytmMobileNoText.text = string.Empty;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GameManager.instance.messagePanel.OpenAlert("NO INTERNET", "INTERNET IS NOT AVAILABLE !");
			return;
		}

		StartCoroutine("RegisterVerifyWithOTP");
	}

	/// <summary>
	/// Sends the same verification request as VerifyWithOTP. Success finishes through
	/// Guest_Register, which keeps the current picture and saves the preset index.
	/// </summary>
	IEnumerator RegisterVerifyWithOTP()
	{
		WWWForm form = new WWWForm();
		form.AddField("c_key", "YOUR_CONSUMER_KEY");
		form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField("phone_number", UserProfile.Instance.userPaytmRegisterNumber);
		form.AddField("phone_otp", paytmInputNumber.text);

		GameManager.instance.loadingObj.SetActive(true);

		using (UnityWebRequest www = UnityWebRequest.Post("https://cardgame-api.example/wservice/v0.1/verify_otp.php", form))
		{
			yield return www.SendWebRequest();

			GameManager.instance.loadingObj.SetActive(false);

			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error);
			}
			else
			{
				JSON_Object jsonObject = new JSON_Object(www.downloadHandler.text);
				JSON_Object response = new JSON_Object(jsonObject.getString("response"));
				var type = response.getString("type");

				if (type.Equals("True"))
				{
					var responseData = new JSON_Object(response.getString("responseData"));
					var user_id = responseData.getString("user_id");
					var user_name = responseData.getString("user_name");

					errorPaytmMobileNoText.text = string.Empty;
					UserProfile.Instance.userId = user_id;
					UserProfile.Instance.loginUserID = user_id;
					UserProfile.Instance.profileName = user_name;

					Guest_Register();
					GameManager.instance.GetMoney();
				}
				else
				{
					var register_msg = response.getString("responseMsg");
					errorPaytmMobileNoText.text = register_msg;
				}
			}
		}
	}

	/// <summary>
	/// Refreshes a returning user's name, phone number and money from the dashboard reply, using
	/// loginUserID as it currently stands.
	/// </summary>
	public void GuestLogin()
	{
		StartCoroutine("Guest_Login_UserID");
	}

	IEnumerator Guest_Login_UserID()
	{
		WWWForm form = new WWWForm();
		form.AddField("c_key", "YOUR_CONSUMER_KEY");
		form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField("user_id", UserProfile.Instance.loginUserID);

		using (UnityWebRequest www = UnityWebRequest.Post("https://cardgame-api.example/wservice/v0.1/dashboard.php", form))
		{
			yield return www.SendWebRequest();

			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error);
			}
			else
			{
				JSON_Object jsonObject = new JSON_Object(www.downloadHandler.text);
				JSON_Object mainRes = new JSON_Object(jsonObject.getString("response"));
				string type = mainRes.getString("type");
				string responseMsg = mainRes.getString("responseMsg");

				if (type.Equals("True"))
				{
					JSON_Object response = new JSON_Object(mainRes.getString("responseData"));
					var user_name = response.getString("user_name");
					var phone_number = response.getString("user_phone_number");

					UserProfile.Instance.profileName = user_name;
					// The name goes to the Photon player name as well as to the profile and the
					// table selection panel.
					PhotonNetwork.playerName = UserProfile.Instance.profileName;
					GameManager.instance.table_Selection_Panel.profileNameText.text = user_name;
					UserProfile.Instance.userPaytmRegisterNumber = phone_number;

					GameManager.instance.GetMoney();
				}
				else
				{
					// A failed reply is only logged; nothing on the panel changes.
					Debug.Log(responseMsg);
				}
			}
		}
	}
}
