using UnityEngine;
using UnityEngine.SocialPlatforms;

#if UNITY_IOS
using UnityEngine.SocialPlatforms.GameCenter;
#endif
public class Login_Panel : Singleton<Login_Panel>
{
    public void Google_Login()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameManager.instance.messagePanel.OpenAlert("NO INTERNET", "INTERNET IS NOT AVAILABLE !");
        }
        else
        {
            GoogleLogin.Instance.Login();
            SoundManager.instance.buttonSound.Play();
        }
    }
    public void Guest_Login()
    {
        GameManager.instance.guest_Login_Panel.Open();
        GameManager.instance.guest_Login_Panel.paytmAnimation.Play("PaytmOpen");
        GameManager.instance.guest_Login_Panel.AddListener();
        GameManager.instance.login_Panel.Close();
        GameManager.instance.guest_Login_Panel.loginImage.texture = GameManager.instance.guest_Login_Panel.loginTexture[0];
        GameManager.instance.guest_Login_Panel.registerImage.texture = GameManager.instance.guest_Login_Panel.registerTexture[1];
        SoundManager.instance.buttonSound.Play();
    }
}
