/*
 * Drives one seat at a multiplayer three-card table: it shows who sits there, their balance,
 * cards, turn timer and status, and keeps that seat's per-round betting state. Seating starts at
 * SeatHere or SeatUserAfterStandUp, which fill the identity fields and call JoinPlayerRoom;
 * JoinPlayerRoom then calls ResetAll, which fetches the balance from the server. During a round
 * the shared CardManager and table_Panel call TurnChange, the chaal, see, show and pack methods,
 * and TurnTimeEnds on this panel. Many methods branch on whether userId equals the local Photon
 * player's UserId, giving a local layout and a remote layout. Leaving is handled by the stand-up
 * methods, which also end the round when CheckActiveUsers drops to one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour per seat. Much of its state lives in CardManager.instance (currentUsers,
/// currentUser, roomUsers) and table_Panel, so the calls here mutate shared game state as well as
/// this panel.
/// </summary>
public class User_Panel : MonoBehaviour
{
    public string animationClipNameIfWinforTableCoin = "User_1";
    public string animationClipNameforThrowCard = "Card_1";

    [Header("UserDetails")]
    public string userId;
    /// <summary>
    /// Server-side login id; sent as user_id when Get_Money asks for this seat's balance.
    /// </summary>
    public string userLoginId;
    public string fbUSerID;
    public string profileURL;
    public string userName;
    public Text userNameTxt;
    public Text moneyText;
    public Text userStatusText;
    public Text bootAmountText;
    public Text packed_TimeOUT_StatusText;
    /// <summary>
    /// Seat balance shown in moneyText. The 5000 default is replaced on enable, because
    /// DeactivatePanels sets it to 0, and again by each Get_Money response.
    /// </summary>
    public int totalMoney = 5000;
    public RawImage profilePic;
    public RawImage crownWinner;
    public GameObject seenCardsObj;
    public GameObject dObj;
    public GameObject profileObj;
    public GameObject inviteObj;
    public GameObject waitOtherPlayer;
    public GameObject seatHereObj;

    [SerializeField]
    public List<int> userCardNo = new List<int>();
    /// <summary>
    /// Card values parallel to userCardNo. CalculatePoints maps them to points, and HighCard
    /// rewrites and reorders them in place.
    /// </summary>
    public List<int> userPoints = new List<int>();
    /// <summary>
    /// Scratch list that CalculatePoints appends to; only indexes 0 to 2 are summed, so it is
    /// cleared with totalPoints in ResetAll and ResetVariables before each hand.
    /// </summary>
    public List<int> points = new List<int>();
    [Header("UserCards")]
    public RawImage[] threeCards;
    /// <summary>
    /// Cached result of CalculatePoints; a non-zero value is returned without recomputing.
    /// </summary>
    public int totalPoints;

    [Header("UserTimer")]
    public Image timerFillAmount;
    public RawImage borderCicle;

    [Header("UserVariables")]
    public int bootAmount;
    public bool isSeenCards;
    public bool isShowClicked;
    /// <summary>
    /// Number of blind chaals this round. When it reaches Table_Panel.no_of_Blinds, TurnChange
    /// forces the seat to seen.
    /// </summary>
    public int totalBlindPlayed;
    /// <summary>
    /// Balance change since the first balance fetch after joining: updatedRoundTotalMoney minus
    /// initialTotalMoney.
    /// </summary>
    public int win_lostMoney;
    /// <summary>
    /// Baseline balance. Set from the first successful Get_Money after joining, because it is only
    /// assigned while it is still 0.
    /// </summary>
    public int initialTotalMoney;
    public int updatedRoundTotalMoney;
    public int handsPlay;
    public int handsWon;
    public bool isBlocked;

    public enum statusClicked { Idle, NotReady, IsReady, IsBlind, SeenCards, ShowGame, Packed, StandUp }
    [Header("UserStatus")]
    public statusClicked status;

    [Header("Animation")]
    public Animation ring_1;
    public Animation ring_2;
    public Animation winner;
    public Animation winnerEffects;
    public Animation username_Price;
    public Animation statusAnim;
    public Animation coinAnim;

    /// <summary>
    /// Set by ResetAll so that the next balance response lets the master client start CardManager's
    /// CrownWin coroutine once; cleared after that response.
    /// </summary>
    bool isCrownWin;

    /// <summary>
    /// Each time the panel is enabled it goes back to the empty-seat look.
    /// </summary>
    private void OnEnable()
    {
        DeactivatePanels();
    }

    /// <summary>
    /// Puts the seat into its empty or waiting state: hides the crown, dealer marker and profile,
    /// shows the idle ring animations, stops winner effects, hides the cards and zeroes the shown
    /// balance. It also sets status to Idle.
    /// </summary>
    public void DeactivatePanels()
    {
        // Remote seats and the local seat use different name and money pivots and hide different
        // parts of the name/price group.
        if (!PhotonNetwork.player.UserId.Equals(userId))
        {
            userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(25f, 0.5f);
            moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            username_Price.gameObject.SetActive(false);
        }
        else
        {
            userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(-1f, 0.55f);
            moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.55f);
            username_Price.transform.parent.gameObject.SetActive(false);
            moneyText.gameObject.SetActive(true);
        }
        crownWinner.enabled = false;
        dObj.SetActive(false);
        profileObj.SetActive(false);
        // A room that is not visible shows the invite prompt; a visible room shows the
        // waiting-for-players prompt instead.
        if (!PhotonNetwork.room.IsVisible)
        {
            inviteObj.SetActive(true);
            waitOtherPlayer.SetActive(false);
        }
        else
        {
            inviteObj.SetActive(false);
            waitOtherPlayer.SetActive(true);
        }
        timerFillAmount.enabled = false;
        borderCicle.enabled = false;
        ring_1.GetComponent<RawImage>().enabled = true;
        ring_2.GetComponent<RawImage>().enabled = true;
        ring_1.Play();
        ring_2.Play();
        winner.GetComponent<RawImage>().enabled = false;
        winnerEffects.GetComponent<RawImage>().enabled = false;
        winnerEffects.Stop();
        winner.Stop();
        username_Price.Stop();
        status = statusClicked.Idle;
        // Cards are hidden, and reset to texture 0 only when CardManager.instance exists, because
        // this can run from OnEnable before the manager is available.
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].enabled = false;
            if (CardManager.instance != null)
            {
                threeCards[i].texture = CardManager.instance.cardTextures[0];
            }
        }
        totalMoney = 0;
        // The rupee prefix is written directly here because totalMoney was just set to 0, and
        // "#,#" would render 0 as an empty string.
        moneyText.text = "₹ " + totalMoney.ToString();
        if (seenCardsObj)
        {
            seenCardsObj.SetActive(false);
        }
    }

    /// <summary>
    /// For the local player the cached UserProfile image is used; for anyone else the picture is
    /// downloaded from profileURL. The argument is only compared with the local UserId, and the URL
    /// always comes from the field.
    /// </summary>
    void LoadFacebookProfilePictureAsync(string user_Id)
    {
        if (user_Id.Equals(PhotonNetwork.player.UserId))
        {
            profilePic.texture = UserProfile.Instance.profileImage;
        }
        else
        {
            StartCoroutine(ProfilePic());
        }
    }

    /// <summary>
    /// Downloads profileURL as a texture. On a network or HTTP error it only logs, so the previous
    /// picture stays on the panel.
    /// </summary>
    IEnumerator ProfilePic()
    {
        using UnityWebRequest www = UnityWebRequestTexture.GetTexture(profileURL);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            profilePic.texture = ((DownloadHandlerTexture)www.downloadHandler).texture;
        }
        StopCoroutine("ProfilePic");
    }

    /// <summary>
    /// Finds this seat's userId in Photon's player list, starts the balance fetch, sets the
    /// nickname and picture, then clears per-session counters and calls ResetAll. If no player
    /// matches, the name and picture are left as they were but the counters are still reset.
    /// </summary>
    public void JoinPlayerRoom()
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i].UserId.Equals(userId))
            {
                GetMoney();
                userName = PhotonNetwork.playerList[i].NickName;
                userNameTxt.text = userName;
                // With no fbUSerID, the local player gets the profile image and a remote player
                // gets guest texture 0. Otherwise the picture path goes through
                // LoadFacebookProfilePictureAsync.
                if (fbUSerID.Equals(string.Empty))
                {
                    if (userId.Equals(PhotonNetwork.player.UserId))
                    {
                        profilePic.texture = UserProfile.Instance.profileImage;
                    }
                    else
                    {
                        profilePic.texture = CardManager.instance.guestTexture[0];
                    }
                }
                else
                {
                    LoadFacebookProfilePictureAsync(fbUSerID);
                }
                break;
            }
        }
        // Zeroing initialTotalMoney here makes the next successful Get_Money record the new
        // baseline for win_lostMoney.
        initialTotalMoney = 0;
        win_lostMoney = 0;
        handsWon = 0;
        handsPlay = 0;
        // The idle ring animations are stopped and hidden once a player occupies the seat.
        ring_1.GetComponent<RawImage>().enabled = false;
        ring_2.GetComponent<RawImage>().enabled = false;
        ring_1.Stop();
        ring_2.Stop();
        GetComponent<RawImage>().enabled = true;
        // The local player's balance is shown in the table panel's money object; remote seats show
        // their own moneyText.
        if (userId.Equals(PhotonNetwork.player.UserId))
        {
            CardManager.instance.table_Panel.userMoneyObj.SetActive(true);
        }
        else
        {
            moneyText.gameObject.SetActive(true);
        }
        ResetAll();
    }

    /// <summary>
    /// Starts Get_Money by name. The result arrives asynchronously, so totalMoney is still stale
    /// right after this returns.
    /// </summary>
    public void GetMoney()
    {
        StartCoroutine("Get_Money");
    }

    /// <summary>
    /// Posts the consumer credentials and userLoginId to the balance service. The JSON is parsed in
    /// layers, each value being a JSON string: response holds type and responseData, and
    /// responseData holds user_balance. Only type equal to "True" updates the seat; otherwise
    /// responseMsg is logged.
    /// </summary>
    IEnumerator Get_Money()
    {
        WWWForm form = new WWWForm();
        form.AddField("c_key", "YOUR_CONSUMER_KEY");
        form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
        form.AddField("user_id", userLoginId);

        using UnityWebRequest www = UnityWebRequest.Post("https://game-api.example/wservice/v0.1/get_money_by_user.php", form);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            JSON_Object getBalance = new JSON_Object(www.downloadHandler.text);
            JSON_Object response = new JSON_Object(getBalance.getString("response"));
            string type = response.getString("type");
            JSON_Object responseData = new JSON_Object(response.getString("responseData"));
            string userBalance = responseData.getString("user_balance");

            if (type.Equals("True"))
            {
                // int.Parse throws if user_balance is not an integer, which ends the coroutine
                // before any display update.
                totalMoney = int.Parse(userBalance);
                updatedRoundTotalMoney = int.Parse(userBalance);
                // The baseline is set only when it is still 0. For example, a join followed by
                // balances 5000 and then 5600 gives initialTotalMoney 5000 and win_lostMoney 600.
                if (initialTotalMoney.Equals(0))
                {
                    initialTotalMoney = totalMoney;
                }

                // Remote seats show the rupee prefix; the local seat shows the bare number. Zero
                // gets plain ToString in both cases because "#,#" renders 0 as empty.
                if (!userId.Equals(PhotonNetwork.player.UserId))
                {
                    if (totalMoney == 0)
                    {
                        moneyText.text = "₹ " + totalMoney.ToString();
                    }
                    else
                    {
                        moneyText.text = "₹ " + totalMoney.ToString("#,#");
                    }

                    // A remote seat's win/loss is tracked only in AI player mode.
                    if (CardManager.instance.aI_Player.aiPlayerMode)
                    {
                        win_lostMoney = updatedRoundTotalMoney - initialTotalMoney;
                    }
                }
                else
                {
                    if (totalMoney == 0)
                    {
                        moneyText.text = totalMoney.ToString();
                    }
                    else
                    {
                        moneyText.text = totalMoney.ToString("#,#");
                    }
                    // The local player publishes win_lostMoney as the WinlostMoney Photon custom
                    // property so other clients can read it.
                    win_lostMoney = updatedRoundTotalMoney - initialTotalMoney;
                    ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable() { { "WinlostMoney", win_lostMoney } };
                    PhotonNetwork.player.SetCustomProperties(customProp);
                }

                // Only the master client starts the crown animation, and only for a fetch
                // triggered by ResetAll; the flag is cleared whatever the client.
                if (PhotonNetwork.isMasterClient && isCrownWin)
                {
                    CardManager.instance.StartCoroutine("CrownWin");
                }
                isCrownWin = false;
            }
            else
            {
                Debug.Log(response.getString("responseMsg"));
            }
        }
    }

    /// <summary>
    /// Seats the AI opponent. userName must already be set; the picture comes from aI_Player. The
    /// text written here uses the current totalMoney until the Get_Money started above returns.
    /// </summary>
    public void JoinAIRoom()
    {
        GetMoney();
        userNameTxt.text = userName;
        profilePic.texture = CardManager.instance.aI_Player.profilePic;
        // Unlike the other displays, there is no zero branch here, so a zero balance shows only
        // the prefix.
        moneyText.text = "₹ " + totalMoney.ToString("#,#");

        initialTotalMoney = 0;
        win_lostMoney = 0;
        handsWon = 0;
        handsPlay = 0;
        ring_1.GetComponent<RawImage>().enabled = false;
        ring_2.GetComponent<RawImage>().enabled = false;
        ring_1.Stop();
        ring_2.Stop();
        ResetAll();
    }

    /// <summary>
    /// Returns a seat to the empty look after its player leaves. Unlike DeactivatePanels, it keeps
    /// totalMoney and needs CardManager.instance to exist.
    /// </summary>
    public void LeftRoomPlayer()
    {
        if (!userId.Equals(PhotonNetwork.player.UserId))
        {
            username_Price.gameObject.SetActive(false);
        }
        else
        {
            username_Price.transform.parent.gameObject.SetActive(false);
        }
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].enabled = false;
            threeCards[i].texture = CardManager.instance.cardTextures[0];
        }
        dObj.SetActive(false);
        profileObj.SetActive(false);
        if (!PhotonNetwork.room.IsVisible)
        {
            inviteObj.SetActive(true);
            waitOtherPlayer.SetActive(false);
        }
        else
        {
            inviteObj.SetActive(false);
            waitOtherPlayer.SetActive(true);
        }
        crownWinner.enabled = false;
        winner.GetComponent<RawImage>().enabled = false;
        winnerEffects.GetComponent<RawImage>().enabled = false;
        winnerEffects.Stop();
        winner.Stop();
        username_Price.Stop();
        borderCicle.enabled = false;
        timerFillAmount.enabled = false;
        status = statusClicked.Idle;
        ring_1.GetComponent<RawImage>().enabled = true;
        ring_2.GetComponent<RawImage>().enabled = true;
        ring_1.Play();
        ring_2.Play();
    }

    /// <summary>
    /// Prepares an occupied seat for a new round. It sets status to NotReady, clears cards, points
    /// and blind count, takes the table boot as the stake, restores the full-opacity picture and
    /// hidden timer, then flags isCrownWin and refetches the balance.
    /// </summary>
    public void ResetAll()
    {
        status = statusClicked.NotReady;
        dObj.SetActive(false);
        profileObj.SetActive(true);
        username_Price.gameObject.SetActive(true);
        // The invite and waiting prompts are hidden whatever the room's visibility.
        if (!PhotonNetwork.room.IsVisible)
        {
            inviteObj.SetActive(false);
            waitOtherPlayer.SetActive(false);
        }
        else
        {
            inviteObj.SetActive(false);
            waitOtherPlayer.SetActive(false);
        }
        if (seenCardsObj)
        {
            seenCardsObj.SetActive(false);
        }
        bootAmount = 0;
        totalBlindPlayed = 0;
        points.Clear();
        totalPoints = 0;
        isSeenCards = false;
        isShowClicked = false;
        userCardNo.Clear();
        userPoints.Clear();
        // The stake starts at the table boot; the table's shared boot text is overwritten from
        // this seat as well.
        bootAmount = CardManager.instance.table_Panel.bootAmount;
        CardManager.instance.table_Panel.bootMoneyText.text = bootAmount.ToString("#,#");
        GetComponent<RawImage>().enabled = true;
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].enabled = false;
            threeCards[i].texture = CardManager.instance.cardTextures[0];
        }
        // Alpha 255 undoes the faded alpha 100 that pack and time-out apply to the picture.
        profilePic.color = new Color32(255, 255, 255, 255);
        timerFillAmount.enabled = false;
        borderCicle.enabled = false;
        packed_TimeOUT_StatusText.enabled = false;
        if (!userId.Equals(PhotonNetwork.player.UserId))
        {
            statusAnim.GetComponent<RectTransform>().offsetMin = new Vector2(0f, -55f);
            statusAnim.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -55f);
            username_Price.gameObject.SetActive(true);
            userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(25f, 0.5f);
            moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        }
        else
        {
            username_Price.transform.parent.gameObject.SetActive(true);
        }
        isCrownWin = true;
        GetMoney();
    }

    /// <summary>
    /// Clears per-hand state like ResetAll, but leaves status, the timer, the balance and the table
    /// boot text alone. The local seat's status text is emptied and a remote seat shows its name.
    /// </summary>
    public void ResetVariables()
    {
        if (userId.Equals(PhotonNetwork.player.UserId))
        {
            userStatusText.text = string.Empty;
        }
        else
        {
            userStatusText.text = userName;
        }
        bootAmount = 0;
        totalBlindPlayed = 0;
        points.Clear();
        totalPoints = 0;
        isSeenCards = false;
        isShowClicked = false;
        userCardNo.Clear();
        userPoints.Clear();
        bootAmount = CardManager.instance.table_Panel.bootAmount;
        GetComponent<RawImage>().enabled = true;
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].enabled = false;
            threeCards[i].texture = CardManager.instance.cardTextures[0];
        }
        if (seenCardsObj)
        {
            seenCardsObj.SetActive(false);
        }
        profilePic.color = new Color32(255, 255, 255, 255);
        packed_TimeOUT_StatusText.enabled = false;
        username_Price.gameObject.SetActive(true);
        if (!userId.Equals(PhotonNetwork.player.UserId))
        {
            statusAnim.GetComponent<RectTransform>().offsetMin = new Vector2(0f, -55f);
            statusAnim.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -55f);
        }
    }

    /// <summary>
    /// Sets the turn timer's fill and colours it by the remaining fraction. Above 0.6 it is green
    /// at once; from 0.6 down to just above 0.2 it blends toward yellow, and at 0.2 or below toward
    /// red.
    /// </summary>
    public void ChangeTimerFillAmount(float amount)
    {
        timerFillAmount.fillAmount = amount;
        if (amount > 0.6f)
        {
            timerFillAmount.color = Color.green;
            borderCicle.color = Color.green;
        }
        else if (amount > 0.2f)
        {
            // The Lerp factor is Time.deltaTime * 2, so per-frame calls fade gradually: at 60 fps
            // about 0.033 of the gap closes each call. The border blends from the already-updated
            // timer colour, so it runs one step ahead.
            timerFillAmount.color = Color.Lerp(timerFillAmount.color, Color.yellow, Time.deltaTime * 2f);
            borderCicle.color = Color.Lerp(timerFillAmount.color, Color.yellow, Time.deltaTime * 2f);
        }
        else
        {
            timerFillAmount.color = Color.Lerp(timerFillAmount.color, Color.red, Time.deltaTime * 2f);
            borderCicle.color = Color.Lerp(timerFillAmount.color, Color.red, Time.deltaTime * 2f);
        }
    }

    /// <summary>
    /// Deducts a stake from this seat and refreshes moneyText. The table pot is then updated with
    /// bootAmount, which is the value every caller in this class passes.
    /// </summary>
    public void UpdateTotalMoney(int money)
    {
        totalMoney -= money;
        if (!userId.Equals(PhotonNetwork.player.UserId))
        {
            if (totalMoney == 0)
            {
                moneyText.text = "₹ " + totalMoney.ToString();
            }
            else
            {
                moneyText.text = "₹ " + totalMoney.ToString("#,#");
            }
        }
        else
        {
            if (totalMoney == 0)
            {
                moneyText.text = totalMoney.ToString();
            }
            else
            {
                moneyText.text = totalMoney.ToString("#,#");
            }
        }
        CardManager.instance.table_Panel.UpdateTableMoney(bootAmount);
    }

    /// <summary>
    /// Takes the boot at round start: deducts it, shows the seat's boot and coin animation, and
    /// adds bootAmount to table_Panel.totalTableMoney.
    /// </summary>
    public void CollectBootMoney(int money)
    {
        totalMoney -= money;
        if (!userId.Equals(PhotonNetwork.player.UserId))
        {
            if (totalMoney == 0)
            {
                moneyText.text = "₹ " + totalMoney.ToString();
            }
            else
            {
                moneyText.text = "₹ " + totalMoney.ToString("#,#");
            }
        }
        else
        {
            if (totalMoney == 0)
            {
                moneyText.text = totalMoney.ToString();
            }
            else
            {
                moneyText.text = totalMoney.ToString("#,#");
            }
        }
        bootAmountText.text = bootAmount.ToString("#,#");
        coinAnim.Play();
        CardManager.instance.table_Panel.totalTableMoney += bootAmount;
        // The pot label is refreshed a second later through Invoke, so it changes after the coin
        // animation has started.
        Invoke("ShowTableAmount", 1f);
    }

    /// <summary>
    /// Writes the pot total; values of 0 or less use plain ToString because "#,#" would render 0 as
    /// empty.
    /// </summary>
    void ShowTableAmount()
    {
        if (CardManager.instance.table_Panel.totalTableMoney > 0)
        {
            CardManager.instance.table_Panel.totalTableMoneyTxt.text = CardManager.instance.table_Panel.totalTableMoney.ToString("#,#");
        }
        else
        {
            CardManager.instance.table_Panel.totalTableMoneyTxt.text = CardManager.instance.table_Panel.totalTableMoney.ToString();
        }
    }

    /// <summary>
    /// Adds winnings to the seat and refreshes the display, using the same prefix and zero rules as
    /// UpdateTotalMoney.
    /// </summary>
    public void FinalTotalMoney(int money)
    {
        totalMoney += money;
        if (!userId.Equals(PhotonNetwork.player.UserId))
        {
            if (totalMoney == 0)
            {
                moneyText.text = "₹ " + totalMoney.ToString();
            }
            else
            {
                moneyText.text = "₹ " + totalMoney.ToString("#,#");
            }
        }
        else
        {
            if (totalMoney == 0)
            {
                moneyText.text = totalMoney.ToString();
            }
            else
            {
                moneyText.text = totalMoney.ToString("#,#");
            }
        }
    }

    /// <summary>
    /// Shows CHAAL or BLIND and sets the stake. It doubles the table boot once the blind limit is
    /// reached or the cards are seen, and uses the plain boot otherwise; for example, a boot of 100
    /// gives 200 when seen and 100 when blind.
    /// </summary>
    public void StatusUpdate()
    {
        if (isSeenCards)
        {
            userStatusText.text = "CHAAL";
        }
        else
        {
            userStatusText.text = "BLIND";
        }
        statusAnim.Play();
        if (totalBlindPlayed >= Table_Panel.no_of_Blinds)
        {
            bootAmount = CardManager.instance.table_Panel.bootAmount;
            bootAmount = bootAmount + bootAmount;
        }
        else if (isSeenCards)
        {
            bootAmount = CardManager.instance.table_Panel.bootAmount;
            bootAmount = bootAmount + bootAmount;
        }
        else
        {
            bootAmount = CardManager.instance.table_Panel.bootAmount;
        }
        bootAmountText.text = bootAmount.ToString("#,#");
        coinAnim.Play();
        SoundManager.instance.coinSound.Play();
    }

    /// <summary>
    /// Marks the cards as seen and hands this panel to the throw-card panel, which works on this
    /// seat's cards.
    /// </summary>
    public void OpenCardsandThrowCard()
    {
        status = statusClicked.SeenCards;
        CardManager.instance.throwCard_Panel.user_Panel = this;
        CardManager.instance.throwCard_Panel.Open();
    }

    /// <summary>
    /// Removes the discarded card at index no from both parallel lists; four cards with no = 2
    /// leaves indexes 0, 1 and 3, renumbered 0 to 2. The index must be in range for both lists or
    /// RemoveAt throws.
    /// </summary>
    public void UpdateSeenStatus(int no)
    {
        userCardNo.RemoveAt(no);
        userPoints.RemoveAt(no);
        isSeenCards = true;

        userStatusText.text = "SEEN";
        statusAnim.Play();
        status = statusClicked.ShowGame;
    }

    /// <summary>
    /// Marks the AI seat as seen without changing its cards.
    /// </summary>
    public void UpdateAISeenStatus()
    {
        isSeenCards = true;
        
        userStatusText.text = "SEEN";
        statusAnim.Play();
        status = statusClicked.ShowGame;
    }

    /// <summary>
    /// Scores the hand as a single digit. Values below 10 count as themselves, 15 counts as 9 and
    /// anything else as 0; the three are summed and the digit sum is taken up to twice. For
    /// example, 9+9+1 = 19, then 1+9 = 10, then 1+0 = 1. At least three values are needed, or
    /// points[2] throws.
    /// </summary>
    public int CalculatePoints()
    {
        if (totalPoints != 0)
        {
            return totalPoints;
        }

        for (int i = 0; i < userPoints.Count; i++)
        {
            if (userPoints[i] < 10)
            {
                points.Add(userPoints[i]);
            }
            else if (userPoints[i] == 15)
            {
                points.Add(9);
            }
            else
            {
                points.Add(0);
            }
        }
        // The largest sum is 27, so two digit-sum passes always give one digit.
        totalPoints = points[0] + points[1] + points[2];
        string point = string.Empty + totalPoints;
        if (point.Length > 1)
        {
            totalPoints = int.Parse(point[0].ToString()) + int.Parse(point[1].ToString());
        }
        point = string.Empty + totalPoints;
        if (point.Length > 1)
        {
            totalPoints = int.Parse(point[0].ToString()) + int.Parse(point[1].ToString());
        }

        return totalPoints;
    }

    /// <summary>
    /// Treats an ace (1) as 14 and sorts userPoints high to low in place; for example, [1, 5, 12]
    /// becomes [14, 12, 5]. The change is permanent, so CalculatePoints run afterwards would score
    /// the ace as 0.
    /// </summary>
    public void HighCard()
    {
        for (int i = 0; i < userPoints.Count; i++)
        {
            if (userPoints[i].Equals(1))
            {
                userPoints[i] = 14;
            }
        }
        userPoints.Sort();
        userPoints.Reverse();
    }

    /// <summary>
    /// Sets the show/side-show image and whether the show button works for the seat whose turn it
    /// is. With more than two active players, a seen player may ask only if the nearest non-packed
    /// player before them has also seen; a blind player cannot ask. With two or fewer, the show
    /// depends only on having at least bootAmount.
    /// </summary>
    public void Sideshow()
    {
        if (isSeenCards)
        {
            if (CardManager.instance.CheckActiveUsers() > 2)
            {
                // Starts at the seat before the current one and wraps to the last seat from index
                // 0; for example, currentUser 0 among 4 seats gives previousUser 3.
                int previousUser = CardManager.instance.currentUser;
                previousUser--;
                if (previousUser < 0)
                {
                    previousUser = CardManager.instance.currentUsers.Count - 1;
                }
                CardManager.instance.table_Panel.showImage.texture = CardManager.instance.table_Panel.showTextures[0];
                for (int i = previousUser; i >= 0; i--)
                {
                    if (CardManager.instance.currentUsers[i].status != statusClicked.Packed)
                    {
                        if (CardManager.instance.currentUsers[i].isSeenCards)
                        {
                            if (totalMoney < bootAmount)
                            {
                                CardManager.instance.table_Panel.showButton.interactable = false;
                            }
                            else
                            {
                                CardManager.instance.table_Panel.showButton.interactable = true;
                            }
                        }
                        else
                        {
                            CardManager.instance.table_Panel.showButton.interactable = false;
                        }
                        return;
                    }
                    else
                    {
                        // At index 0 on a packed seat, i is set to Count so the loop's i--
                        // continues from the last seat. The method returns at the first seat that
                        // has not packed.
                        if (i.Equals(0))
                        {
                            i = CardManager.instance.currentUsers.Count;
                        }
                    }
                }
            }
            else
            {
                CardManager.instance.table_Panel.showImage.texture = CardManager.instance.table_Panel.showTextures[1];
                if (totalMoney < bootAmount)
                {
                    CardManager.instance.table_Panel.showButton.interactable = false;
                }
                else
                {
                    CardManager.instance.table_Panel.showButton.interactable = true;
                }
            }
        }
        else
        {
            if (CardManager.instance.CheckActiveUsers() > 2)
            {
                CardManager.instance.table_Panel.showImage.texture = CardManager.instance.table_Panel.showTextures[0];
                CardManager.instance.table_Panel.showButton.interactable = false;
            }
            else
            {
                CardManager.instance.table_Panel.showImage.texture = CardManager.instance.table_Panel.showTextures[1];
                if (totalMoney < bootAmount)
                {
                    CardManager.instance.table_Panel.showButton.interactable = false;
                }
                else
                {
                    CardManager.instance.table_Panel.showButton.interactable = true;
                }
            }
        }
    }

    /// <summary>
    /// Starts the turn highlight on a remote seat: name/price and ring animations plus the timer
    /// visuals.
    /// </summary>
    public void OpponentAnimation()
    {
        username_Price.Play();
        ring_1.Play();
        ring_2.Play();
        borderCicle.enabled = true;
        timerFillAmount.enabled = true;
    }

    /// <summary>
    /// Stops every turn and winner animation on this seat. Remote seats get their layout pivots
    /// back and their money text re-shown.
    /// </summary>
    public void OpponentStopAnimation()
    {
        winner.GetComponent<RawImage>().enabled = false;
        winnerEffects.GetComponent<RawImage>().enabled = false;
        winnerEffects.Stop();
        winner.Stop();
        username_Price.Stop();
        ring_1.Stop();
        ring_2.Stop();
        borderCicle.enabled = false;
        timerFillAmount.enabled = false;
        if (!userId.Equals(PhotonNetwork.player.UserId))
        {
            userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(25f, 0.5f);
            moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            moneyText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Prepares the seat whose turn begins. It vibrates for the local player if enabled, starts the
    /// timer, shows the balance, sets the stake and the blind/seen image, sets the plus and minus
    /// buttons, then updates the show button. Chaal and pack are enabled only when the balance
    /// covers the stake.
    /// </summary>
    public void TurnChange()
    {
        if (CardManager.instance.setting_Panel.isVibrate && userId.Equals(PhotonNetwork.player.UserId))
        {
            Handheld.Vibrate();
        }
        username_Price.Play();
        timerFillAmount.enabled = true;
        borderCicle.enabled = true;
        if (totalMoney == 0)
        {
            CardManager.instance.table_Panel.userTotalMoneyText.text = totalMoney.ToString();
        }
        else
        {
            CardManager.instance.table_Panel.userTotalMoneyText.text = totalMoney.ToString("#,#");
        }
        if (PhotonNetwork.player.UserId.Equals(userId))
        {
            CardManager.instance.table_Panel.userTurnAnimation.Play("TurnOpen");
        }
        bootAmount = CardManager.instance.table_Panel.bootAmount;
        CardManager.instance.table_Panel.isPlusClicked = false;
        CardManager.instance.table_Panel.plusButton.interactable = true;
        CardManager.instance.table_Panel.minusButton.interactable = false;
        // Reaching the blind limit forces the seat to seen. With more than three cards the
        // throw-card panel opens first and the stake is not doubled here; otherwise it doubles.
        // The plus button is disabled in this branch, but the check on currentBetPlus against
        // maxBetPlus below sets it again.
        if (totalBlindPlayed >= Table_Panel.no_of_Blinds)
        {
            isSeenCards = true;
            if (seenCardsObj)
            {
                seenCardsObj.SetActive(false);
            }
            if (userCardNo.Count > 3)
            {
                CardManager.instance.throwCard_Panel.user_Panel = this;
                CardManager.instance.throwCard_Panel.Open();
            }
            else
            {
                bootAmount = bootAmount + bootAmount;
            }
            CardManager.instance.table_Panel.blindImage.texture = CardManager.instance.table_Panel.blindTextures[1];
            CardManager.instance.table_Panel.plusButton.interactable = false;
        }
        else if (isSeenCards)
        {
            if (seenCardsObj)
            {
                seenCardsObj.SetActive(false);
            }
            CardManager.instance.table_Panel.blindImage.texture = CardManager.instance.table_Panel.blindTextures[1];
            bootAmount = bootAmount + bootAmount;
        }
        else
        {
            if (seenCardsObj)
            {
                seenCardsObj.SetActive(true);
            }
            CardManager.instance.table_Panel.blindImage.texture = CardManager.instance.table_Panel.blindTextures[0];
        }
        CardManager.instance.table_Panel.bootMoneyText.text = bootAmount.ToString("#,#");
        if (CardManager.instance.table_Panel.currentBetPlus >= Table_Panel.maxBetPlus)
        {
            CardManager.instance.table_Panel.plusButton.interactable = false;
        }
        else
        {
            CardManager.instance.table_Panel.plusButton.interactable = true;
        }
        Sideshow();
        // A seat that cannot cover the stake also loses the pack button, so it has no action and
        // waits for the timer.
        if (totalMoney < bootAmount)
        {
            CardManager.instance.table_Panel.chaalButton.interactable = false;
            CardManager.instance.table_Panel.plusButton.interactable = false;
            CardManager.instance.table_Panel.packButton.interactable = false;
        }
        else
        {
            CardManager.instance.table_Panel.chaalButton.interactable = true;
            CardManager.instance.table_Panel.packButton.interactable = true;
        }
    }

    /// <summary>
    /// Runs when this seat's turn timer expires. A local player is stood up and flagged with
    /// TimeOut 1. A remote seat is marked packed with "TimeOut" and removed from currentUsers.
    /// Afterwards the round ends if one active player is left, or the master client resets the
    /// turn.
    /// </summary>
    public void TurnTimeEnds()
    {
        // A throw-card panel scaled above 0.5 is treated as open and closed.
        if (CardManager.instance.throwCard_Panel.rectTransform.localScale.x > 0.5f)
        {
            CardManager.instance.throwCard_Panel.Close();
        }
        timerFillAmount.enabled = false;
        borderCicle.enabled = false;
        username_Price.Stop();
        moneyText.gameObject.SetActive(true);
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].enabled = false;
            threeCards[i].texture = CardManager.instance.cardTextures[0];
        }
        if (userId.Equals(PhotonNetwork.player.UserId))
        {
            CardManager.instance.table_Panel.userTurnAnimation.Play("TurnClose");
            CardManager.instance.nowWatching_Panel.Open();
            ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable() { { "TimeOut", 1 } };
            PhotonNetwork.player.SetCustomProperties(customProp);
            GetComponent<RawImage>().enabled = false;
            DeactivatePanels();
            seatHereObj.SetActive(true);
            inviteObj.SetActive(false);
            waitOtherPlayer.SetActive(false);
            // Removal is guarded so that a seat no longer in currentUsers does not matter.
            if (CardManager.instance.currentUsers.Contains(this))
            {
                CardManager.instance.currentUsers.Remove(this);
            }
            status = statusClicked.StandUp;
            // -1 marks that the local player has no seat index in currentUsers.
            CardManager.instance.currentUser = -1;
        }
        else
        {
            if (CardManager.instance.currentUsers.Contains(this))
            {
                CardManager.instance.currentUsers.Remove(this);
            }
            statusAnim.GetComponent<RectTransform>().offsetMin = new Vector2(0f, -55f);
            statusAnim.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -55f);
            userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(25f, 0.5f);
            moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            packed_TimeOUT_StatusText.text = "TimeOut";
            packed_TimeOUT_StatusText.enabled = true;
            profilePic.color = new Color32(255, 255, 255, 100);
            status = statusClicked.Packed;

            // Removing a seat shifts indexes, so currentUser is found again from the local
            // player's UserId. roomUsers is searched when currentUsers is empty.
            if (CardManager.instance.currentUsers.Count > 0)
            {
                for (int i = 0; i < CardManager.instance.currentUsers.Count; i++)
                {
                    if (PhotonNetwork.player.UserId.Equals(CardManager.instance.currentUsers[i].userId))
                    {
                        CardManager.instance.currentUser = i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < CardManager.instance.roomUsers.Count; i++)
                {
                    if (PhotonNetwork.player.UserId.Equals(CardManager.instance.roomUsers[i].userId))
                    {
                        CardManager.instance.currentUser = i;
                    }
                }
            }
        }
        if (CardManager.instance.CheckActiveUsers().Equals(1))
        {
            CardManager.instance.table_Panel.tableMsgObj.SetActive(false);
            if (CardManager.instance.table_Panel.currentMode == Table_Panel.gameMode.Running)
            {
                CardManager.instance.WinningPlayer();
            }
        }
        else
        {
            if (PhotonNetwork.isMasterClient && CardManager.instance.table_Panel.currentMode == Table_Panel.gameMode.Running)
            {
                PlayerCore.instance.turnManager.ResetTurn();
            }
        }
        // The master client also flags a disconnected (inactive) occupant of this seat with
        // TimeOut 1, since that client cannot set its own property.
        if (PhotonNetwork.isMasterClient && PhotonNetwork.playerList.Length>1)
        {
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                if (PhotonNetwork.playerList[i].UserId.Equals(userId) && PhotonNetwork.playerList[i].IsInactive)
                {
                    ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable() { { "TimeOut", 1 } };
                    PhotonNetwork.playerList[i].SetCustomProperties(customProp);
                }
            }
        }
    }

    /// <summary>
    /// Plays the local player's chaal: shows the stake and coin animation, closes the turn UI, and
    /// deducts bootAmount. A blind chaal adds to totalBlindPlayed, which TurnChange compares with
    /// the blind limit.
    /// </summary>
    public void TurnChaal()
    {
        bootAmountText.text = bootAmount.ToString("#,#");
        coinAnim.Play();
        statusAnim.Play();
        username_Price.Stop();
        userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(-1f, 0.55f);
        moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.55f);
        moneyText.gameObject.SetActive(true);
        timerFillAmount.enabled = false;
        borderCicle.enabled = false;
        CardManager.instance.table_Panel.userTurnAnimation.Play("TurnClose");
        UpdateTotalMoney(bootAmount);
        if (!isSeenCards)
        {
            totalBlindPlayed++;
        }
    }

    /// <summary>
    /// Closes the turn UI after the throw-card or show flow without moving money.
    /// </summary>
    public void ChaalAfterThrowCard_ShowGame()
    {
        username_Price.Stop();
        userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(-1f, 0.55f);
        moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.55f);
        moneyText.gameObject.SetActive(true);
        timerFillAmount.enabled = false;
        borderCicle.enabled = false;
    }

    /// <summary>
    /// Plays an AI chaal. The blind counter is incremented before StatusUpdate so this turn counts
    /// toward the limit; with no_of_Blinds 4, the fourth blind already doubles the stake. The money
    /// is then deducted, the action and amount are reported through aI_Player.SendTableApi, and the
    /// turn is advanced.
    /// </summary>
    public void TurnAIPlayerChaal()
    {
        bootAmountText.text = bootAmount.ToString("#,#");
        coinAnim.Play();
        username_Price.Stop();
        userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(25f, 0.5f);
        moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        moneyText.gameObject.SetActive(true);
        timerFillAmount.enabled = false;
        borderCicle.enabled = false;
        if (!isSeenCards)
        {
            totalBlindPlayed++;
        }
        StatusUpdate();
        UpdateTotalMoney(bootAmount);
        if (isSeenCards)
        {
            CardManager.instance.aI_Player.action_Type = Constants.Action_Type.chal;
        }
        else
        {
            CardManager.instance.aI_Player.action_Type = Constants.Action_Type.blind;
        }
        CardManager.instance.aI_Player.amount = bootAmount;
        CardManager.instance.aI_Player.SendTableApi();
        PlayerCore.instance.NextTurn();
    }

    /// <summary>
    /// Same as the AI chaal but reports a show action and does not advance the turn, leaving the
    /// rest of the show flow to the caller.
    /// </summary>
    public void ShowAIPlayerChaal()
    {
        bootAmountText.text = bootAmount.ToString("#,#");
        coinAnim.Play();
        username_Price.Stop();
        userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(25f, 0.5f);
        moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        moneyText.gameObject.SetActive(true);
        timerFillAmount.enabled = false;
        borderCicle.enabled = false;
        if (!isSeenCards)
        {
            totalBlindPlayed++;
        }
        StatusUpdate();
        UpdateTotalMoney(bootAmount);
        CardManager.instance.aI_Player.action_Type = Constants.Action_Type.show;
        CardManager.instance.aI_Player.amount = bootAmount;
        CardManager.instance.aI_Player.SendTableApi();
    }

    /// <summary>
    /// More than three cards means a card must be discarded before seeing, so the throw-card panel
    /// opens; otherwise the cards are revealed at once.
    /// </summary>
    public void SeeCardsPhotonClick()
    {
        if (userCardNo.Count > 3)
        {
            CardManager.instance.throwCard_Panel.user_Panel = this;
            CardManager.instance.throwCard_Panel.Open();
        }
        else
        {
            SeeCardsPhoton();
        }
    }

    /// <summary>
    /// Reveals the seat's cards and switches to the seen stake. userCardNo must have at least as
    /// many entries as threeCards.
    /// </summary>
    public void SeeCardsPhoton()
    {
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].texture = CardManager.instance.cardTextures[userCardNo[i]];
        }
        if (seenCardsObj)
        {
            seenCardsObj.SetActive(false);
        }
        isSeenCards = true;
        // If plus was clicked, the already raised stake doubles; otherwise the table boot is
        // added. For example, with a boot of 100, a blind stake of 100 becomes 200, while a raised
        // 200 becomes 400.
        if (CardManager.instance.table_Panel.isPlusClicked)
        {
            bootAmount = bootAmount + bootAmount;
        }
        else
        {
            bootAmount = bootAmount + CardManager.instance.table_Panel.bootAmount;
        }
        CardManager.instance.table_Panel.bootMoneyText.text = bootAmount.ToString("#,#");
        CardManager.instance.table_Panel.blindImage.texture = CardManager.instance.table_Panel.blindTextures[1];
        if (totalMoney < bootAmount)
        {
            CardManager.instance.table_Panel.chaalButton.interactable = false;
        }
        else
        {
            CardManager.instance.table_Panel.chaalButton.interactable = true;
        }
        userStatusText.text = "SEEN";
        statusAnim.Play();
        Sideshow();
    }

    /// <summary>
    /// Pays the show stake and sets isShowClicked; the result is handled elsewhere.
    /// </summary>
    public void ShowGamePhoton()
    {
        bootAmountText.text = bootAmount.ToString("#,#");
        coinAnim.Play();
        username_Price.Stop();
        userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(-1f, 0.55f);
        moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.55f);
        moneyText.gameObject.SetActive(true);
        isShowClicked = true;
        UpdateTotalMoney(bootAmount);
    }

    /// <summary>
    /// Turns the card images to the seat's real cards without enabling the images; the caller must
    /// have them visible.
    /// </summary>
    public void ShowCards()
    {
        if (seenCardsObj)
        {
            seenCardsObj.SetActive(false);
        }
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].texture = CardManager.instance.cardTextures[userCardNo[i]];
        }
    }

    /// <summary>
    /// Reveals cards only on a non-local seat, so the local player's cards are left as they are.
    /// </summary>
    public void ShowAICards()
    {
        if (seenCardsObj)
        {
            seenCardsObj.SetActive(false);
        }
        if (!userId.Equals(PhotonNetwork.player.UserId))
        {
            for (int i = 0; i < threeCards.Length; i++)
            {
                threeCards[i].texture = CardManager.instance.cardTextures[userCardNo[i]];
            }
        }
    }

    /// <summary>
    /// Packs this seat after a local action: fades the picture, shows "Packed", hides the cards and
    /// closes the turn UI. If one active player remains the round is won; otherwise currentUser is
    /// found again because the active order changed.
    /// </summary>
    public void PackPhotonPlayer()
    {
        timerFillAmount.enabled = false;
        borderCicle.enabled = false;
        username_Price.Stop();
        moneyText.gameObject.SetActive(true);
        userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(-1f, 0.55f);
        moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.55f);
        if (seenCardsObj)
        {
            seenCardsObj.SetActive(false);
        }
        profilePic.color = new Color32(255, 255, 255, 100);
        status = statusClicked.Packed;
        packed_TimeOUT_StatusText.text = "Packed";
        packed_TimeOUT_StatusText.enabled = true;
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].enabled = false;
            threeCards[i].texture = CardManager.instance.cardTextures[0];
        }
        if (!userId.Equals(PhotonNetwork.player.UserId))
        {
            statusAnim.GetComponent<RectTransform>().offsetMin = new Vector2(0f, -55f);
            statusAnim.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -55f);
            userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(25f, 0.5f);
            moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        }
        if (CardManager.instance.CheckActiveUsers().Equals(1))
        {
            CardManager.instance.WinningPlayer();
        }
        else
        {
            for (int i = 0; i < CardManager.instance.currentUsers.Count; i++)
            {
                if (PhotonNetwork.player.UserId.Equals(CardManager.instance.currentUsers[i].userId))
                {
                    CardManager.instance.currentUser = i;
                }
            }
        }
    }

    /// <summary>
    /// Same packing as PackPhotonPlayer for a pack received from another client, but currentUser is
    /// not recomputed.
    /// </summary>
    public void PackPhotonEvent()
    {
        timerFillAmount.enabled = false;
        borderCicle.enabled = false;
        username_Price.Stop();
        moneyText.gameObject.SetActive(true);
        userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(-1f, 0.55f);
        moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.55f);
        if (seenCardsObj)
        {
            seenCardsObj.SetActive(false);
        }
        profilePic.color = new Color32(255, 255, 255, 100);
        status = statusClicked.Packed;
        packed_TimeOUT_StatusText.text = "Packed";
        packed_TimeOUT_StatusText.enabled = true;
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].enabled = false;
            threeCards[i].texture = CardManager.instance.cardTextures[0];
        }
        if (!userId.Equals(PhotonNetwork.player.UserId))
        {
            statusAnim.GetComponent<RectTransform>().offsetMin = new Vector2(0f, -55f);
            statusAnim.GetComponent<RectTransform>().offsetMax = new Vector2(0f, -55f);
            userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(25f, 0.5f);
            moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        }
        if (CardManager.instance.CheckActiveUsers().Equals(1))
        {
            CardManager.instance.WinningPlayer();
        }
    }

    /// <summary>
    /// Deducts this seat's stake, then lets CardManager settle the side show that removes a player.
    /// </summary>
    public void KickPhotonPlayer()
    {
        UpdateTotalMoney(bootAmount);
        if (seenCardsObj)
        {
            seenCardsObj.SetActive(false);
        }
        CardManager.instance.KickOutPlayerSideShow();
    }

    /// <summary>
    /// Marks the seat packed visually and in status only; the cards, timer and round end are left
    /// to the caller.
    /// </summary>
    public void PackPlayer()
    {
        if (seenCardsObj)
        {
            seenCardsObj.SetActive(false);
        }
        profilePic.color = new Color32(255, 255, 255, 100);
        status = statusClicked.Packed;
        packed_TimeOUT_StatusText.text = "Packed";
        packed_TimeOUT_StatusText.enabled = true;
    }

    /// <summary>
    /// The details panel must have its target seat before ShowDetails reads it.
    /// </summary>
    public void UserProfileClick()
    {
        CardManager.instance.userDetails_Panel.user_Panel = this;
        CardManager.instance.userDetails_Panel.ShowDetails();
        CardManager.instance.userDetails_Panel.Open();
    }

    /// <summary>
    /// Starts the seat-here balance check by name, so SeatHere runs only after the server answers.
    /// </summary>
    public void SeatCheckMoneyClick()
    {
        StartCoroutine("SeatGet_Money");
    }

    /// <summary>
    /// Checks the local user's server balance against CardManager.bootAmount before seating. A low
    /// balance opens the not-enough-balance panel; otherwise SeatHere runs. The loading panel is
    /// closed on every path.
    /// </summary>
    IEnumerator SeatGet_Money()
    {
        CardManager.instance.smallLoading_Panel.loadingString = "Checking your current balance !";
        CardManager.instance.smallLoading_Panel.Open();

        WWWForm form = new WWWForm();
        form.AddField("c_key", "YOUR_CONSUMER_KEY");
        form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
        form.AddField("user_id", UserProfile.Instance.loginUserID);

        using UnityWebRequest www = UnityWebRequest.Post("https://game-api.example/wservice/v0.1/get_money_by_user.php", form);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            CardManager.instance.smallLoading_Panel.Close();
        }
        else
        {
            JSON_Object getBalance = new JSON_Object(www.downloadHandler.text);
            JSON_Object response = new JSON_Object(getBalance.getString("response"));
            string type = response.getString("type");
            JSON_Object responseData = new JSON_Object(response.getString("responseData"));
            string userBalance = responseData.getString("user_balance");

            if (type.Equals("True"))
            {
                // The fetched balance is stored on UserProfile, not on this panel; this seat's
                // totalMoney is filled later by Get_Money.
                UserProfile.Instance.totalMoney = int.Parse(userBalance);
                if (UserProfile.Instance.totalMoney < CardManager.instance.bootAmount)
                {
                    CardManager.instance.smallLoading_Panel.Close();
                    CardManager.instance.enoughBalancePanel.Open();
                }
                else
                {
                    CardManager.instance.smallLoading_Panel.Close();
                    SeatHere();
                }
            }
            else
            {
                Debug.Log(response.getString("responseMsg"));
                CardManager.instance.smallLoading_Panel.Close();
            }
        }
    }

    /// <summary>
    /// Seats the local player here. Identity comes from the player's Photon custom properties
    /// userLoginId, fbID and profileURL, which must be present. The seat is filled through
    /// JoinPlayerRoom, and TimeOut 0 and StandUp 2 are published.
    /// </summary>
    public void SeatHere()
    {
        gameObject.name = PhotonNetwork.player.NickName;
        userLoginId = PhotonNetwork.player.CustomProperties["userLoginId"].ToString();
        userId = PhotonNetwork.player.UserId;
        fbUSerID = PhotonNetwork.player.CustomProperties["fbID"].ToString();
        profileURL = PhotonNetwork.player.CustomProperties["profileURL"].ToString();
        JoinPlayerRoom();
        seatHereObj.SetActive(false);

        ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable() { { "TimeOut", 0 } };
        PhotonNetwork.player.SetCustomProperties(customProp);
        customProp = new ExitGames.Client.Photon.Hashtable() { { "StandUp", 2 } };
        PhotonNetwork.player.SetCustomProperties(customProp);
        // With more than one room user and no running round, a 10-second start is begun:
        // BeginAIGame in AI mode, otherwise BeginGame only if no new round is already pending.
        if (CardManager.instance.roomUsers.Count > 1 && CardManager.instance.table_Panel.currentMode != Table_Panel.gameMode.Running)
        {
            if (CardManager.instance.aI_Player.aiPlayerMode)
            {
                CardManager.instance.table_Panel.winText.text = string.Empty;
                CardManager.instance.table_Panel.currentMode = Table_Panel.gameMode.Start;
                CardManager.instance.table_Panel.timer = 10f;
                CardManager.instance.table_Panel.StartCoroutine("BeginAIGame");
            }
            else if (!CardManager.instance.table_Panel.newRound)
            {
                CardManager.instance.table_Panel.winText.text = string.Empty;
                CardManager.instance.table_Panel.currentMode = Table_Panel.gameMode.Start;
                CardManager.instance.table_Panel.timer = 10f;
                CardManager.instance.table_Panel.StartCoroutine("BeginGame");
            }
        }
        // Joining during a running round seats the player as packed, with a wait message until the
        // next round.
        if (CardManager.instance.table_Panel.currentMode == Table_Panel.gameMode.Running)
        {
            CardManager.instance.table_Panel.winText.text = "Wait for the Next Round !";
            CardManager.instance.table_Panel.tableMsgObj.SetActive(true);
            if (seenCardsObj)
            {
                seenCardsObj.SetActive(false);
            }
            profilePic.color = new Color32(255, 255, 255, 100);
            status = statusClicked.Packed;
            packed_TimeOUT_StatusText.text = "Packed";
            packed_TimeOUT_StatusText.enabled = true;
        }
        // A lone non-AI player in the room sets aI_Player.noPlayersInRoom.
        if (PhotonNetwork.room.PlayerCount.Equals(1) && !CardManager.instance.aI_Player.aiPlayerMode)
        {
            CardManager.instance.aI_Player.noPlayersInRoom = true;
        }
    }

    /// <summary>
    /// Seats a remote player who sat down again on this client, copying identity from the given
    /// Photon player. If a round is running they are shown packed until it ends.
    /// </summary>
    public void SeatUserAfterStandUp(PhotonPlayer photonPlayer)
    {
        gameObject.name = photonPlayer.NickName;
        userLoginId = photonPlayer.CustomProperties["userLoginId"].ToString();
        userId = photonPlayer.UserId;
        fbUSerID = photonPlayer.CustomProperties["fbID"].ToString();
        profileURL = photonPlayer.CustomProperties["profileURL"].ToString();
        JoinPlayerRoom();
        if (CardManager.instance.table_Panel.currentMode == Table_Panel.gameMode.Running)
        {
            profilePic.color = new Color32(255, 255, 255, 100);
            status = statusClicked.Packed;
            packed_TimeOUT_StatusText.text = "Packed";
            packed_TimeOUT_StatusText.enabled = true;
        }
    }

    /// <summary>
    /// Clears a seat whose player timed out before a new game began and shows the waiting prompt.
    /// If only one active player is left and a new round was pending, the pending BeginGame is
    /// stopped and the table goes back to Init.
    /// </summary>
    public void TimeOutPlayerAfterNewGameBegins()
    {
        if (CardManager.instance.currentUsers.Contains(this))
        {
            CardManager.instance.currentUsers.Remove(this);
        }
        DeactivatePanels();
        seatHereObj.SetActive(false);
        inviteObj.SetActive(false);
        waitOtherPlayer.SetActive(true);
        status = statusClicked.StandUp;
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].enabled = false;
            threeCards[i].texture = CardManager.instance.cardTextures[0];
        }
        if (CardManager.instance.CheckActiveUsers().Equals(1))
        {
            if (CardManager.instance.table_Panel.newRound)
            {
                CardManager.instance.table_Panel.newRound = false;
                CardManager.instance.table_Panel.currentMode = Table_Panel.gameMode.Init;
                CardManager.instance.table_Panel.StopCoroutine("BeginGame");
            }
            CardManager.instance.table_Panel.tableMsgObj.SetActive(false);
        }
    }

    /// <summary>
    /// Stands the local player up and shows the seat-here prompt. If only one player stays active,
    /// a pending round is cancelled outside AI mode and a running round is won. Otherwise the turn
    /// is reset when the leaving seat held it.
    /// </summary>
    public void StandUp()
    {
        // The index is read before removal, since the comparison with turnManager.Turn - 1 needs
        // the seat's old position.
        int index = CardManager.instance.currentUsers.IndexOf(this);
        if (CardManager.instance.currentUsers.Contains(this))
        {
            CardManager.instance.currentUsers.Remove(this);
        }
        DeactivatePanels();
        seatHereObj.SetActive(true);
        inviteObj.SetActive(false);
        waitOtherPlayer.SetActive(false);
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].enabled = false;
            threeCards[i].texture = CardManager.instance.cardTextures[0];
        }
        status = statusClicked.StandUp;
        if (CardManager.instance.CheckActiveUsers().Equals(1))
        {
            if (!CardManager.instance.aI_Player.aiPlayerMode && CardManager.instance.table_Panel.newRound)
            {
                CardManager.instance.table_Panel.newRound = false;
                CardManager.instance.table_Panel.currentMode = Table_Panel.gameMode.Init;
                CardManager.instance.table_Panel.StopCoroutine("BeginGame");
            }
            CardManager.instance.table_Panel.tableMsgObj.SetActive(false);
            if (CardManager.instance.table_Panel.currentMode == Table_Panel.gameMode.Running)
            {
                CardManager.instance.WinningPlayer();
            }
        }
        else
        {
            if (CardManager.instance.table_Panel.currentMode == Table_Panel.gameMode.Running && index.Equals(PlayerCore.instance.turnManager.Turn-1))
            {
                PlayerCore.instance.turnManager.ResetTurn();
            }
        }
        // Clears the local player's seat index after standing up.
        CardManager.instance.currentUser = -1;
    }

    /// <summary>
    /// Stands the seat up after a reconnect. It cancels a pending round when one player is left,
    /// but does not end a running round or reset the turn.
    /// </summary>
    public void StandUpAfterReconnect()
    {
        if (CardManager.instance.currentUsers.Contains(this))
        {
            CardManager.instance.currentUsers.Remove(this);
        }
        DeactivatePanels();
        seatHereObj.SetActive(true);
        inviteObj.SetActive(false);
        waitOtherPlayer.SetActive(false);
        status = statusClicked.StandUp;
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].enabled = false;
            threeCards[i].texture = CardManager.instance.cardTextures[0];
        }
        if (CardManager.instance.CheckActiveUsers().Equals(1))
        {
            if (!CardManager.instance.aI_Player.aiPlayerMode && CardManager.instance.table_Panel.newRound)
            {
                CardManager.instance.table_Panel.newRound = false;
                CardManager.instance.table_Panel.currentMode = Table_Panel.gameMode.Init;
                CardManager.instance.table_Panel.StopCoroutine("BeginGame");
            }
            CardManager.instance.table_Panel.tableMsgObj.SetActive(false);
        }
    }

    /// <summary>
    /// Frees a seat vacated by another player, showing the waiting prompt instead of seat-here. If
    /// one active player remains during a running round, that player wins.
    /// </summary>
    public void StandUpforOtherPlayers()
    {
        if (CardManager.instance.currentUsers.Contains(this))
        {
            CardManager.instance.currentUsers.Remove(this);
        }
        DeactivatePanels();
        seatHereObj.SetActive(false);
        inviteObj.SetActive(false);
        waitOtherPlayer.SetActive(true);
        status = statusClicked.StandUp;
        for (int i = 0; i < threeCards.Length; i++)
        {
            threeCards[i].enabled = false;
            threeCards[i].texture = CardManager.instance.cardTextures[0];
        }
        if (CardManager.instance.CheckActiveUsers().Equals(1))
        {
            CardManager.instance.table_Panel.tableMsgObj.SetActive(false);
            if (CardManager.instance.table_Panel.currentMode == Table_Panel.gameMode.Running)
            {
                CardManager.instance.WinningPlayer();
            }
        }
    }
}
