/*
 * Decides at launch which screen the player sees, using network reachability and login flags saved
 * in PlayerPrefs. With no network or no saved login it shows the login panel. A saved Google login
 * either reuses the authenticated platform user or hands off to GoogleLogin, whose callback drives
 * the panels from then on. A saved guest login restores the guest picture and id, connects, and
 * runs the loading panel's LoadTextures. The static instance lets other components reach every
 * panel. Get_Money fetches the balance, and after a room session it reports the win or loss
 * through the room summary panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;

public class GameManager : MonoBehaviour
{
    #region Variables
    [Header("Panels")]
    public Login_Panel login_Panel;
    public Table_Selection_Panel table_Selection_Panel;
    public Guest_Login_Panel guest_Login_Panel;
    public ConnectTable connectTable;
    public Loading_Panel loading_Panel;
    public Setting_Login_Panel setting_Login_Panel;
    public Exit_Panel exit_Panel;
    public UtilityMessagePanel messagePanel;
    public RoomSummary_Panel roomSummary_Panel;
    public PrivateTable_Panel privateTable_Panel;
    public UserInfo_Panel userInfo_Panel;
    public Select_Table_Panel select_Table_Panel;
    public Add_Money_Panel addMoney_Panel;
    public Add_Withdraw_Panel add_Withdraw_Panel;
    public Verify_Number_Panel verify_Number_Panel;
    public GameInfo_Panel gameInfo_Panel;
    public Invite_Friends_Panel invite_Friends_Panel;
    public SmallLoading_Panel smallLoading_Panel;
    public WebView_Panel webView_Panel;
    public Legality_Panel legality_Panel;
    public PrivacyPolicy_Panel privacyPolicy_Panel;
    public Terms_Conditions_Panel terms_Conditions_Panel;
    public Join_Table_Panel join_Table_Panel;
    
    [Header("Other")]
    public SnapScrolling snapScrolling;
    public UniWebView webView;
    
    [Header("LoadingObj")]
    public GameObject loadingObj;

    public static GameManager instance;

    #endregion


    #region Awake, Start Methods
    
    /// <summary>
    /// Setting instance in Awake means it is already assigned when any Start or sign-in callback
    /// reads it; a second GameManager would overwrite it.
    /// </summary>
    void Awake()
    {
        instance = this;
    }
    
    void Start()
    {
        // The early return also skips the background volume change at the end of Start.
        if(Application.internetReachability.Equals(NetworkReachability.NotReachable))
        {
            loading_Panel.gameObject.SetActive(false);
            MyExtension.Open(login_Panel);
            return;
        }
        else
        {
            // When the saved ApplicationPause flag is 1, a reconnect happens only if Photon
            // reports Disconnected. The flag is then cleared so this runs once per time it is set.
            if(PlayerPrefs.GetInt("ApplicationPause").Equals(1))
            {
                if(PhotonNetwork.connectionState.Equals(ConnectionState.Disconnected))
                {
                    connectTable.ApplyUserIdAndConnect();
                }
                PlayerPrefs.SetInt("ApplicationPause",0);
            }
            
            if(PlayerPrefs.GetInt("IsGoogleLogin").Equals(1))
            {
                // The shortcut needs both an authenticated platform user and a Connected Photon
                // state. Otherwise GoogleLogin.Login starts a fresh sign-in, and its callback
                // chooses the panels.
                if(Social.localUser.authenticated && PhotonNetwork.connectionState.Equals(ConnectionState.Connected))
                {
                    UserProfile.Instance.profileName = Social.localUser.userName;
                    UserProfile.Instance.userId = Social.localUser.id;
                    table_Selection_Panel.profileNameText.text = UserProfile.Instance.profileName;
                    
                    UserProfile.Instance.profileImage = Social.localUser.image;
                    table_Selection_Panel.profileImage.texture = UserProfile.Instance.profileImage;
                    
                    MyExtension.Close(loading_Panel);
                    // Stopping by string name only affects a LoadTextures coroutine that was
                    // started by name on loading_Panel, which is how every start in this code
                    // launches it.
                    loading_Panel.StopCoroutine("LoadTextures");
                    MyExtension.Open(table_Selection_Panel);
                    
                    GetMoney();
                }
                else
                {
                    GoogleLogin.Instance.Login();
                }
            }
            else if(PlayerPrefs.GetInt("IsGuestLogin").Equals(1))
            {
                // A nonzero GuestProfilePick means the picture comes from a file path. If the file
                // is missing or cannot be decoded, startup stops at the guest login panel with an
                // alert.
                if(PlayerPrefs.GetInt("GuestProfilePick") != 0)
                {
                    string path = PlayerPrefs.GetString("GuestProfilePath");
                    UserProfile.Instance.profileImage = PickImage(path, 512);
                    if(UserProfile.Instance.profileImage == null)
                    {
                        loading_Panel.gameObject.SetActive(false);
                        MyExtension.Open(guest_Login_Panel);
                        guest_Login_Panel.AddListener();
                        messagePanel.OpenAlert("Profile Pic","Something is Wrong with Profile Picture \n Please Select a Profile Picture !");
                        return;
                    }
                }
                else
                {
                    // GuestPic indexes the built-in guestTexture array, so a stored index outside
                    // that array throws.
                    UserProfile.Instance.profileImage =
                        snapScrolling.guestTexture[PlayerPrefs.GetInt("GuestPic")];
                }
                
                // The same guest id fills loginUserID, which is the value Get_Money posts.
                UserProfile.Instance.userId = PlayerPrefs.GetString("GuestUserID");
                UserProfile.Instance.loginUserID = PlayerPrefs.GetString("GuestUserID");
                
                table_Selection_Panel.profileImage.texture = UserProfile.Instance.profileImage;
                
                connectTable.ApplyUserIdAndConnect();
                
                loading_Panel.StartCoroutine("LoadTextures");
            }
            else
            {
                loading_Panel.gameObject.SetActive(false);
                MyExtension.Open(login_Panel);
            }
        }
        
        // This runs on every online path except the early return for a broken guest picture.
        SoundManager.instance.bgSound.volume = 0.6f;
    }

    /// <summary>
    /// Started from Get_Money after the win/loss text is written, so the summary opens one second
    /// later with that text in place.
    /// </summary>
    IEnumerator OpenRoomSummary()
    {
        yield return new WaitForSeconds(1);
        MyExtension.Open(roomSummary_Panel);
    }

    /// <summary>
    /// Returns null for a null path, a missing file, or an image NativeGallery cannot load. maxSize
    /// (512 from Start) is passed on to NativeGallery.LoadImageAtPath.
    /// </summary>
    Texture PickImage(string path, int maxSize)
    {
        if(path == null)
        {
            Debug.Log("Couldn't load texture from "+path);
            return null;
        }
        else
        {
            if(!File.Exists(path))
            {
                return null;
            }
            Texture2D texture = NativeGallery.LoadImageAtPath (path, maxSize);
            
            if (texture == null)
            {
                Debug.Log ("Couldn't load texture from " + path);
                return null;
            }
            return texture;
        }
    }
    
    private void Update()
    {
        if(Input.GetKey(KeyCode.Escape))
        {
            // GetKey is true on every frame the key is held. A y scale below 0.5 is taken to mean
            // the exit panel is closed, and an active loadingObj blocks opening it.
            if(exit_Panel.rectTransform.localScale.y < 0.5f && !loadingObj.activeSelf)
            {
                MyExtension.Open(exit_Panel);
            }
        }
    }
    #endregion
    #region Other methods

    /// <summary>
    /// "#,#" adds group separators, so 12500 becomes "₹ 12,500" under a comma culture. For 0 it
    /// yields an empty string, so zero and negative balances print raw, for example "₹ 0" or "₹
    /// -50".
    /// </summary>
    public void ShowMoney(Text text)
    {
        if(UserProfile.Instance.totalMoney > 0)
        {
            text.text = "₹ "+UserProfile.Instance.totalMoney.ToString("#,#");
        }
        else
        {
            text.text = "₹ "+UserProfile.Instance.totalMoney;
        }
    }

    public void GetMoney()
    {
        // Started by string name, so it can also be stopped by that name.
        StartCoroutine("Get_Money");
    }
    
    /// <summary>
    /// Posts the form together with loginUserID. The reply's "response" field is itself a JSON
    /// string holding "type", "responseMsg" and "responseData", and responseData holds
    /// "user_balance". A network or HTTP error is only logged, and the stored balance stays as it
    /// was.
    /// </summary>
    IEnumerator Get_Money()
    {
        WWWForm form = new WWWForm();
        form.AddField("c_key", "YOUR_CONSUMER_KEY");
        form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
        form.AddField("user_id",UserProfile.Instance.loginUserID);
        using var www = UnityWebRequest.Post("https://cardgame.example/wservice/v0.1/get_money_by_user.php", form);
        yield return www.SendWebRequest ();
        if(www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            JSON_Object jSON_Object = new JSON_Object(www.downloadHandler.text);
            JSON_Object getResponse = new JSON_Object(jSON_Object.getString("response"));
            string type = getResponse.getString("type");
            JSON_Object getResponseData = new JSON_Object(getResponse.getString("responseData"));
            // The balance string is read before type is checked. int.Parse throws if the value is
            // not an integer.
            string user_bal=getResponseData.getString("user_balance");
            if(type.Equals("True"))
            {
                UserProfile.Instance.totalMoney = int.Parse(user_bal);
                ShowMoney(table_Selection_Panel.userCashText);

                // With LeaveRoom set, TempMoney holds the balance from before the session. If
                // TempMoney is 5000 and the new balance is 3800, the text reports a loss of 1,200;
                // if the balance is 6200, it reports a win of 1,200. A zero loss has its own
                // branch because "#,#" would print nothing.
                if(PlayerPrefs.GetInt("LeaveRoom").Equals(1))
                {
                    if(UserProfile.Instance.totalMoney <= PlayerPrefs.GetInt("TempMoney"))
                    {
                        int lostMoney = PlayerPrefs.GetInt("TempMoney")-UserProfile.Instance.totalMoney;
                        if(lostMoney.Equals(0))
                        {
                            roomSummary_Panel.win_Losstext.text = "YOU HAVE LOST ₹"+lostMoney+" CHIPS IN LAST SESSION !";
                        }
                        else
                        {
                            roomSummary_Panel.win_Losstext.text = "YOU HAVE LOST ₹"+lostMoney.ToString("#,#")+" CHIPS IN LAST SESSION !";
                        }
                        PlayerPrefs.SetInt("TempMoney",0);
                    }                    
                    else
                    {
                        int wonMoney = UserProfile.Instance.totalMoney-PlayerPrefs.GetInt("TempMoney");
                        roomSummary_Panel.win_Losstext.text = "YOU HAVE WIN ₹"+wonMoney.ToString("#,#")+" CHIPS IN LAST SESSION !";
                        PlayerPrefs.SetInt("TempMoney",0);
                    }
                    StartCoroutine("OpenRoomSummary");
                    // Clearing LeaveRoom and TempMoney makes the summary show once per session.
                    PlayerPrefs.SetInt("LeaveRoom",0);
                }
            }
            else
            {
                Debug.Log(getResponse.getString("responseMsg"));
            }
        }      
    }

    #endregion
}
