/*
 * A private-table creation screen. A slider picks an index into tableBootValue, and the labels
 * show that boot, its max bet (the boot doubled seven times, so times 128) and its pot limit (max
 * bet times 8). Creating runs two web requests in sequence: CreatePrivateTable gets a table id,
 * then AppCommission fetches the app commission. Only after both succeed does CreatTable publish
 * player properties and create a hidden Photon room named from that id. Any failure closes the
 * small loading panel that CreateTableClick opened. The UserProfile singleton carries the table
 * id, commission, seats and balance between these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class PrivateTable_Panel : MonoBehaviour
{
    public Text totalMoneyText,potLimitText, maxBetLimitText;
    public Text bootAmountText, minLimitText, maxLimitText;
    public Image bootFillAnimation;
    public Button createButton;
    public Slider bootSlider;
    /// <summary>
    /// range2 defaults to 1, while range1 and bootAmountTable default to 0. range1 and range2 are
    /// used only to scale the fill bar.
    /// </summary>
    public int bootAmountTable, range1, range2 = 1;
    public int[] tableBootValue, tablePotLimitValue;

    private void Start()
    {
        // tablePotLimitValue is rebuilt here to match tableBootValue index for index.
        tablePotLimitValue = new int[tableBootValue.Length];
        for (int i = 0; i < tableBootValue.Length; i++)
        {
            // For example, a boot of 10 gives a max bet of 1280 and a pot limit of 10240.
            tablePotLimitValue[i] = (int)CalculateMaxBetValue(tableBootValue[i]) * 8;
        }
        // The slider value is cast and used directly as an array index, so the slider range must
        // stay within tableBootValue's bounds.
        bootAmountTable = tableBootValue[(int)bootSlider.value];
        // The "#,#" format adds group separators and turns a value of 0 into an empty string.
        bootAmountText.text = "₹" + tableBootValue[(int)bootSlider.value].ToString("#,#");
        minLimitText.text = "₹" + tableBootValue[0].ToString("#,#");
        maxLimitText.text = "₹" + tableBootValue[tableBootValue.Length - 1].ToString("#,#");
        maxBetLimitText.text = "₹" + CalculateMaxBetValue(tableBootValue[(int)bootSlider.value]).ToString("#,#");
        potLimitText.text = "₹" + (CalculateMaxBetValue(tableBootValue[(int)bootSlider.value])*8).ToString("#,#");
    }
    public void OnValueChanged()
    {
        bootAmountText.text = "₹" + tableBootValue[(int)bootSlider.value].ToString("#,#");
        // The fill is computed from the slider value before the flooring step below.
        bootFillAnimation.fillAmount = CaculatefillAmount();
        maxBetLimitText.text ="₹"+ CalculateMaxBetValue(tableBootValue[(int)bootSlider.value]).ToString("#,#");
        potLimitText.text = "₹" + (CalculateMaxBetValue(tableBootValue[(int)bootSlider.value]) * 8).ToString("#,#");
        // This snaps the slider itself to a whole step. The labels above already truncated the
        // value through their int casts.
        bootSlider.value = Mathf.Floor(bootSlider.value);
        bootAmountTable = tableBootValue[(int)bootSlider.value];

        // Create is enabled only when the balance is at least half the pot limit, using integer
        // division. For example, a boot of 10 needs 5120 or more.
        if (UserProfile.Instance.totalMoney < (tablePotLimitValue[(int)bootSlider.value]/2))
        {
            createButton.interactable = false;
        }
        else
        {
            createButton.interactable = true;
        }
    }
    private float CaculatefillAmount()
    {
        // With range1 at 0, range2 at 1, min 0 and max 4, a slider value of 2 gives (2 - 0) * 1 /
        // (0 + 4) = 0.5.
        return ((bootSlider.value - bootSlider.minValue) * range2 / (range1 + bootSlider.maxValue));
    }
    private float CalculateMaxBetValue(float bootAmount)
    {
        float maxBet = bootAmount;
        // Seven doublings multiply the boot by 128, so 50 becomes 6400. The math is done in float.
        for (int i = 0; i < 7; i++)
        {
            maxBet = maxBet + maxBet;
        }
        return maxBet;
    }

    public void CreateTableClick()
    {
        SoundManager.instance.buttonSound.Play();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GameManager.instance.messagePanel.OpenAlert("NO INTERNET", "INTERNET IS NOT AVAILABLE !");
        }
        else
        {
            // The request runs as a coroutine on this panel. The loading panel opened next stays
            // up until a failure closes it or CreatTable finishes.
            StartCoroutine("CreatePrivateTable");
            GameManager.instance.smallLoading_Panel.loadingString = "Creating Private Table";
            GameManager.instance.smallLoading_Panel.Open();
        }
    }
    public void BuyChipsClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
        // When userPaytmRegisterNumber is empty, number verification opens. Otherwise the
        // add/withdraw panel opens with the balance shown.
        if (UserProfile.Instance.userPaytmRegisterNumber.Equals(string.Empty))
        {
            GameManager.instance.verify_Number_Panel.Open();
        }
        else
        {
            GameManager.instance.ShowMoney(GameManager.instance.add_Withdraw_Panel.totalMoneyText);
            GameManager.instance.add_Withdraw_Panel.Open();
        }
    }
    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
    }
    IEnumerator CreatePrivateTable()
    {
        // Posts the consumer credentials, the user id and the chosen boot (bootAmountTable) to the
        // server.
        WWWForm form = new WWWForm();
        form.AddField("c_key", "YOUR_CONSUMER_KEY");
        form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
        form.AddField("user_id", UserProfile.Instance.loginUserID);
        form.AddField("amount", bootAmountTable);
        using UnityWebRequest www = UnityWebRequest.Post("https://cardgame.example/wservice/v0.1/create_private_table.php", form);
        yield return www.SendWebRequest();
        // On a transport or HTTP error, only a log entry is written and the loading panel closes.
        // No alert is shown.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            GameManager.instance.smallLoading_Panel.Close();
        }
        else
        {
            JSON_Object jsonObject = new JSON_Object(www.downloadHandler.text);
            // The response field holds JSON as a string, so it is parsed again, and responseData
            // is parsed a third time.
            JSON_Object response = new JSON_Object(jsonObject.getString("response"));
            string result = response.getString("type");
            string message = response.getString("responseMsg");
            // Success is the literal string True in response.type. Any other value shows
            // responseMsg in an alert.
            if (result.Equals("True"))
            {
                JSON_Object responseData = new JSON_Object(response.getString("responseData"));
                UserProfile.Instance.tableId = responseData.getString("table_id");
                // The commission fetch is chained only after a table id exists, because CreatTable
                // names the room from that id.
                StartCoroutine("AppCommission");
            }
            else
            {
                GameManager.instance.messagePanel.OpenAlert("Table", message);
                GameManager.instance.smallLoading_Panel.Close();
            }
        }
    }
    IEnumerator AppCommission()
    {
        WWWForm form = new WWWForm();
        form.AddField("c_key", "YOUR_CONSUMER_KEY");
        form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
        form.AddField("user_id", UserProfile.Instance.loginUserID);
        using UnityWebRequest www = UnityWebRequest.Post("https://cardgame.example/wservice/v0.1/dashboard.php", form);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            GameManager.instance.smallLoading_Panel.Close();
        }
        else
        {
            JSON_Object jsonObject = new JSON_Object(www.downloadHandler.text);
            JSON_Object response = new JSON_Object(jsonObject.getString("response"));
            string result = response.getString("type");
            string message = response.getString("responseMsg");
            if (result.Equals("True"))
            {
                JSON_Object responseData = new JSON_Object(response.getString("responseData"));
                string commission = responseData.getString("app_commission");
                UserProfile.Instance.appCommission = commission;
                // Room creation happens only here, after both requests have succeeded.
                CreatTable();
            }
            else
            {
                GameManager.instance.messagePanel.OpenAlert("Table", message);
                GameManager.instance.smallLoading_Panel.Close();
            }
        }
    }
    private void CreatTable()
    {
        // Add Status Of Leave Room.
        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable()
                {
                {"userLoginId", UserProfile.Instance.loginUserID },
                {"StandUp",0 }, {"TimeOut",0 }, {"WinlostMoney",0 }
                };
        // This is the same property set and branching as the join flow, so creators and joiners
        // publish identical keys.
        if (PlayerPrefs.GetInt("IsGoogleLogin").Equals(1))
        {
            props.Add("fbID", UserProfile.Instance.userId);
            props.Add("profileURL",UserProfile.Instance.userProfileURL);
        }
        else
        {
            props.Add("fbID", string.Empty);
            props.Add("profileURL", string.Empty);
        }
        PhotonNetwork.player.SetCustomProperties(props);
            
            // The room is hidden from the lobby, so it can only be reached by name. It holds up to
            // 5 players, and an empty room or an absent player is kept for 60 seconds (Photon TTLs
            // are in milliseconds).
            RoomOptions roomOptions = new RoomOptions()
            {
                IsOpen = true,
                IsVisible = false,
                MaxPlayers = 5,
                EmptyRoomTtl= 60000,
                PlayerTtl=60000,
                CleanupCacheOnLeave=true,
                PublishUserId=true,
                CustomRoomPropertiesForLobby = new string[] { "TableBoot" }
            };

        // This uses the same PrivateTable: prefix the join panel adds, so entering this table id
        // there reaches this room.
        string roomName = "PrivateTable:" + UserProfile.Instance.tableId;
        //Set Seating Arrangement
        string SeatingArrangement = PhotonNetwork.player.UserId + ",,,,";
        UserProfile.Instance.currentSeats[0] = PhotonNetwork.player.UserId;
        UserProfile.Instance.currentSeats[1] = string.Empty;
        UserProfile.Instance.currentSeats[2] = string.Empty;
        UserProfile.Instance.currentSeats[3] = string.Empty;
        UserProfile.Instance.currentSeats[4] = string.Empty;
        UserProfile.Instance.seatNo = 0;
            // TableBoot is also exposed to the lobby through CustomRoomPropertiesForLobby.
            roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "TableBoot", bootAmountTable }, { "CrownWin", string.Empty }, { "SeatingArrangement", SeatingArrangement }, { "AIMode", 0 } };
            PhotonNetwork.CreateRoom(roomName, roomOptions, null);
        
        // The UI switches to the full loading panel right after CreateRoom is requested, without
        // waiting for the room to exist.
        this.Close();
        GameManager.instance.smallLoading_Panel.Close();
        GameManager.instance.table_Selection_Panel.Close();
        GameManager.instance.loading_Panel.Open();
        GameManager.instance.loading_Panel.StartCoroutine("LoadTextures");
        PlayerPrefs.SetInt("TempMoney", UserProfile.Instance.totalMoney);
    }
    public void JoinTableClick()
    {
        SoundManager.instance.buttonSound.Play();
        GameManager.instance.join_Table_Panel.Open();
    }
}
