/*
 * Drives the table screen for the local seat. It counts down to each round, builds the list of
 * seated players from the room, sends ready, round-start and pack events over Photon, and passes
 * bet, show and pack presses on to the shared CardManager. Most state lives on
 * CardManager.instance (roomUsers, currentUsers, the currentUser index and the AI player), and
 * these methods read and rewrite it in place. A round starts from BeginNextRound, which clears the
 * last round's users and then starts BeginGame for networked play or BeginAIGame when the AI
 * player is seated. Both count timer down once per second before filling currentUsers. ResetAll
 * runs on CardManager.reset while the panel is enabled, and the pot total is shown one second
 * after each change.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Table_Panel : MonoBehaviour
{
    [Header("Texts")]
    public Text totalTableMoneyTxt;
    public Text winText;
    public Text bootMoneyText;
    [Header("UserDetails")]
    public Text userNameText;
    public Text userTotalMoneyText;

    [Header("Buttons")]
    public Button plusButton;
    public Button minusButton, showButton, chaalButton, packButton;
    [Header("RawImage")]
    public RawImage showImage;
    public RawImage blindImage;


    [Header("Textures")]
    public Texture[] showTextures;
    public Texture[] blindTextures;

    [Header("TableMode")]
    public gameMode currentMode;

    [Header("TableValues")]
    public int bootAmount = 50;
    /// <summary>
    /// Seconds left in the pre-round countdown. ResetAll sets it to 10, and each round coroutine
    /// lowers it by one per second.
    /// </summary>
    public float timer;
    public int potLimit = 50000;
    public float chaalTimer = 10f;
    public int totalTableMoney;
    public const int no_of_Blinds = 4;
    /// <summary>
    /// Used here as the number of times the boot is doubled. The info popup uses it as an inclusive
    /// loop bound, so it doubles once more.
    /// </summary>
    public const int maxBetPlus = 6;
    public int currentBetPlus;

    [Header("Extra")]
    public bool newRound;
    /// <summary>
    /// Set by PlusBootClick and cleared by MinusBootClick and ResetAll. When it is set, BlindClick
    /// and ShowClick call SetBootAmount before they read the stake.
    /// </summary>
    public bool isPlusClicked;
    /// <summary>
    /// Stops SplitCards from dealing twice in one round. Only ResetAll clears it.
    /// </summary>
    bool isSplit;
    public GameObject tableMoneyObj;
    public GameObject tableMsgObj;
    public GameObject userMoneyObj;
    /// <summary>
    /// Shared by CameraClick and GetPhoto, because GetPhoto runs one second later and needs the
    /// same name.
    /// </summary>
    private string filename;
    private string path;
    public Texture2D shareTexture;


    [Header("Animation")]
    public Animation userTurnAnimation;
    public Animation tableCoinAnimation, tableCommissionCoinAnimation, captureAnimation, throwCardAnimation;

    public enum gameMode { Init, Start, Running, Pause, Stop }

    /// <summary>
    /// The subscription exists only while the panel is enabled, and OnDisable removes it. A
    /// disabled panel is therefore not reset by CardManager.
    /// </summary>
    void OnEnable()
    {
        CardManager.reset += ResetAll;
    }

    void OnDisable()
    {
        CardManager.reset -= ResetAll;
    }

    /// <summary>
    /// Doubles the boot maxBetPlus times. For example, a boot of 50 becomes 50 × 2^6 = 3,200.
    /// </summary>
    int CalculateMaxBetValue()
    {
        int maxBet = bootAmount;
        for (int i = 0; i < maxBetPlus; i++)
        {
            maxBet += maxBet;
        }
        return maxBet;
    }

    /// <summary>
    /// Puts the table fields back to their start values for a fresh round. bootAmount is read again
    /// from CardManager, so a stake set there takes effect here, and the pot and message objects
    /// are hidden.
    /// </summary>
    public void ResetAll()
    {
        currentMode = gameMode.Init;
        isSplit = false;
        timer = 10f;
        bootAmount = CardManager.instance.bootAmount;
        totalTableMoney = 0;
        currentBetPlus = 0;
        isPlusClicked = false;
        tableMoneyObj.SetActive(false);
        tableMsgObj.SetActive(false);
    }

    /// <summary>
    /// For each Photon player other than the local one whose TimeOut property is 1, finds every
    /// roomUsers panel with the same user id and times it out for the new game. Players without the
    /// key are skipped.
    /// </summary>
    void CheckPlayersTimeOutStatus()
    {
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i].CustomProperties.ContainsKey("TimeOut"))
            {
                // Equals on the boxed property value matches only when the value was stored as the
                // int 1.
                if (PhotonNetwork.playerList[i].CustomProperties["TimeOut"].Equals(1))
                {
                    if (!PhotonNetwork.playerList[i].UserId.Equals(PhotonNetwork.player.UserId))
                    {
                        for (int j = 0; j < CardManager.instance.roomUsers.Count; j++)
                        {
                            if (CardManager.instance.roomUsers[j].userId.Equals(PhotonNetwork.playerList[i].UserId))
                            {
                                CardManager.instance.roomUsers[j].TimeOutPlayerAfterNewGameBegins();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Networked countdown before a round. Each second it shows the timer. At zero it resets
    /// players, shows the pot, copies every roomUsers entry that is not standing up into
    /// currentUsers, finds the local index, stops the dealer animations and counts a hand played
    /// for each user. One second later it broadcasts the local player's ready status.
    /// </summary>
    IEnumerator BeginGame()
    {
        newRound = true;
        totalTableMoneyTxt.enabled = false;
        tableMsgObj.SetActive(true);
        CheckPlayersTimeOutStatus();
        CardManager.instance.D_Animation();
        if (PhotonNetwork.isMasterClient)
        {
            // Only the master client starts GetUniqueRoundId, so it runs on one client per room.
            CardManager.instance.StartCoroutine(nameof(CardManager.instance.GetUniqueRoundId));
        }
        while (true)
        {
            winText.text = "New Round will begin in " + timer + " Seconds !";
            if (timer <= 0f)
            {
                CardManager.instance.ResetPlayers();
                if (totalTableMoney > 0)
                {
                    // The "#,#" format prints nothing for zero, so a total that is not positive
                    // uses plain ToString and shows as 0.
                    totalTableMoneyTxt.text = totalTableMoney.ToString("#,#");
                }
                else
                {
                    totalTableMoneyTxt.text = totalTableMoney.ToString();
                }
                totalTableMoneyTxt.enabled = true;
                // currentUsers is appended to, not replaced. BeginNextRound clears it before it
                // starts this countdown.
                for (int i = 0; i < CardManager.instance.roomUsers.Count; i++)
                {
                    if (CardManager.instance.roomUsers[i].status != User_Panel.statusClicked.StandUp)
                    {
                        CardManager.instance.currentUsers.Add(CardManager.instance.roomUsers[i]);
                    }
                }
                // If the local player is not found, currentUser keeps its value from before.
                for (int i = 0; i < CardManager.instance.currentUsers.Count; i++)
                {
                    if (PhotonNetwork.player.UserId.Equals(CardManager.instance.currentUsers[i].userId))
                    {
                        CardManager.instance.currentUser = i;
                    }
                }
                for (int i = 0; i < CardManager.instance.currentUsers.Count; i++)
                {
                    CardManager.instance.currentUsers[i].dObj.GetComponent<Animation>().Stop();
                    CardManager.instance.currentUsers[i].dObj.transform.localScale = Vector3.one;
                }
                for (int i = 0; i < CardManager.instance.currentUsers.Count; i++)
                {
                    CardManager.instance.currentUsers[i].handsPlay++;
                }

                winText.text = "Waiting for Players to be Ready !";
                yield return new WaitForSeconds(1f);

                // StandUp and TimeOut are read straight from the local player's properties, so
                // both keys must already be set. A player who stood up or timed out sends no ready
                // status.
                if (!PhotonNetwork.player.CustomProperties["StandUp"].Equals(1))
                {
                    if (!PhotonNetwork.player.CustomProperties["TimeOut"].Equals(1))
                    {
                        CardManager.instance.currentUsers[CardManager.instance.currentUser].status = User_Panel.statusClicked.IsReady;
                        // Event 7 carries the user id and the IsReady status to every client, the
                        // sender included.
                        byte eventCode = 7;
                        object[] content = new object[] { CardManager.instance.currentUsers[CardManager.instance.currentUser].userId, CardManager.instance.currentUsers[CardManager.instance.currentUser].status };
                        bool reliable = true;
                        var receivers = new RaiseEventOptions { Receivers = ReceiverGroup.All };
                        PhotonNetwork.RaiseEvent(eventCode, content, reliable, receivers);
                    }
                }
                newRound = false;
                // BeginNextRound starts this coroutine by its string name, so stopping it by name
                // works. Execution still reaches the yield below, after which the coroutine is not
                // resumed, so timer is not lowered again.
                StopCoroutine(nameof(BeginGame));
            }
            yield return new WaitForSeconds(1f);
            timer--;
        }
    }

    /// <summary>
    /// Countdown for a table with the AI player. It works like BeginGame but skips the timeout
    /// check and sends no ready event. At zero it marks the first two seats ready directly, builds
    /// currentUsers the same way, starts StartAIGame, and has the AI player send the boot action
    /// for bootAmount with its counter reset to 0.
    /// </summary>
    IEnumerator BeginAIGame()
    {
        newRound = true;
        totalTableMoneyTxt.enabled = false;
        tableMsgObj.SetActive(true);
        CardManager.instance.D_Animation();
        if (PhotonNetwork.isMasterClient)
        {
            CardManager.instance.StartCoroutine(nameof(CardManager.instance.GetUniqueRoundId));
        }
        while (true)
        {
            winText.text = "New Round will begin in " + timer + " Seconds !";
            if (timer <= 0f)
            {
                newRound = false;
                CardManager.instance.ResetPlayers();
                if (totalTableMoney > 0)
                {
                    totalTableMoneyTxt.text = totalTableMoney.ToString("#,#");
                }
                else
                {
                    totalTableMoneyTxt.text = totalTableMoney.ToString();
                }
                totalTableMoneyTxt.enabled = true;
                tableMoneyObj.SetActive(true);
                // Needs at least two entries in roomUsers. Both first seats are forced ready, so
                // they are always added to currentUsers below.
                CardManager.instance.roomUsers[0].status = User_Panel.statusClicked.IsReady;
                CardManager.instance.roomUsers[1].status = User_Panel.statusClicked.IsReady;
                for (int i = 0; i < CardManager.instance.roomUsers.Count; i++)
                {
                    if (CardManager.instance.roomUsers[i].status != User_Panel.statusClicked.StandUp)
                    {
                        CardManager.instance.currentUsers.Add(CardManager.instance.roomUsers[i]);
                    }
                }
                for (int i = 0; i < CardManager.instance.currentUsers.Count; i++)
                {
                    if (PhotonNetwork.player.UserId.Equals(CardManager.instance.currentUsers[i].userId))
                    {
                        CardManager.instance.currentUser = i;
                    }
                }
                for (int i = 0; i < CardManager.instance.currentUsers.Count; i++)
                {
                    CardManager.instance.currentUsers[i].dObj.GetComponent<Animation>().Stop();
                    CardManager.instance.currentUsers[i].dObj.transform.localScale = Vector3.one;
                }
                for (int i = 0; i < CardManager.instance.currentUsers.Count; i++)
                {
                    CardManager.instance.currentUsers[i].handsPlay++;
                }
                CardManager.instance.StartCoroutine(nameof(CardManager.instance.StartAIGame));
                CardManager.instance.aI_Player.counter = 0;
                CardManager.instance.aI_Player.action_Type = Constants.Action_Type.boot;
                CardManager.instance.aI_Player.amount = bootAmount;
                CardManager.instance.aI_Player.SendTableApi();
                StopCoroutine(nameof(BeginAIGame));
            }
            yield return new WaitForSeconds(1f);
            timer--;
        }
    }

    /// <summary>
    /// Deals the cards once per round. With fewer than two roomUsers it does nothing. Otherwise
    /// every current user is made blind, the pot is shown, and the master client runs StartGame
    /// while every other client runs SplitCardsPhoton.
    /// </summary>
    public void SplitCards()
    {
        if (CardManager.instance.roomUsers.Count < 2)
        {
            return;
        }
        if (!isSplit)
        {
            for (int i = 0; i < CardManager.instance.currentUsers.Count; i++)
            {
                if (PhotonNetwork.player.UserId.Equals(CardManager.instance.currentUsers[i].userId))
                {
                    CardManager.instance.currentUser = i;
                }
            }
            for (int i = 0; i < CardManager.instance.currentUsers.Count; i++)
            {
                CardManager.instance.currentUsers[i].status = User_Panel.statusClicked.IsBlind;
            }
            isSplit = true;
            tableMoneyObj.SetActive(true);
            if (PhotonNetwork.isMasterClient)
            {
                CardManager.instance.StartCoroutine(nameof(CardManager.instance.StartGame));
            }
            else
            {
                CardManager.instance.StartCoroutine(nameof(CardManager.instance.SplitCardsPhoton));
            }
        }
    }

    /// <summary>
    /// Adds a bet to the pot at once, but refreshes the text one second later. For example, a pot
    /// of 200 plus 50 shows 250 after the delay. Two calls within that second both schedule a
    /// refresh, and each shows the latest total.
    /// </summary>
    public void UpdateTableMoney(int money)
    {
        totalTableMoney += money;
        Invoke(nameof(UpdateTableMoneyAfterAnimation), 1f);
    }

    /// <summary>
    /// Replaces the pot total instead of adding to it, for example with a value received from
    /// another client.
    /// </summary>
    public void ShowTableMoney(int money)
    {
        totalTableMoney = money;
        Invoke(nameof(UpdateTableMoneyAfterAnimation), 1f);
    }

    /// <summary>
    /// With comma grouping, 12500 shows as 12,500. Zero or less falls back to plain ToString
    /// because "#,#" prints nothing for zero.
    /// </summary>
    void UpdateTableMoneyAfterAnimation()
    {
        if (totalTableMoney > 0)
        {
            totalTableMoneyTxt.text = totalTableMoney.ToString("#,#");
        }
        else
        {
            totalTableMoneyTxt.text = totalTableMoney.ToString();
        }
    }

    /// <summary>
    /// Runs between rounds. After five seconds it clears currentUsers, resets CardManager and every
    /// seated panel, and may remove the AI seat. After one more second it sets mode Start and, if
    /// at least two users are active, starts the next countdown.
    /// </summary>
    IEnumerator BeginNextRound()
    {
        yield return new WaitForSeconds(5f);
        CardManager.instance.currentUsers.Clear();
        CardManager.instance.OnReset();
        for (int i = 0; i < CardManager.instance.roomUsers.Count; i++)
        {
            if (CardManager.instance.roomUsers[i].status != User_Panel.statusClicked.StandUp)
            {
                CardManager.instance.roomUsers[i].OpponentStopAnimation();
                CardManager.instance.roomUsers[i].ResetAll();
            }
        }
        if (CardManager.instance.aI_Player.aiPlayerMode)
        {
            // A second real Photon player has joined, so the AI seat is dropped. Its panel is
            // hidden and removed from roomUsers, the five seat slots are emptied, AI mode is
            // turned off, and the room property AIMode is set to 0 for the other clients.
            if (PhotonNetwork.playerList.Length >= 2)
            {
                CardManager.instance.aI_Player.currentSeats = new string[5];
                CardManager.instance.roomUsers[CardManager.instance.aI_Player.seatNo].DeactivatePanels();
                CardManager.instance.roomUsers.RemoveAt(CardManager.instance.aI_Player.seatNo);
                CardManager.instance.aI_Player.aiPlayerMode = false;
                CardManager.instance.aI_Player.noPlayersInRoom = false;
                ExitGames.Client.Photon.Hashtable tableProps = new ExitGames.Client.Photon.Hashtable() { { "AIMode", 0 } };
                PhotonNetwork.room.SetCustomProperties(tableProps, null, false);
                StopCoroutine(nameof(BeginNextRound));
            }
            else if (CardManager.instance.roomUsers.Count.Equals(1))
            {
                CardManager.instance.aI_Player.currentSeats = new string[5];
                CardManager.instance.roomUsers[0].DeactivatePanels();
                CardManager.instance.roomUsers.RemoveAt(0);
                CardManager.instance.aI_Player.aiPlayerMode = false;
                CardManager.instance.aI_Player.noPlayersInRoom = false;
                ExitGames.Client.Photon.Hashtable tableProps = new ExitGames.Client.Photon.Hashtable() { { "AIMode", 0 } };
                PhotonNetwork.room.SetCustomProperties(tableProps, null, false);
                StopCoroutine(nameof(BeginNextRound));
            }
        }
        yield return new WaitForSeconds(1f);
        currentMode = gameMode.Start;
        if (CardManager.instance.CheckActiveUsers() >= 2)
        {
            if (CardManager.instance.aI_Player.aiPlayerMode)
            {
                StartCoroutine(nameof(BeginAIGame));
            }
            else
            {
                // newRound prevents a second BeginGame while a countdown is already running. Event
                // 6 is sent in both cases and gives the other clients the timer, the mode and the
                // last roomUsers index.
                if (!newRound)
                {
                    StartCoroutine(nameof(BeginGame));
                }
                byte eventCode = 6;
                object[] content = new object[] { timer, currentMode, CardManager.instance.roomUsers.Count - 1 };
                bool reliable = true;
                var receivers = new RaiseEventOptions { Receivers = ReceiverGroup.Others };
                PhotonNetwork.RaiseEvent(eventCode, content, reliable, receivers);
            }
        }
        StopCoroutine(nameof(BeginNextRound));
    }

    /// <summary>
    /// Folds the local player. It closes the turn animation and packs the local panel. Outside AI
    /// mode it sends event 8 to all clients, the sender included, with the local index placed in
    /// both slots.
    /// </summary>
    public void PackPhotonClick()
    {
        CardManager.instance.table_Panel.userTurnAnimation.Play("TurnClose");
        CardManager.instance.currentUsers[CardManager.instance.currentUser].PackPhotonPlayer();
        if (!CardManager.instance.aI_Player.aiPlayerMode)
        {
            byte eventCode = 8;
            object[] content = new object[] { CardManager.instance.currentUser, CardManager.instance.currentUser };
            bool reliable = true;
            var receivers = new RaiseEventOptions { Receivers = ReceiverGroup.All };
            PhotonNetwork.RaiseEvent(eventCode, content, reliable, receivers);
        }
    }

    /// <summary>
    /// If plus was pressed, commits the raised stake first, so the bootAmount read below is the new
    /// one. It then sends chal if the player has seen their cards and blind if not, and ends the
    /// turn through PlayerCore.
    /// </summary>
    public void BlindClick()
    {
        SoundManager.instance.coinSound.Play();
        if (isPlusClicked)
        {
            CardManager.instance.SetBootAmount();
        }
        if (CardManager.instance.currentUsers[CardManager.instance.currentUser].isSeenCards)
        {
            CardManager.instance.action_Type = Constants.Action_Type.chal;
        }
        else
        {
            CardManager.instance.action_Type = Constants.Action_Type.blind;
        }
        CardManager.instance.amount = CardManager.instance.currentUsers[CardManager.instance.currentUser].bootAmount;
        CardManager.instance.SendTableApi();
        PlayerCore.instance.MakeTurn();
    }

    /// <summary>
    /// A player who has not seen their cards is sent to the throw-card panel, and nothing is sent
    /// yet. Otherwise the show button's texture chooses the action: showTextures[1] means a full
    /// show, and any other texture a side show.
    /// </summary>
    public void ShowClick()
    {
        if (isPlusClicked)
        {
            CardManager.instance.SetBootAmount();
        }
        SoundManager.instance.coinSound.Play();
        if (!CardManager.instance.currentUsers[CardManager.instance.currentUser].isSeenCards)
        {
            CardManager.instance.throwCard_Panel.user_Panel = CardManager.instance.currentUsers[CardManager.instance.currentUser];
            CardManager.instance.throwCard_Panel.Open();
            return;
        }
        if (showImage.texture.Equals(showTextures[1]))
        {
            CardManager.instance.action_Type = Constants.Action_Type.show;
        }
        else
        {
            CardManager.instance.action_Type = Constants.Action_Type.sideshow;
        }
        CardManager.instance.amount = CardManager.instance.currentUsers[CardManager.instance.currentUser].bootAmount;
        CardManager.instance.SendTableApi();
        CardManager.instance.table_Panel.userTurnAnimation.Play("TurnClose");
        PlayerCore.instance.ShowGame();
    }

    /// <summary>
    /// Allows one step up only. Plus disables itself and enables minus, and MinusBootClick does the
    /// reverse. If the raised stake is more than the player's total money, chaal and show are
    /// disabled; otherwise chaal is enabled again and Sideshow is called on the player's panel.
    /// </summary>
    public void PlusBootClick()
    {
        plusButton.interactable = false;
        minusButton.interactable = true;
        CardManager.instance.PlusBootAmount();
        bootMoneyText.text = CardManager.instance.currentUsers[CardManager.instance.currentUser].bootAmount.ToString("#,#");
        isPlusClicked = true;
        if (CardManager.instance.currentUsers[CardManager.instance.currentUser].totalMoney < CardManager.instance.currentUsers[CardManager.instance.currentUser].bootAmount)
        {
            CardManager.instance.table_Panel.chaalButton.interactable = false;
            CardManager.instance.table_Panel.showButton.interactable = false;
        }
        else
        {
            CardManager.instance.table_Panel.chaalButton.interactable = true;
            CardManager.instance.currentUsers[CardManager.instance.currentUser].Sideshow();
        }
    }

    /// <summary>
    /// Undoes a raise with the same checks as PlusBootClick, now against the lowered stake.
    /// </summary>
    public void MinusBootClick()
    {
        minusButton.interactable = false;
        plusButton.interactable = true;
        CardManager.instance.MinusBootAmount();
        bootMoneyText.text = CardManager.instance.currentUsers[CardManager.instance.currentUser].bootAmount.ToString("#,#");
        isPlusClicked = false;
        if (CardManager.instance.currentUsers[CardManager.instance.currentUser].totalMoney < CardManager.instance.currentUsers[CardManager.instance.currentUser].bootAmount)
        {
            CardManager.instance.table_Panel.chaalButton.interactable = false;
            CardManager.instance.table_Panel.showButton.interactable = false;
        }
        else
        {
            CardManager.instance.table_Panel.chaalButton.interactable = true;
            CardManager.instance.currentUsers[CardManager.instance.currentUser].Sideshow();
        }
    }

    public void SettingClick()
    {
        SoundManager.instance.buttonSound.Play();
        CardManager.instance.setting_Panel.Open();
    }

    /// <summary>
    /// Switching table is offered only when the room is visible and the AI player is not seated.
    /// </summary>
    public void BackClick()
    {
        SoundManager.instance.buttonSound.Play();
        if (PhotonNetwork.room.IsVisible && !CardManager.instance.aI_Player.aiPlayerMode)
        {
            CardManager.instance.backTable_Panel.switchTableBT.interactable = true;
        }
        else
        {
            CardManager.instance.backTable_Panel.switchTableBT.interactable = false;
        }
        CardManager.instance.backTable_Panel.Open();
    }

    public void TableInfoClick()
    {
        SoundManager.instance.buttonSound.Play();
        CardManager.instance.tableInfo_Panel.Open();
    }

    public void GameInfoClick()
    {
        SoundManager.instance.buttonSound.Play();
        // EnableScrollRect is scheduled one second after the panel opens.
        CardManager.instance.gameInfo_Panel.Invoke(nameof(CardManager.instance.gameInfo_Panel.EnableScrollRect), 1f);
        CardManager.instance.gameInfo_Panel.Open();
    }

    public void CameraClick()
    {
        CardManager.instance.screenShot_Panel.captureSound.Play();
        filename = "Screenshot";
        // The screenshot is written at the end of the frame, not during this call, so GetPhoto
        // reads it one second later.
        ScreenCapture.CaptureScreenshot(filename);
        CardManager.instance.screenShot_Panel.captureAnimation.Play();
        Invoke(nameof(GetPhoto), 1f);
    }

    public void GetPhoto()
    {
        // Looks for the screenshot file under persistentDataPath using the name CameraClick set.
        path = Application.persistentDataPath + "/" + filename;
        // Read the file into a byte array
        byte[] bytes = File.ReadAllBytes(path);
        // The 73×73 size does not last, because LoadImage resizes the texture to the decoded
        // image.
        Texture2D texture = new Texture2D(73, 73);
        // Apply it to texture
        texture.LoadImage(bytes);
        CardManager.instance.screenShot_Panel.texture = texture;
        CardManager.instance.screenShot_Panel.screenshot.texture = texture;
        CardManager.instance.screenShot_Panel.Open();
    }

    public void InviteFriendsClick()
    {
        SoundManager.instance.buttonSound.Play();
        // The message includes the current table id so that a friend can join the same room.
        // shareTexture is attached.
        SPShareUtility.ShareMedia("Khaal", "Come and Play with Me \nInvite Room Name : " + UserProfile.Instance.tableId + "\nhttps://play.google.com/store/apps/details?id=com.example.khaal", shareTexture);
    }
}
