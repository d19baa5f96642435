/*
 * Adds a server-registered bot opponent to a public table once the master client has waited alone
 * for waitTimer seconds, and then plays that bot's turns. FixedUpdate counts down while
 * noPlayersInRoom is set and starts RegisterBot. RegisterBot posts a random stake to the web
 * service and, on success, picks a name and picture and calls CreateAIPlayer, which seats the bot
 * through CardManager and sets the room's AIMode. MakeTurnChaal makes up to two chaal moves before
 * ShowGame. SendTableAction reports action_Type and amount for the current table and round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public class AI_Player : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so this holds only the most recently awakened instance.
    /// </summary>
    public static AI_Player instance;

    public string[] currentSeats;
    public string seats;
    public int seatNo;

    public bool aiPlayerMode;
    public bool privateGame;
    public string user_Id;
    public string userName;
    public int totalMoney;
    public float waitTimer = 10;
    /// <summary>
    /// True while the table waits for an opponent. It is cleared when a bot request starts and set
    /// again if the request fails, so FixedUpdate retries after another full waitTimer.
    /// </summary>
    public bool noPlayersInRoom = true;
    float timer;
    public User_Panel ai_Panel;

    public string[] aiPlayerName;
    public Texture2D[] profilePics;
    public Texture2D profilePic;

    void Awake()
    {
        instance = this;
        timer = waitTimer;

        // A room hidden from the lobby counts as private, and a private game never gets a bot.
        if (!PhotonNetwork.room.IsVisible)
        {
            privateGame = true;
        }
    }

    void FixedUpdate()
    {
        if (privateGame)
        {
            return;
        }
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        if (!noPlayersInRoom)
        {
            // While someone is present the countdown is held at its full value, so each new wait
            // starts again from waitTimer.
            timer = waitTimer;
            return;
        }
        timer -= Time.deltaTime;
        if(timer <= 0)
        {
            // Cleared before the request so the coroutine starts once rather than on every physics
            // step while the web call runs.
            noPlayersInRoom = false;
            timer = waitTimer;
            StartCoroutine("RegisterBot");
        }
    }

    IEnumerator RegisterBot()
    {
        // Integer Random.Range excludes its maximum, so the stake lies in [potLimit/2, potLimit).
        // For example, potLimit 1000 gives a stake from 500 to 999.
        int minMoney = CardManager.instance.table_Panel.potLimit / 2;
        totalMoney = Random.Range(minMoney, CardManager.instance.table_Panel.potLimit);

        WWWForm form = new WWWForm();

        form.AddField("c_key", "YOUR_CONSUMER_KEY");
        form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
        form.AddField("amount", totalMoney);

        using UnityWebRequest www = UnityWebRequest.Post("https://cardgame.example/wservice/v0.1/register_bot.php", form);

        yield return www.SendWebRequest();

        // On any failure the flag is restored, so the countdown runs again.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            noPlayersInRoom = true;
        }
        else
        {
            JSON_Object jSON_Object = new JSON_Object(www.downloadHandler.text);
            // The reply nests JSON as strings (response, then responseData), so each level is
            // parsed again.
            JSON_Object response = new JSON_Object(jSON_Object.getString("response"));
            string type = response.getString("type");
            string responseMsg = response.getString("responseMsg");

            if (type.Equals("True"))
            {
                JSON_Object responseData = new JSON_Object(response.getString("responseData"));
                user_Id = responseData.getString("user_id");
                // The index is 0 to 8, so aiPlayerName and profilePics need at least nine entries.
                // Sharing one index keeps each name paired with its picture.
                var random_Id = Random.Range(0, 9);
                userName = aiPlayerName[random_Id];
                profilePic = profilePics[random_Id];
                CreateAIPlayer();
                Debug.Log(responseMsg);
            }
            else
            {
                Debug.Log(responseMsg);
                noPlayersInRoom = true;
            }
        }
    }

    public void CreateAIPlayer()
    {
        // The room's comma-separated seat list is read before CardManager adds the bot.
        seats = PhotonNetwork.room.CustomProperties["SeatingArrangement"] as string;

        currentSeats = seats.Split(","[0]);

        CardManager.instance.AddAIPlayer();
        CardManager.instance.table_Panel.currentMode = Table_Panel.gameMode.Start;
        CardManager.instance.table_Panel.StartCoroutine("BeginAIGame");
        aiPlayerMode = true;
        // Publishing AIMode 1 as a room property lets every client see bot mode; rooms are created
        // with AIMode 0.
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable() { { "AIMode", 1 } };
        PhotonNetwork.room.SetCustomProperties(hash);
    }

    /// <summary>
    /// Cuts the bot's four cards to three. The first card with a point value above 9 is dropped; if
    /// none exists, a random card is dropped. The same index is always removed from userPoints and
    /// userCardNo so the two lists stay aligned.
    /// </summary>
    public void RemoveFourthCard()
    {
        if (ai_Panel.userPoints.Count == 4)
        {
            if (ai_Panel.userPoints.Count == 4)
            {
                for (int i = 0; i < ai_Panel.userPoints.Count; i++)
                {
                    if (ai_Panel.userPoints[i] > 9)
                    {
                        ai_Panel.userPoints.RemoveAt(i);
                        ai_Panel.userCardNo.RemoveAt(i);
                        break;
                    }
                }
            }
            if (ai_Panel.userPoints.Count == 4)
            {
                var id = Random.Range(0, 4);
                if (id == 4)
                {
                    id = Random.Range(0, 3);
                }
                ai_Panel.userPoints.RemoveAt(id);
                ai_Panel.userCardNo.RemoveAt(id);
            }
        }
    }

    /// <summary>
    /// Number of chaal moves the bot has made in the current sequence. It returns to 0 whenever the
    /// bot shows.
    /// </summary>
    public int counter;

    IEnumerator MakeTurnChaal(float timerWait)
    {
        // On the second call the bot first marks its cards as seen.
        if (counter == 1)
        {
            CardManager.instance.currentUsers[1].UpdateAISeenStatus();
        }
        if (PhotonNetwork.playerList.Length >= 2)
        {
            if (counter >= 1)
            {
                ShowGame();
                StopCoroutine("MakeTurnChaal");
            }
        }
        // The bot waits timerWait seconds before it acts.
        yield return new WaitForSeconds(timerWait);
        if (PhotonNetwork.playerList.Length >= 2)
        {
            if (counter >= 1)
            {
                ShowGame();
                counter = 0;
            }
        }
        else if (counter < 2)
        {
            // With only the bot and one player, counter 0 and 1 each play a chaal and counter 2
            // shows. The calls run: chaal, chaal after seeing, show.
            CardManager.instance.currentUsers[1].TurnAIPlayerChaal();
            counter++;
        }
        else
        {
            ShowGame();
            counter = 0;
        }
        StopCoroutine("MakeTurnChaal");
    }

    void ShowGame()
    {
        // Announces the bot's show. If the local player (currentUsers[0]) has seen cards, the
        // table is revealed and the turn ended. Otherwise the turn passes and, when the throw-card
        // panel is collapsed (scale below 0.5), it opens for that player with isShowClicked set.
        CardManager.instance.table_Panel.tableMsgObj.SetActive(true);
        CardManager.instance.table_Panel.winText.text = userName + " has show the game !";
        CardManager.instance.currentUsers[1].ShowAIPlayerChaal();

        if (CardManager.instance.currentUsers[0].isSeenCards)
        {
            CardManager.instance.ShowTable();
            PlayerCore.instance.turnManager.EndTurn();
        }
        else
        {
            PlayerCore.instance.NextTurn();

            if (CardManager.instance.throwCard_Panel.rectTransform.localScale.x < 0.5f)
            {
                CardManager.instance.throwCard_Panel.user_Panel = CardManager.instance.currentUsers[0];
                CardManager.instance.throwCard_Panel.isShowClicked = true;
                CardManager.instance.throwCard_Panel.Open();
            }
        }
    }

    //API CALL

    [Header("TableActionAPI")]
    public Constants.Action_Type action_Type;
    public int amount;

    public void SendTableApi()
    {
        // Set action_Type and amount before calling, because the coroutine reads them when it
        // runs.
        StartCoroutine("SendTableAction");
    }

    IEnumerator SendTableAction()
    {
        WWWForm form = new WWWForm();

        form.AddField("c_key", "YOUR_CONSUMER_KEY");
        form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
        form.AddField("user_id", user_Id);
        form.AddField("table_id", UserProfile.Instance.tableId);
        form.AddField("round_unique_id", CardManager.instance.round_Id);
        form.AddField("amount", amount.ToString());
        form.AddField("action_type", action_Type.ToString());

        using UnityWebRequest www = UnityWebRequest.Post("https://cardgame.example/wservice/v0.1/table_action.php", form);

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            JSON_Object jSON_Object = new JSON_Object(www.downloadHandler.text);
            JSON_Object response = new JSON_Object(jSON_Object.getString("response"));
            string type = response.getString("type");
            string responseMsg = response.getString("responseMsg");

            // Both outcomes only log the message, so nothing else depends on the reply.
            if (type.Equals("True"))
            {
                Debug.Log(responseMsg);
            }
            else
            {
                Debug.Log(responseMsg);
            }
        }
    }
}
