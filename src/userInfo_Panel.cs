/*
 * Fills a profile summary from UserProfile and the IsGoogleLogin pref; ShowDetails must run before
 * the panel opens, as ProfilePicClick does. Verify number acts only while no number is registered,
 * and then hands over to the lobby's number panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class UserInfo_Panel : MonoBehaviour 
{
	public RawImage profilePic;
	public Text userNameText;
	public Text numberText;
	public Text totalMoneyText;
	public RawImage fbImage;
	public Texture[] fbTexture;
	public RawImage guestImage;
	public Texture[] guestTexture;
	public RawImage numberRegistered;
	public Texture[] registeredTexture;

	public void ShowDetails()
	{
		userNameText.text = UserProfile.Instance.profileName;
		// The "#,#" format turns 0 into an empty string, so zero is printed plainly. Other amounts
		// get group separators, for example 12500 becomes 12,500 in a comma-grouping culture.
		if (UserProfile.Instance.totalMoney.Equals (0)) 
		{
			totalMoneyText.text = "₹ " + UserProfile.Instance.totalMoney.ToString ();
		} 
		else 
		{
			totalMoneyText.text = "₹ " + UserProfile.Instance.totalMoney.ToString ("#,#");
		}
		profilePic.texture = UserProfile.Instance.profileImage;
		// registeredTexture[0] marks no number and [1] a registered one; the fb and guest icons
		// swap depending on whether IsGoogleLogin is 1.
		if (UserProfile.Instance.userPaytmRegisterNumber == string.Empty) 
		{
			numberRegistered.texture = registeredTexture [0];
		} 
		else 
		{
			numberText.text = UserProfile.Instance.userPaytmRegisterNumber;
			numberRegistered.texture = registeredTexture [1];
		}
		if (PlayerPrefs.GetInt ("IsGoogleLogin").Equals (1)) 
		{
			fbImage.texture = fbTexture [1];
			guestImage.texture = guestTexture [0];
		}
		else 
		{
			fbImage.texture = fbTexture [0];
			guestImage.texture = guestTexture [1];
		}
	}

	public void CloseClick()
	{
		SoundManager.instance.buttonSound.Play ();
		MyExtension.Close (this);
	}

	public void VerifyNumberClick()
	{
		SoundManager.instance.buttonSound.Play ();
		// When a number is already registered, the click only plays the sound.
		if (UserProfile.Instance.userPaytmRegisterNumber == string.Empty) 
		{
			MyExtension.Close (this);
			GameManager.instance.table_Selection_Panel.paytmAnimation.Play ("PaytmOpen");
		}
	}
}
