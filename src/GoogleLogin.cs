/*
 * Wraps the Google Sign-In plugin in a singleton that survives scene loads. Login starts sign-in,
 * and the result comes back to OnAuthenticationFinished on Unity's main thread. A failure or
 * cancel returns the player to the login panel with an alert. A success fills UserProfile,
 * connects through connectTable, shows the loading panel, and saves IsGoogleLogin so
 * GameManager.Start takes the Google path next launch. ProfilePic then downloads the avatar.
 */
using Google;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class GoogleLogin : MonoBehaviour
{
    private static GoogleLogin instance = null;
    GoogleSignInConfiguration configuration;
    public Texture2D texture;

    public string webClientId = "<your client id here>";
    
    public static GoogleLogin Instance
    {
        get
        {
            return instance;
        }
    }
    
    void Awake()
    {
        // A duplicate from a reloaded scene destroys itself, and only the surviving instance
        // builds the configuration. webClientId is read here, so the inspector value must be set
        // before Awake.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);

            configuration = new GoogleSignInConfiguration
            {
                WebClientId = webClientId,
                RequestIdToken = true
            };
        }
    }
    
    public void Login()
    {
        // Assigns the shared static configuration on every call and forces RequestIdToken on and
        // game sign-in off.
        GoogleSignIn.Configuration = configuration;
        GoogleSignIn.Configuration.UseGameSignIn = false;
        GoogleSignIn.Configuration.RequestIdToken = true;
        // FromCurrentSynchronizationContext runs the continuation on the calling thread's context,
        // so Login must be called from Unity's main thread for the panel calls in the callback to
        // work.
        GoogleSignIn.DefaultInstance.SignIn ().ContinueWith (
            OnAuthenticationFinished, TaskScheduler.FromCurrentSynchronizationContext ());
    }

    public void OnSignOut()
    {
        GoogleSignIn.DefaultInstance.SignOut();
    }

    internal void OnAuthenticationFinished(Task<GoogleSignInUser> task)
    {
        // The faulted and canceled branches reset the UI the same way, and both do nothing if no
        // GameManager exists.
        if (task.IsFaulted) {
            using (System.Collections.Generic.IEnumerator<System.Exception> enumerator =
                task.Exception.InnerExceptions.GetEnumerator ()) {
                if (enumerator.MoveNext ()) {
                    GoogleSignIn.SignInException error =
                        (GoogleSignIn.SignInException)enumerator.Current;
                }
            }
            
            if(GameManager.instance != null)
            {
                MyExtension.Close(GameManager.instance.loading_Panel);
                GameManager.instance.loading_Panel.StopCoroutine("LoadTextures");
                MyExtension.Open(GameManager.instance.login_Panel);
                GameManager.instance.messagePanel.OpenAlert("Login Failed",
                    "Login is Failed Due to some Issue, Please Re-Login !");
            }
            
        } else if (task.IsCanceled)
        {
            if(GameManager.instance != null)
            {
                MyExtension.Close(GameManager.instance.loading_Panel);
                GameManager.instance.loading_Panel.StopCoroutine("LoadTextures");
                MyExtension.Open(GameManager.instance.login_Panel);
                GameManager.instance.messagePanel.OpenAlert("Login Failed",
                    "Login is Failed Due to some Issue, Please Re-Login !");
            }
        }else {
            UserProfile.Instance.profileName = task.Result.DisplayName;
            UserProfile.Instance.userId = task.Result.UserId;

            GameManager.instance.table_Selection_Panel.profileNameText.text = UserProfile.Instance.profileName;

            //Get Profile Image
            UserProfile.Instance.userProfileURL = task.Result.ImageUrl.ToString();
            GameManager.instance.connectTable.ApplyUserIdAndConnect();
            // An active loading panel means startup is already showing it, so only LoadTextures is
            // started. Otherwise the login panel is in front and is swapped for the loading panel.
            if (GameManager.instance.loading_Panel.gameObject.activeSelf)
            {
                GameManager.instance.loading_Panel.StartCoroutine("LoadTextures");
            }
            else
            {
                MyExtension.Close(GameManager.instance.login_Panel);
                GameManager.instance.loading_Panel.gameObject.SetActive(true);
                MyExtension.Open(GameManager.instance.loading_Panel);
                GameManager.instance.loading_Panel.StartCoroutine("LoadTextures");
            }
            // These flags decide which branch GameManager.Start takes on the next launch.
            PlayerPrefs.SetInt("IsGoogleLogin",1);
            PlayerPrefs.SetInt("IsGuestLogin",0);
            StartCoroutine(ProfilePic(task.Result.ImageUrl.ToString()));
        }
    }

    /// <summary>
    /// On success the same downloaded texture becomes both the profile image and the table
    /// selection image. On error the previous image stays.
    /// </summary>
    IEnumerator ProfilePic(string url)
    {
        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(url))
        {
            yield return www.SendWebRequest();
 
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                UserProfile.Instance.profileImage = ((DownloadHandlerTexture) www.downloadHandler).texture;
                GameManager.instance.table_Selection_Panel.profileImage.texture = ((DownloadHandlerTexture) www.downloadHandler).texture;
            }
            StopCoroutine("ProfilePic");
        }
    }
}
