/*
 * Runs a networked card table over Photon, where moves name their player by index into
 * currentUsers. Start resets CardManager, restores players whose StandUp or TimeOut property is 1,
 * and lets the master client start the countdown once two active players sit. MakeTurn and
 * ShowGame handle the local player's move: they update the mover's panel, raise an event to the
 * other clients with the mover's index and amounts, then pass the turn through TurnManager.
 * OnEvent applies those events and the other event codes on each receiving client. The Photon room
 * callbacks keep players and seats in step and hand room joining to ConnectTable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Runs the Table scene: seats the room's players, passes the turn, sends the local player's
/// moves and applies the events the other clients raise.
/// </summary>
public class PlayerCore : Photon.PunBehaviour
{
    /// <summary>
    /// Set in Awake, so the last PlayerCore to wake replaces any earlier one as the handle other
    /// scripts use.
    /// </summary>
    public static PlayerCore instance;
    /// <summary>
    /// This class reads Turn - 1 as the currentUsers index of the player who holds the turn, and
    /// passes GiveTurn a plain index.
    /// </summary>
    public TurnManager turnManager;
    /// <summary>
    /// Receives the join results forwarded below, and rejoins when the table is being switched.
    /// </summary>
    public ConnectTable connectTable;

    // Event codes of the moves; CardManager, Table_Panel and ThrowCard_Panel raise 0, 5-8, 11 and 12.
    public const byte blindEvent = 1, chaalEvent = 2, showEvent = 3, sideShowEvent = 4, turnEvent = 9;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // The handler is subscribed only while the component is enabled, and OnDisable removes the
        // same handler.
        PhotonNetwork.OnEventCall += OnEvent;
    }

    void OnDisable()
    {
        PhotonNetwork.OnEventCall -= OnEvent;
    }

    void Start()
    {
        // Reset, seat lookup and player creation all run before the loop below, which looks
        // players up in roomUsers.
        CardManager.instance.OnReset();
        CardManager.instance.GetSeatNo();
        CardManager.instance.CreatePlayer();
        foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
        {
            // Equals compares boxed values, so only an int 1 matches and a null value never does;
            // either flag is enough for the player to be stood up.
            if (Equals(photonPlayer.CustomProperties["StandUp"], 1) || Equals(photonPlayer.CustomProperties["TimeOut"], 1))
            {
                User_Panel user = FindUser(photonPlayer.UserId);
                if (user != null)
                {
                    user.StandUpAfterReconnect();
                }
            }
        }
        StartRoundIfReady();
    }

    User_Panel FindUser(string userId)
    {
        return CardManager.instance.roomUsers.Find(user => user.userId == userId);
    }

    /// <summary>
    /// The master starts the countdown once two players are seated, and the others follow it.
    /// </summary>
    void StartRoundIfReady()
    {
        Table_Panel table_Panel = CardManager.instance.table_Panel;
        // Only the master client starts a round. It doesn't start one in AI mode, with fewer than
        // two active users, while a round is Running, or while newRound is set. Other clients wait
        // for event 6.
        if (!PhotonNetwork.isMasterClient || CardManager.instance.aI_Player.aiPlayerMode || CardManager.instance.CheckActiveUsers() < 2
            || table_Panel.currentMode == Table_Panel.gameMode.Running || table_Panel.newRound)
        {
            return;
        }
        table_Panel.currentMode = Table_Panel.gameMode.Start;
        // The same 10 is sent below, so every client's countdown starts from 10.
        table_Panel.timer = 10f;
        // Started by name, so Table_Panel's BeginGame coroutine is looked up at run time.
        table_Panel.StartCoroutine("BeginGame");
        object[] content = new object[] { table_Panel.timer, table_Panel.currentMode, CardManager.instance.roomUsers.Count - 1 };
        // Sent reliably to Others only, because the master has already started its own coroutine.
        // Receivers read only the first two entries.
        PhotonNetwork.RaiseEvent(6, content, true, new RaiseEventOptions { Receivers = ReceiverGroup.Others });
    }

    /// <summary>
    /// The local player's blind or chaal, after Table_Panel sent it to the server.
    /// </summary>
    public void MakeTurn()
    {
        // currentUser indexes the mover in currentUsers, and SendMove sends this same index as
        // data[0].
        User_Panel user = CardManager.instance.currentUsers[CardManager.instance.currentUser];
        user.TurnChaal();
        // A player who has seen their cards sends chaalEvent and an unseen player sends
        // blindEvent. The amount is the user's bootAmount as it stands after TurnChaal.
        SendMove(user.isSeenCards ? chaalEvent : blindEvent, user.bootAmount);
        // The other clients pass the turn themselves when the event arrives, but only if their
        // timer is counting for this mover.
        NextTurn();
    }

    /// <summary>
    /// The local player's show between the last two, or side show with the player before.
    /// </summary>
    public void ShowGame()
    {
        User_Panel user = CardManager.instance.currentUsers[CardManager.instance.currentUser];
        // A show ends the exchange: it calls no NextTurn, and receivers call ShowTable too.
        // Otherwise the move is a side show, which passes the turn like a chaal.
        if (CardManager.instance.action_Type == Constants.Action_Type.show)
        {
            user.ShowGamePhoton();
            SendMove(showEvent, user.bootAmount);
            CardManager.instance.ShowTable();
        }
        else
        {
            user.KickPhotonPlayer();
            user.ChaalAfterThrowCard_ShowGame();
            SendMove(sideShowEvent, user.bootAmount);
            NextTurn();
        }
    }

    void SendMove(byte eventCode, int amount)
    {
        // In AI mode nothing is raised, so the move stays on this client.
        if (CardManager.instance.aI_Player.aiPlayerMode)
        {
            return;
        }
        Table_Panel table_Panel = CardManager.instance.table_Panel;
        // The layout is [mover index, mover's amount, table bootAmount, currentBetPlus], which
        // OnEvent reads as data[0] to data[3]. The show case uses only the first two.
        object[] content = new object[] { CardManager.instance.currentUser, amount, table_Panel.bootAmount, table_Panel.currentBetPlus };
        PhotonNetwork.RaiseEvent(eventCode, content, true, new RaiseEventOptions { Receivers = ReceiverGroup.Others });
    }

    /// <summary>
    /// Ends the turn and gives it to the next player in currentUsers who has not packed.
    /// </summary>
    public void NextTurn()
    {
        // EndTurn always runs first, so the current turn is closed even when no new turn follows.
        turnManager.EndTurn();
        List<User_Panel> currentUsers = CardManager.instance.currentUsers;
        if (CardManager.instance.table_Panel.currentMode != Table_Panel.gameMode.Running || CardManager.instance.CheckActiveUsers() < 2 || currentUsers.Count == 0)
        {
            return;
        }
        // The search starts just after the holder. With Turn = 2 (index 1) and four users, indexes
        // 2, 3, 0 and 1 are tried in that order, and the first one not Packed gets the turn. The
        // holder comes last, so it gets the turn back if all the others packed. A Turn of 0 gives
        // -1, so the search starts at 0.
        int index = turnManager.Turn - 1;
        for (int i = 0; i < currentUsers.Count; i++)
        {
            index = (index + 1) % currentUsers.Count;
            if (currentUsers[index].status != User_Panel.statusClicked.Packed)
            {
                turnManager.GiveTurn(index);
                return;
            }
        }
    }

    void OnEvent(byte eventCode, object content, int senderId)
    {
        CardManager cardManager = CardManager.instance;
        object[] data = content as object[];
        switch (eventCode)
        {
            case 0:
                // Entry i holds an int[] of cards for currentUsers[i]. The double bound ignores
                // extra entries or extra users. Points are cleared before CheckPointsPhoton runs.
                for (int i = 0; i < cardManager.currentUsers.Count && i < data.Length; i++)
                {
                    cardManager.currentUsers[i].userCardNo = new List<int>((int[])data[i]);
                    cardManager.currentUsers[i].userPoints.Clear();
                }
                cardManager.CheckPointsPhoton();
                break;
            case blindEvent:
            case chaalEvent:
            case sideShowEvent:
                User_Panel mover = cardManager.currentUsers[(int)data[0]];
                mover.OpponentStopAnimation();
                // The table's bootAmount and currentBetPlus are overwritten with the sender's
                // values.
                cardManager.table_Panel.bootAmount = (int)data[2];
                cardManager.table_Panel.currentBetPlus = (int)data[3];
                // A side show changes amounts but doesn't count a blind or update the status.
                if (eventCode != sideShowEvent)
                {
                    // The blind count rises only while this client still has the mover as unseen.
                    if (!mover.isSeenCards)
                    {
                        mover.totalBlindPlayed++;
                    }
                    mover.StatusUpdate();
                }
                mover.bootAmount = (int)data[1];
                // The format "#,#" groups thousands: 12500 shows as 12,500, and 0 shows as an
                // empty string.
                mover.bootAmountText.text = mover.bootAmount.ToString("#,#");
                mover.UpdateTotalMoney(mover.bootAmount);
                // The turn moves on only if this client counts the mover's turn (Turn - 1 equals
                // the sent index). A late or repeated event for a turn that has already passed
                // therefore moves nothing.
                if (turnManager.isCounting && turnManager.Turn - 1 == (int)data[0])
                {
                    NextTurn();
                }
                break;
            case showEvent:
                // Only the shower's amount is set before the show table opens, and no NextTurn
                // follows, just as in the sender's ShowGame.
                User_Panel shower = cardManager.currentUsers[(int)data[0]];
                shower.bootAmount = (int)data[1];
                shower.ShowGamePhoton();
                cardManager.ShowTable();
                break;
            case 5:
                // The update is skipped when this client raised the event itself. A data[2] of 1
                // opens the show table either way.
                if (senderId != PhotonNetwork.player.ID)
                {
                    cardManager.currentUsers[(int)data[0]].UpdateSeenStatus((int)data[1]);
                }
                if ((int)data[2] == 1)
                {
                    cardManager.ShowTable();
                }
                break;
            case 6:
                // Convert.ToSingle accepts any numeric type for the timer. The coroutine doesn't
                // start while newRound is set, but the timer and mode are still taken.
                cardManager.table_Panel.timer = Convert.ToSingle(data[0]);
                cardManager.table_Panel.currentMode = (Table_Panel.gameMode)data[1];
                if (!cardManager.table_Panel.newRound)
                {
                    cardManager.table_Panel.StartCoroutine("BeginGame");
                }
                break;
            case 7:
                // data[0] is a user id and data[1] a status. An unknown id still reaches the
                // readiness check, and the cards are split once more than one user is current and
                // all are ready.
                User_Panel ready = FindUser((string)data[0]);
                if (ready != null)
                {
                    ready.status = (User_Panel.statusClicked)data[1];
                }
                if (cardManager.currentUsers.Count > 1 && cardManager.CheckPlayerIsReady())
                {
                    cardManager.table_Panel.SplitCards();
                }
                break;
            case 8:
                int packed = (int)data[0];
                // Packing is applied once per player, so a repeated event doesn't run
                // PackPhotonEvent again. The turn moves on if the packed player held it here.
                if (cardManager.currentUsers[packed].status != User_Panel.statusClicked.Packed)
                {
                    cardManager.currentUsers[packed].PackPhotonEvent();
                }
                if (turnManager.isCounting && turnManager.Turn - 1 == packed)
                {
                    NextTurn();
                }
                break;
            case turnEvent:
                // The sent index becomes the turn directly, without the Packed search that
                // NextTurn does.
                turnManager.GiveTurn((int)data[0]);
                break;
            case 11:
                // turnNo indexes the seat array of the current mode. Only the panel whose userId
                // sits at that seat shows its dObj, and all the others hide theirs.
                cardManager.turnNo = (int)data[0];
                string[] seats = cardManager.aI_Player.aiPlayerMode ? cardManager.aI_Player.currentSeats : UserProfile.Instance.currentSeats;
                foreach (User_Panel user in cardManager.roomUsers)
                {
                    user.dObj.SetActive(user.userId == seats[cardManager.turnNo]);
                }
                break;
            case 12:
                cardManager.round_Id = (string)data[0];
                break;
        }
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        // A player joining a non-AI table clears noPlayersInRoom.
        if (!CardManager.instance.aI_Player.aiPlayerMode)
        {
            CardManager.instance.aI_Player.noPlayersInRoom = false;
        }
        // The master arranges the newcomer's seat while the others re-read seat numbers. Every
        // client then adds the player, and the master may start the countdown.
        if (PhotonNetwork.isMasterClient)
        {
            CardManager.instance.SeatsArrange(newPlayer);
        }
        else
        {
            CardManager.instance.GetSeatNo();
        }
        CardManager.instance.AddNewPlayer(newPlayer);
        StartRoundIfReady();
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // Every client removes the panel by its roomUsers position. Only the master empties the
        // seat and publishes the change with SetSeatProperty.
        int index = CardManager.instance.roomUsers.FindIndex(user => user.userId == otherPlayer.UserId);
        if (index >= 0)
        {
            CardManager.instance.RemovePlayer(index);
        }
        int seat = Array.IndexOf(UserProfile.Instance.currentSeats, otherPlayer.UserId);
        if (PhotonNetwork.isMasterClient && seat >= 0)
        {
            UserProfile.Instance.currentSeats[seat] = string.Empty;
            CardManager.instance.SetSeatProperty();
        }
    }

    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {
        PhotonPlayer photonPlayer = (PhotonPlayer)playerAndUpdatedProps[0];
        Hashtable props = (Hashtable)playerAndUpdatedProps[1];
        User_Panel user = FindUser(photonPlayer.UserId);
        // Changes to the local player and to players without a panel are ignored. For the others,
        // a StandUp of 1 stands the panel up, 2 seats it again, and any other value does nothing.
        if (photonPlayer.IsLocal || user == null)
        {
            return;
        }
        if (Equals(props["StandUp"], 1))
        {
            user.StandUpforOtherPlayers();
        }
        else if (Equals(props["StandUp"], 2))
        {
            user.SeatUserAfterStandUp(photonPlayer);
        }
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        // A new master may need to start the countdown. On every other client StartRoundIfReady
        // returns at once.
        StartRoundIfReady();
    }

    public override void OnLeftRoom()
    {
        // A leave during a table switch keeps this scene so OnConnectedToMaster can rejoin. Any
        // other leave loads Login.
        if (!CardManager.instance.backTable_Panel.switchTable)
        {
            SceneManager.LoadScene("Login");
        }
    }

    public override void OnConnectedToMaster()
    {
        if (CardManager.instance.backTable_Panel.switchTable)
        {
            // ConnectTable gets the current bootAmount before JoinRoom runs.
            connectTable.tableBootAmount = CardManager.instance.bootAmount;
            connectTable.JoinRoom();
        }
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        connectTable.OnPhotonRandomJoinFailed(codeAndMsg);
    }

    public override void OnJoinedRoom()
    {
        connectTable.OnJoinedRoom();
    }
}
