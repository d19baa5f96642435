/*
 * Runs a networked card table in Unity with Photon: seating players onto screen panels, shuffling
 * and dealing, scoring hands, settling showdowns and side shows, paying out the pot, and posting
 * each money action to a web service. Seat order is shared as the comma-separated room property
 * SeatingArrangement and mirrored in UserProfile.Instance.currentSeats, or in
 * aI_Player.currentSeats in AI mode. A round runs StartGame or StartAIGame (or SplitCardsPhoton on
 * clients that receive cards), then turns, then ShowTable, CheckHigherCard and ShowWinner or
 * ShowMultipleWinner, or WinningPlayer when only one player is left. Scores pass through the
 * shared dictionaries sortPlayerPoints and finalPlayerPoints, which must be emptied through
 * OnReset between rounds. API coroutines read the shared fields action_Type, amount and round_Id,
 * so callers set those fields just before starting a request.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class CardManager : MonoBehaviour
{
	/// <summary>
	/// Screen slots for players. CreatePlayer, AddNewPlayer and AddAIPlayer rotate seats so that
	/// the local player's seat always lands on user_Panels[4].
	/// </summary>
	[Header("Panels")]
	public User_Panel[] user_Panels;
	public Table_Panel table_Panel;
	public ThrowCard_Panel throwCard_Panel;
	public Setting_Panel setting_Panel;
	public BackTable_Panel backTable_Panel;
	public UserDetails_Panel userDetails_Panel;
	public NowWatching_Panel nowWatching_Panel;
	public GameInfo_Panel gameInfo_Panel;
	public SmallLoading_Panel smallLoading_Panel;
	public TableInfo_Panel tableInfo_Panel;
	public ScreenShot_Panel screenShot_Panel;
	public UtilityMessagePanel messagePanel;
	public UtilityMessagePanel waitformomentPanel;
	public UtilityMessagePanel enoughBalancePanel;
	public AI_Player aI_Player;

	/// <summary>
	/// Index 0 is never put in the deck; it is the texture WinningPlayer restores on the local
	/// winner's hidden cards. Deck card numbers run from 1 to Length - 1.
	/// </summary>
	[Header("RoomCurrentSeats")]
	[Header("Cards")]
	public Texture[] cardTextures;
	/// <summary>
	/// Shuffled deck of card numbers. StartGame draws from it and removes each drawn card, then
	/// rebuilds it.
	/// </summary>
	public List<int> cardNo = new List<int>();
	/// <summary>
	/// Scratch list used only while shuffling; AddCardsNo always leaves it empty.
	/// </summary>
	public List<int> randomCards = new List<int>();

	/// <summary>
	/// Panels of everyone seated, in the order they were added. RemovePlayer indexes it with the
	/// caller's index.
	/// </summary>
	[Header("RoomPlayerList")]
	public List<User_Panel> roomUsers = new List<User_Panel>();

	/// <summary>
	/// Panels of players in the current round. Point dictionaries and the currentUser and winner
	/// indexes are positions in this list.
	/// </summary>
	[Header("RoomCurrentPlayerList")]
	public List<User_Panel> currentUsers = new List<User_Panel>();
	/// <summary>
	/// Maps a currentUsers index to a hand score. After sorting it is reused to hold only the
	/// entries tied for the top score.
	/// </summary>
	Dictionary<int, int> sortPlayerPoints = new Dictionary<int, int>();
	/// <summary>
	/// Same scores copied in descending order of score, so ElementAt(0) is the best hand. Add
	/// throws on a duplicate key, so this must be empty before each showdown.
	/// </summary>
	public Dictionary<int, int> finalPlayerPoints = new Dictionary<int, int>();

	/// <summary>
	/// Photon user ids present when CreatePlayer ran. It is only ever added to.
	/// </summary>
	[Header("PlayersConnected")]
	public List<string> playersConnected = new List<string>();

	/// <summary>
	/// Last SeatingArrangement string read from the room by the seat methods.
	/// </summary>
	public string seats;

	/// <summary>
	/// Set in Awake; other components reach this manager through it.
	/// </summary>
	public static CardManager instance;
	/// <summary>
	/// Raised by OnReset. Every enabled CardManager subscribes ResetAll to it.
	/// </summary>
	public delegate void Reset();
	public static event Reset reset;

	/// <summary>
	/// Index of the local player in currentUsers, or in roomUsers when no round is in progress. It
	/// keeps its old value when the local id is not found.
	/// </summary>
	[Header("PlayerVariables")]
	public int currentUser = -1;
	/// <summary>
	/// Seat index of the player who acts first in the round. -1 means no round has picked one yet,
	/// and D_Animation then starts at seat 0.
	/// </summary>
	public int turnNo = -1;
	/// <summary>
	/// Seat index of the player being added, set by AddNewPlayer and AddAIPlayer.
	/// </summary>
	public int chairNo;

	[Header("GuestProfileTextures")]
	public Texture[] guestTexture;

	/// <summary>
	/// Boot read from the room's TableBoot property; it is used once, for the pot limit.
	/// </summary>
	[Header("TableBootAmount")]
	public int bootAmount;

	/// <summary>
	/// action_Type, round_Id and amount are read when an API coroutine builds its form.
	/// StartCoroutine runs up to the first yield at once, so values set just before the call are
	/// the ones sent.
	/// </summary>
	[Header("TableActionAPI")]
	public Constants.Action_Type action_Type;
	public string round_Id;
	public int amount;

	/// <summary>
	/// Invoking an event with no subscribers throws, so at least one CardManager must be enabled
	/// when this is called.
	/// </summary>
	public void OnReset()
	{
		reset();
	}

	void OnEnable()
	{
		reset += ResetAll;
	}

	void OnDisable()
	{
		reset -= ResetAll;
	}

	/// <summary>
	/// The room must already hold TableBoot as a boxed int; the cast throws otherwise. The deck is
	/// built here, so the first round has cards without a reset.
	/// </summary>
	void Awake()
	{
		instance = this;
		AddCardsNo();

		bootAmount = (int)PhotonNetwork.room.CustomProperties["TableBoot"];

		// Example: a boot of 10 doubles seven times to 1280, and 1280 * 8 gives a pot limit of
		// 10240.
		table_Panel.potLimit = ((int)CalculateMaxBetValue(bootAmount) * 8);

		SoundManager.instance.bgSound.volume = 0.25f;
	}

	/// <summary>
	/// Doubles the value seven times, so the result is always boot_Amount * 128.
	/// </summary>
	float CalculateMaxBetValue(float boot_Amount)
	{
		float maxBet = boot_Amount;
		int doublings = 0;
		while (doublings < 7)
		{
			maxBet = maxBet + maxBet;
			doublings++;
		}

		return maxBet;
	}

	// On Delete 
	void OnDestroy()
	{
		// Both flags are stored in PlayerPrefs, so they outlast this object.
		PlayerPrefs.SetInt("LeaveRoom", 1);
		PlayerPrefs.SetInt("ConnectAgain", 1);
	}

	// Deactivate User Panel Objects
	public void DeactivePanels()
	{
		foreach (User_Panel panel in user_Panels)
		{
			panel.gameObject.SetActive(false);
		}
	}

	// When Reset CardManager All Variables Initialize
	void ResetAll()
	{
		currentUsers.Clear();
		cardNo.Clear();
		randomCards.Clear();
		sortPlayerPoints.Clear();
		finalPlayerPoints.Clear();

		AddCardsNo();
	}

	// Reset Variables Of All Players Not Standing Up
	public void ResetPlayers()
	{
		// Players who stood up keep their state; everyone else is cleared for the next round.
		foreach (User_Panel player in roomUsers)
		{
			if (!player.status.Equals(User_Panel.statusClicked.StandUp))
			{
				player.ResetVariables();
			}
		}
	}

	/// <summary>
	/// Fills randomCards with 1 to cardTextures.Length - 1, then moves cards one at a time at a
	/// random index into cardNo. Random.Range with ints excludes the upper bound, so the index is
	/// always valid. With 56 textures, cardNo ends up holding 55 distinct numbers in random order.
	/// </summary>
	void AddCardsNo()
	{
		for (int cardNumber = 1; cardNumber <= cardTextures.Length - 1; cardNumber++)
		{
			randomCards.Add(cardNumber);
		}

		for (int cardNumber = 1; cardNumber <= cardTextures.Length - 1; cardNumber++)
		{
			int randomIndex = UnityEngine.Random.Range(0, randomCards.Count);

			// When one card is left, Range(0, 1) could only return 0 anyway, so both branches take
			// the same card.
			if (randomCards.Count.Equals(1))
			{
				cardNo.Add(randomCards[0]);
				randomCards.RemoveAt(0);
			}
			else
			{
				cardNo.Add(randomCards[randomIndex]);
				randomCards.RemoveAt(randomIndex);
			}
		}
	}

	// Start Game Include Card Shuffling, Points Calculating and Game Starting 
	public IEnumerator StartGame()
	{
		// Finds the local player's index in currentUsers before any card or seen-button logic uses
		// currentUser.
		for (int i = 0; i < currentUsers.Count; i++)
		{
			if (PhotonNetwork.player.UserId.Equals(currentUsers[i].userId))
			{
				currentUser = i;
			}
		}

		table_Panel.currentMode = Table_Panel.gameMode.Running;
		table_Panel.winText.text = "Collecting Boot Amount !";

		// Takes the boot from each player in turn with half a second between them. The boot API
		// call is sent once for the local user after all players have paid.
		for (int i = 0; i < currentUsers.Count; i++)
		{
			currentUsers[i].CollectBootMoney(table_Panel.bootAmount);
			SoundManager.instance.coinSound.Play();
			yield return new WaitForSeconds(0.5f);
		}

		action_Type = Constants.Action_Type.boot;
		amount = table_Panel.bootAmount;
		SendTableApi();

		yield return new WaitForSeconds(0.5f);
		table_Panel.winText.text = "Distributing Cards !";

		// Deals four cards to each player, drawing at random from the shuffled deck.
		// checkNumber_Points appends each card's rank to userPoints, so points are ready for the
		// showdown without another pass.
		for (int i = 0; i < currentUsers.Count; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				int cardIndex = UnityEngine.Random.Range(0, cardNo.Count);
				currentUsers[i].userCardNo.Add(cardNo[cardIndex]);
				checkNumber_Points(cardNo[cardIndex], i);
				cardNo.RemoveAt(cardIndex);
			}
		}

		// Only three card images per player are revealed, in rounds of one card per player, with
		// 0.15 s between throws.
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < currentUsers.Count; j++)
			{
				table_Panel.throwCardAnimation.Play(currentUsers[j].animationClipNameforThrowCard);
				yield return new WaitForSeconds(0.15f);
				currentUsers[j].threeCards[i].enabled = true;
			}
		}

		// The deck is rebuilt right after dealing, so the next round does not depend on a reset.
		cardNo.Clear();
		AddCardsNo();

		// The seen-cards button is shown only to a local player who is not standing up or timed
		// out, and only if the panel has that object.
		if (!PhotonNetwork.player.CustomProperties["StandUp"].Equals(1) && !PhotonNetwork.player.CustomProperties["TimeOut"].Equals(1) && currentUsers[currentUser].seenCardsObj)
		{
			currentUsers[currentUser].seenCardsObj.SetActive(true);
		}

		// Sends every player's four card numbers, in currentUsers order, to the other clients as
		// event 0. CheckPointsPhoton needs four numbers per player to rebuild points from them.
		byte evCode = 0;
		object[] content = new object[currentUsers.Count];
		for (int i = 0; i < currentUsers.Count; i++)
		{
			content[i] = currentUsers[i].userCardNo.ToArray();
		}
		bool reliable = true;
		RaiseEventOptions raiseEventOptions = new RaiseEventOptions() { Receivers = ReceiverGroup.Others };
		PhotonNetwork.RaiseEvent(evCode, content, reliable, raiseEventOptions);

		yield return new WaitForSeconds(1.5f);
		table_Panel.tableMsgObj.SetActive(false);

		// If no seated, non-standing player is in seat turnNo, the master picks a new seat through
		// D_Animation. Other clients do not change turnNo here.
		if (!CheckExistPlayers())
		{
			D_Animation();
		}

		// Starts the turn for whichever current user sits in seat turnNo; if none matches, no turn
		// starts.
		for (int i = 0; i < currentUsers.Count; i++)
		{
			if (UserProfile.Instance.currentSeats[turnNo].Equals(currentUsers[i].userId))
			{
				PlayerCore.instance.turnManager.StartTurnGame(i);
			}
		}

		StopCoroutine("StartGame");
	}

	/// <summary>
	/// Same sequence as StartGame, but for an AI table. It does not look up currentUser, raises no
	/// card event, and takes the turn seat from aI_Player.currentSeats. It ends by calling
	/// aI_Player.RemoveFourthCard.
	/// </summary>
	public IEnumerator StartAIGame()
	{
		table_Panel.currentMode = Table_Panel.gameMode.Running;
		table_Panel.winText.text = "Collecting Boot Amount !";

		for (int i = 0; i < currentUsers.Count; i++)
		{
			currentUsers[i].CollectBootMoney(table_Panel.bootAmount);
			SoundManager.instance.coinSound.Play();
			yield return new WaitForSeconds(0.5f);
		}

		action_Type = Constants.Action_Type.boot;
		amount = table_Panel.bootAmount;
		SendTableApi();

		yield return new WaitForSeconds(0.5f);
		table_Panel.winText.text = "Distributing Cards !";

		for (int i = 0; i < currentUsers.Count; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				int cardIndex = UnityEngine.Random.Range(0, cardNo.Count);
				currentUsers[i].userCardNo.Add(cardNo[cardIndex]);
				checkNumber_Points(cardNo[cardIndex], i);
				cardNo.RemoveAt(cardIndex);
			}
		}

		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < currentUsers.Count; j++)
			{
				table_Panel.throwCardAnimation.Play(currentUsers[j].animationClipNameforThrowCard);
				yield return new WaitForSeconds(0.15f);
				currentUsers[j].threeCards[i].enabled = true;
			}
		}

		cardNo.Clear();
		AddCardsNo();

		if (!PhotonNetwork.player.CustomProperties["StandUp"].Equals(1) && !PhotonNetwork.player.CustomProperties["TimeOut"].Equals(1) && currentUsers[currentUser].seenCardsObj)
		{
			currentUsers[currentUser].seenCardsObj.SetActive(true);
		}

		yield return new WaitForSeconds(1.5f);
		table_Panel.tableMsgObj.SetActive(false);

		if (!CheckExistPlayers())
		{
			D_Animation();
		}

		for (int i = 0; i < currentUsers.Count; i++)
		{
			if (aI_Player.currentSeats[turnNo].Equals(currentUsers[i].userId))
			{
				PlayerCore.instance.turnManager.StartTurnGame(i);
			}
		}

		aI_Player.RemoveFourthCard();
		StopCoroutine("StartAIGame");
	}

	/// <summary>
	/// Plays the boot and card-throw sequence without drawing, scoring or sending cards, and
	/// without starting a turn.
	/// </summary>
	public IEnumerator SplitCardsPhoton()
	{
		for (int i = 0; i < currentUsers.Count; i++)
		{
			if (PhotonNetwork.player.UserId.Equals(currentUsers[i].userId))
			{
				currentUser = i;
			}
		}

		table_Panel.currentMode = Table_Panel.gameMode.Running;
		table_Panel.winText.text = "Collecting Boot Amount !";

		for (int i = 0; i < currentUsers.Count; i++)
		{
			currentUsers[i].CollectBootMoney(table_Panel.bootAmount);
			SoundManager.instance.coinSound.Play();
			yield return new WaitForSeconds(0.5f);
		}

		action_Type = Constants.Action_Type.boot;
		amount = table_Panel.bootAmount;
		SendTableApi();

		yield return new WaitForSeconds(0.5f);
		table_Panel.winText.text = "Distributing Cards !";

		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < currentUsers.Count; j++)
			{
				table_Panel.throwCardAnimation.Play(currentUsers[j].animationClipNameforThrowCard);
				yield return new WaitForSeconds(0.15f);
				currentUsers[j].threeCards[i].enabled = true;
			}
		}

		if (!PhotonNetwork.player.CustomProperties["StandUp"].Equals(1) && !PhotonNetwork.player.CustomProperties["TimeOut"].Equals(1) && currentUsers[currentUser].seenCardsObj)
		{
			currentUsers[currentUser].seenCardsObj.SetActive(true);
		}

		yield return new WaitForSeconds(1.5f);
		table_Panel.tableMsgObj.SetActive(false);

		StopCoroutine("SplitCardsPhoton");
	}

	// Calculate User Card Points
	public void checkNumber_Points(int cardNumber, int playerIndex)
	{
		if (cardNumber >= 1 && cardNumber <= 13)
		{
			currentUsers[playerIndex].userPoints.Add(cardNumber);
		}
		else if (cardNumber >= 14 && cardNumber <= 26)
		{
			cardNumber = cardNumber - 13;
			currentUsers[playerIndex].userPoints.Add(cardNumber);
		}
		else if (cardNumber >= 27 && cardNumber <= 39)
		{
			cardNumber = cardNumber - 26;
			currentUsers[playerIndex].userPoints.Add(cardNumber);
		}
		else if (cardNumber >= 40 && cardNumber <= 52)
		{
			cardNumber = cardNumber - 39;
			currentUsers[playerIndex].userPoints.Add(cardNumber);
		}
		else if (cardNumber >= 53 && cardNumber <= 55)
		{
			cardNumber = 15;
			currentUsers[playerIndex].userPoints.Add(cardNumber);
		}
	}

	/// <summary>
	/// Stops opponent animations and ends the turn, then scores every player who has not packed.
	/// Sorted descending, for example {0:20, 2:35, 3:35} becomes 2,3,0. The top-score ties {2:35,
	/// 3:35} then go to CheckHigherCard, while a single top score wins at once.
	/// </summary>
	public void ShowTable()
	{
		for (int key = 0; key < currentUsers.Count; key++)
		{
			currentUsers[key].OpponentStopAnimation();
		}

		PlayerCore.instance.turnManager.EndTurn();

		for (int key = 0; key < currentUsers.Count; key++)
		{
			if (currentUsers[key].status != User_Panel.statusClicked.Packed)
			{
				sortPlayerPoints.Add(key, currentUsers[key].CalculatePoints());
			}
		}

		// OrderByDescending is stable, so players with equal scores keep their currentUsers order.
		var sortDic = from pair in sortPlayerPoints orderby pair.Value descending select pair;

		foreach (var item in sortDic)
		{
			finalPlayerPoints.Add(item.Key, item.Value);
		}

		// sortPlayerPoints is emptied and refilled with only the best score plus any entries equal
		// to it.
		sortPlayerPoints.Clear();

		sortPlayerPoints.Add(finalPlayerPoints.Keys.ElementAt(0), finalPlayerPoints.Values.ElementAt(0));

		for (int key = 1; key < finalPlayerPoints.Count; key++)
		{
			if (finalPlayerPoints.Values.ElementAt(0).Equals(finalPlayerPoints.Values.ElementAt(key)))
			{
				sortPlayerPoints.Add(finalPlayerPoints.Keys.ElementAt(key), finalPlayerPoints.Values.ElementAt(key));
			}
		}

		if (sortPlayerPoints.Count.Equals(1))
		{
			StartCoroutine("ShowWinner", finalPlayerPoints.Keys.ElementAt(0));
		}
		else
		{
			CheckHigherCard();
		}
	}

	/// <summary>
	/// Breaks ties among the entries in sortPlayerPoints by comparing userPoints position by
	/// position after HighCard runs on every unpacked player. The first position that differs
	/// decides. Here winner is a position in sortPlayerPoints, not in currentUsers.
	/// </summary>
	public void CheckHigherCard()
	{
		int winner = -1;

		for (int key = 0; key < currentUsers.Count; key++)
		{
			if (currentUsers[key].status != User_Panel.statusClicked.Packed)
			{
				currentUsers[key].HighCard();
			}
		}

		// Example with two tied hands, [13,10,5] against [13,9,7]: position 1 gives 10 > 9, so
		// winner becomes 0. If every position is equal, winner stays -1.
		for (int indexValue = 0; indexValue < sortPlayerPoints.Count - 1; indexValue++)
		{
			for (int tempIndexValue = indexValue + 1; tempIndexValue < sortPlayerPoints.Count; tempIndexValue++)
			{
				for (int i = 0; i < currentUsers[sortPlayerPoints.Keys.ElementAt(indexValue)].userPoints.Count; i++)
				{
					if (currentUsers[sortPlayerPoints.Keys.ElementAt(indexValue)].userPoints[i] > currentUsers[sortPlayerPoints.Keys.ElementAt(tempIndexValue)].userPoints[i])
					{
						winner = indexValue;
						break;
					}
					else if (currentUsers[sortPlayerPoints.Keys.ElementAt(indexValue)].userPoints[i] < currentUsers[sortPlayerPoints.Keys.ElementAt(tempIndexValue)].userPoints[i])
					{
						winner = tempIndexValue;
						break;
					}
				}

				// When the later entry wins, this inner pass stops and the outer loop tries the
				// next entry. When the earlier entry wins, the remaining entries are still
				// compared against it.
				if (winner.Equals(tempIndexValue))
				{
					break;
				}
				else if (winner.Equals(indexValue))
				{
					continue;
				}
			}

			if (winner.Equals(indexValue))
			{
				break;
			}
		}

		// When No winner find, Check whose claim's a show and show 
		if (!winner.Equals(-1))
		{
			StartCoroutine("ShowWinner", sortPlayerPoints.Keys.ElementAt(winner));
		}
		else if (sortPlayerPoints.Count == 2)
		{
			if (currentUsers[sortPlayerPoints.Keys.ElementAt(0)].isShowClicked)
			{
				StartCoroutine("ShowWinner", sortPlayerPoints.Keys.ElementAt(1));
			}
			else if (currentUsers[sortPlayerPoints.Keys.ElementAt(1)].isShowClicked)
			{
				StartCoroutine("ShowWinner", sortPlayerPoints.Keys.ElementAt(0));
			}
			else
			{
				table_Panel.winText.text = "Game is Draw";
				StartCoroutine("ShowMultipleWinner");
			}
		}
		else
		{
			table_Panel.winText.text = "Game is Draw";
			StartCoroutine("ShowMultipleWinner");
		}
	}

	/// <summary>
	/// Only the master posts the win, with the whole table money as the amount. Every client then
	/// reveals unpacked hands, credits the winner after commission, plays the win effects and asks
	/// table_Panel to begin the next round.
	/// </summary>
	IEnumerator ShowWinner(int winner)
	{
		if (PhotonNetwork.isMasterClient)
		{
			amount = table_Panel.totalTableMoney;
			action_Type = Constants.Action_Type.win;
			SendWinApi(currentUsers[winner].userLoginId);
		}

		// The commission is the table money divided by appCommission, which must parse to a
		// non-zero integer. For example, 1000 with "10" gives a commission of 100 and 900 to the
		// winner.
		int tableCommission = table_Panel.totalTableMoney / int.Parse(UserProfile.Instance.appCommission);
		int totalEarnMoney = table_Panel.totalTableMoney - tableCommission;

		yield return new WaitForSeconds(0.5f);

		if (!aI_Player.aiPlayerMode)
		{
			for (int i = 0; i < currentUsers.Count; i++)
			{
				if (currentUsers[i].status != User_Panel.statusClicked.Packed)
				{
					currentUsers[i].ShowCards();
				}
			}
		}
		else
		{
			// AI mode reveals only the first two current users.
			currentUsers[0].ShowAICards();
			currentUsers[1].ShowAICards();
		}

		yield return new WaitForSeconds(1f);

		table_Panel.tableMoneyObj.SetActive(false);
		table_Panel.tableMsgObj.SetActive(true);
		table_Panel.winText.text = currentUsers[winner].userName + " has win the game !";
		SoundManager.instance.winSound.Play();

		currentUsers[winner].FinalTotalMoney(totalEarnMoney);

		currentUsers[winner].winner.GetComponent<RawImage>().enabled = true;
		currentUsers[winner].winnerEffects.GetComponent<RawImage>().enabled = true;

		currentUsers[winner].winner.Play();
		currentUsers[winner].winnerEffects.Play();

		currentUsers[winner].handsWon++;

		// The "#,#" format turns 12345 into "12,345" and turns 0 into an empty string.
		table_Panel.tableCoinAnimation.GetComponentInChildren<Text>().text = totalEarnMoney.ToString("#,#");
		table_Panel.tableCoinAnimation.Play(currentUsers[winner].animationClipNameIfWinforTableCoin);

		table_Panel.tableCommissionCoinAnimation.GetComponentInChildren<Text>().text = tableCommission.ToString("#,#");
		table_Panel.tableCommissionCoinAnimation.Play();

		table_Panel.StartCoroutine("BeginNextRound");
		StopCoroutine("ShowWinner");
	}

	/// <summary>
	/// Splits the pot after commission evenly among the tied entries in sortPlayerPoints. Integer
	/// division drops the remainder: 901 split two ways pays 450 each. The master posts one draw
	/// action per tied player, each carrying the same share.
	/// </summary>
	IEnumerator ShowMultipleWinner()
	{
		int tableCommission = table_Panel.totalTableMoney / int.Parse(UserProfile.Instance.appCommission);
		int totalEarnMoney = table_Panel.totalTableMoney - tableCommission;

		if (PhotonNetwork.isMasterClient)
		{
			amount = totalEarnMoney / sortPlayerPoints.Count;
			action_Type = Constants.Action_Type.draw;

			for (int i = 0; i < sortPlayerPoints.Count; i++)
			{
				SendWinApi(currentUsers[sortPlayerPoints.Keys.ElementAt(i)].userLoginId);
			}
		}

		yield return new WaitForSeconds(0.5f);

		for (int i = 0; i < currentUsers.Count; i++)
		{
			if (currentUsers[i].status != User_Panel.statusClicked.Packed)
			{
				currentUsers[i].ShowCards();
			}
		}

		yield return new WaitForSeconds(1f);

		table_Panel.tableMsgObj.SetActive(true);

		// Credits and animates the tied winners one at a time, one second apart, before the
		// commission animation plays.
		for (int i = 0; i < sortPlayerPoints.Count; i++)
		{
			currentUsers[sortPlayerPoints.Keys.ElementAt(i)].FinalTotalMoney(totalEarnMoney / sortPlayerPoints.Count);

			currentUsers[sortPlayerPoints.Keys.ElementAt(i)].winner.GetComponent<RawImage>().enabled = true;
			currentUsers[sortPlayerPoints.Keys.ElementAt(i)].winnerEffects.GetComponent<RawImage>().enabled = true;

			currentUsers[sortPlayerPoints.Keys.ElementAt(i)].winner.Play();
			currentUsers[sortPlayerPoints.Keys.ElementAt(i)].winnerEffects.Play();

			currentUsers[sortPlayerPoints.Keys.ElementAt(i)].handsWon++;

			table_Panel.tableCoinAnimation.GetComponentInChildren<Text>().text = (totalEarnMoney / sortPlayerPoints.Count).ToString("#,#");
			table_Panel.tableCoinAnimation.Play(currentUsers[sortPlayerPoints.Keys.ElementAt(i)].animationClipNameIfWinforTableCoin);

			yield return new WaitForSeconds(1f);
		}

		table_Panel.tableMoneyObj.SetActive(false);

		table_Panel.tableCommissionCoinAnimation.GetComponentInChildren<Text>().text = tableCommission.ToString("#,#");
		table_Panel.tableCommissionCoinAnimation.Play();

		table_Panel.StartCoroutine("BeginNextRound");
		StopCoroutine("ShowMultipleWinner");
	}

	/// <summary>
	/// Raises each current player's bootAmount by the table boot, or by twice the boot if that
	/// player has seen their cards. With a boot of 20, a seen player gains 40 and a blind player
	/// gains 20. MinusBootAmount reverses the same amounts.
	/// </summary>
	public void PlusBootAmount()
	{
		for (int i = 0; i < currentUsers.Count; i++)
		{
			if (currentUsers[i].isSeenCards)
			{
				currentUsers[i].bootAmount += table_Panel.bootAmount * 2;
			}
			else
			{
				currentUsers[i].bootAmount += table_Panel.bootAmount;
			}
		}
	}

	public void MinusBootAmount()
	{
		for (int i = 0; i < currentUsers.Count; i++)
		{
			if (currentUsers[i].isSeenCards)
			{
				currentUsers[i].bootAmount -= table_Panel.bootAmount * 2;
			}
			else
			{
				currentUsers[i].bootAmount -= table_Panel.bootAmount;
			}
		}
	}

	/// <summary>
	/// Doubles the table boot and counts the raise; for example, 20 becomes 40.
	/// </summary>
	public void SetBootAmount()
	{
		table_Panel.currentBetPlus++;
		table_Panel.bootAmount += table_Panel.bootAmount;
	}

	/// <summary>
	/// Counts seated players who have neither packed nor stood up.
	/// </summary>
	public int CheckActiveUsers()
	{
		int activeUsers = 0;

		for (int i = 0; i < roomUsers.Count; i++)
		{
			if (!roomUsers[i].status.Equals(User_Panel.statusClicked.Packed) && !roomUsers[i].status.Equals(User_Panel.statusClicked.StandUp))
			{
				activeUsers++;
			}
		}
		return activeUsers;
	}

	/// <summary>
	/// Returns the first current player who has neither packed nor stood up, or null if there is
	/// none. WinningPlayer uses the result without a null check.
	/// </summary>
	public User_Panel WinPlayer()
	{
		for (int i = 0; i < currentUsers.Count; i++)
		{
			if (!currentUsers[i].status.Equals(User_Panel.statusClicked.Packed) && !currentUsers[i].status.Equals(User_Panel.statusClicked.StandUp))
			{
				return currentUsers[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Side show between the local player and the nearest earlier unpacked player, wrapping around.
	/// With four players and currentUser 0, it checks index 3, then 2 if 3 has packed. The lower
	/// score packs, and event 8 sends the loser's index and currentUser to everyone. Equal scores
	/// go to CheckHigherCardSideShow.
	/// </summary>
	public void KickOutPlayerSideShow()
	{
		sortPlayerPoints.Add(currentUser, currentUsers[currentUser].CalculatePoints());

		int pointPlayer = currentUser;

		pointPlayer--;

		if (pointPlayer < 0)
		{
			pointPlayer = currentUsers.Count - 1;
		}

		// Steps back one place, wrapping, until it finds a player who has not packed.
		while (currentUsers[pointPlayer].status == User_Panel.statusClicked.Packed)
		{
			pointPlayer = (pointPlayer + currentUsers.Count - 1) % currentUsers.Count;
		}

		sortPlayerPoints.Add(pointPlayer, currentUsers[pointPlayer].CalculatePoints());

		var sortDic = from pair in sortPlayerPoints orderby pair.Value descending select pair;

		foreach (var item in sortDic)
		{
			finalPlayerPoints.Add(item.Key, item.Value);
		}

		sortPlayerPoints.Clear();

		// After sorting, finalPlayerPoints index 0 is the higher score and index 1 the lower, or
		// the local player first when the scores are equal.
		sortPlayerPoints.Add(finalPlayerPoints.Keys.ElementAt(0), finalPlayerPoints.Values.ElementAt(0));

		if (finalPlayerPoints.Values.ElementAt(0).Equals(finalPlayerPoints.Values.ElementAt(1)))
		{
			sortPlayerPoints.Add(finalPlayerPoints.Keys.ElementAt(1), finalPlayerPoints.Values.ElementAt(1));
			CheckHigherCardSideShow();
		}
		else
		{
			currentUsers[finalPlayerPoints.Keys.ElementAt(1)].PackPhotonPlayer();

			object[] content = new object[] { finalPlayerPoints.Keys.ElementAt(1), currentUser };
			RaiseEventOptions raiseEventOptions = new RaiseEventOptions() { Receivers = ReceiverGroup.All };
			PhotonNetwork.RaiseEvent(8, content, true, raiseEventOptions);
			// Both dictionaries are cleared so a later side show or showdown can add the same keys
			// again.
			sortPlayerPoints.Clear();
			finalPlayerPoints.Clear();
		}
	}

	/// <summary>
	/// Compares the two tied hands position by position after HighCard. The side with the lower
	/// value at the first difference is packed and announced with event 8. sortPlayerPoints and
	/// finalPlayerPoints list the same two keys in the same order, so the indexes line up.
	/// </summary>
	public void CheckHigherCardSideShow()
	{
		for (int key = 0; key < finalPlayerPoints.Count; key++)
		{
			currentUsers[finalPlayerPoints.Keys.ElementAt(key)].HighCard();
		}

		for (int i = 0; i < currentUsers[sortPlayerPoints.Keys.ElementAt(0)].userPoints.Count; i++)
		{
			if (currentUsers[sortPlayerPoints.Keys.ElementAt(0)].userPoints[i] > currentUsers[sortPlayerPoints.Keys.ElementAt(1)].userPoints[i])
			{
				currentUsers[finalPlayerPoints.Keys.ElementAt(1)].PackPhotonPlayer();

				object[] content = new object[] { finalPlayerPoints.Keys.ElementAt(1), currentUser };
				RaiseEventOptions raiseEventOptions = new RaiseEventOptions() { Receivers = ReceiverGroup.All };
				PhotonNetwork.RaiseEvent(8, content, true, raiseEventOptions);
				sortPlayerPoints.Clear();
				finalPlayerPoints.Clear();
				return;
			}
			else if (currentUsers[sortPlayerPoints.Keys.ElementAt(0)].userPoints[i] < currentUsers[sortPlayerPoints.Keys.ElementAt(1)].userPoints[i])
			{
				currentUsers[finalPlayerPoints.Keys.ElementAt(0)].PackPhotonPlayer();

				object[] content = new object[] { finalPlayerPoints.Keys.ElementAt(0), currentUser };
				RaiseEventOptions raiseEventOptions = new RaiseEventOptions() { Receivers = ReceiverGroup.All };
				PhotonNetwork.RaiseEvent(8, content, true, raiseEventOptions);
				sortPlayerPoints.Clear();
				finalPlayerPoints.Clear();
				return;
			}
		}

		// Fully equal hands pack entry 0. On equal scores the stable sort kept the local player
		// first, so the player who asked for the side show packs.
		currentUsers[finalPlayerPoints.Keys.ElementAt(0)].PackPhotonPlayer();

		object[] content2 = new object[] { finalPlayerPoints.Keys.ElementAt(0), currentUser };
		RaiseEventOptions raiseEventOptions2 = new RaiseEventOptions() { Receivers = ReceiverGroup.All };
		PhotonNetwork.RaiseEvent(8, content2, true, raiseEventOptions2);
		sortPlayerPoints.Clear();
		finalPlayerPoints.Clear();
	}

	//Arrange Users
	public void CreatePlayer()
	{
		foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
		{
			playersConnected.Add(photonPlayer.UserId);
		}

		UserProfile.Instance.seatNo = System.Array.IndexOf(UserProfile.Instance.currentSeats, PhotonNetwork.player.UserId);

		int seatNo = 4 - UserProfile.Instance.seatNo;

		for (int i = 0; i < UserProfile.Instance.currentSeats.Length; i++)
		{
			if (string.IsNullOrEmpty(UserProfile.Instance.currentSeats[i]))
			{
				seatNo++;

				if (seatNo >= UserProfile.Instance.currentSeats.Length)
				{
					seatNo = 0;
				}
			}
			else
			{
				roomUsers.Add(user_Panels[seatNo]);

				// Copies name, ids and profile URL from the matching Photon player's custom
				// properties. The userLoginId, fbID and profileURL properties must be present for
				// ToString to succeed.
				for (int j = 0; j < PhotonNetwork.playerList.Length; j++)
				{
					if (PhotonNetwork.playerList[j].UserId.Equals(UserProfile.Instance.currentSeats[i]))
					{
						user_Panels[seatNo].gameObject.name = PhotonNetwork.playerList[j].NickName;

						user_Panels[seatNo].userId = PhotonNetwork.playerList[j].UserId;
						user_Panels[seatNo].userLoginId = PhotonNetwork.playerList[j].CustomProperties["userLoginId"].ToString();
						user_Panels[seatNo].fbUSerID = PhotonNetwork.playerList[j].CustomProperties["fbID"].ToString();
						user_Panels[seatNo].profileURL = PhotonNetwork.playerList[j].CustomProperties["profileURL"].ToString();

						user_Panels[seatNo].JoinPlayerRoom();
						break;
					}
				}

				seatNo++;

				if (seatNo >= UserProfile.Instance.currentSeats.Length)
				{
					seatNo = 0;
				}
			}
		} 

		// Shows the crown only on the player whose id matches the room's CrownWin property;
		// everyone else's crown is hidden.
		for (int i = 0; i < roomUsers.Count; i++)
		{
			if (roomUsers[i].userId.Equals(PhotonNetwork.room.CustomProperties["CrownWin"]))
			{
				for (int j = 0; j < roomUsers.Count; j++)
				{
					roomUsers[j].crownWinner.enabled = false;
				}
				roomUsers[i].crownWinner.enabled = true;
			}
		}
	}

	// Photon Players
	public void AddNewPlayer(PhotonPlayer newPlayer)
	{
		for (int i = 0; i < UserProfile.Instance.currentSeats.Length; i++)
		{
			if (UserProfile.Instance.currentSeats[i].Equals(newPlayer.UserId))
			{
				chairNo = i;
				break;
			}
		}

		int seatNo;

		if (UserProfile.Instance.seatNo > chairNo)
		{
			seatNo = UserProfile.Instance.seatNo - chairNo;
			seatNo = 4 - seatNo;
		}
		else
		{
			seatNo = chairNo - UserProfile.Instance.seatNo;
			seatNo = 4 + seatNo;

			if (seatNo > 4)
			{
				seatNo = seatNo - 5;
			}
		}

		user_Panels[seatNo].gameObject.name = newPlayer.NickName;

		user_Panels[seatNo].userId = newPlayer.UserId;
		user_Panels[seatNo].userLoginId = newPlayer.CustomProperties["userLoginId"].ToString();
		user_Panels[seatNo].fbUSerID = newPlayer.CustomProperties["fbID"].ToString();
		user_Panels[seatNo].profileURL = newPlayer.CustomProperties["profileURL"].ToString();

		// The panel is inserted at the seat index instead of appended.
		roomUsers.Insert(chairNo, user_Panels[seatNo]);

		user_Panels[seatNo].JoinPlayerRoom();
	}

	// AIBlock
	public void AddAIPlayer()
	{
		for (int i = 0; i < aI_Player.currentSeats.Length; i++)
		{
			if (string.IsNullOrEmpty(aI_Player.currentSeats[i]))
			{
				chairNo = i;

				aI_Player.seatNo = i;
				aI_Player.currentSeats[i] = aI_Player.user_Id;
				break;
			}
		}

		int seatNo;

		if (UserProfile.Instance.seatNo > chairNo)
		{
			seatNo = UserProfile.Instance.seatNo - chairNo;
			seatNo = 4 - seatNo;
		}
		else
		{
			seatNo = chairNo - UserProfile.Instance.seatNo;
			seatNo = 4 + seatNo;

			if (seatNo > 4)
			{
				seatNo = seatNo - 5;
			}
		}

		user_Panels[seatNo].gameObject.name = aI_Player.userName;

		user_Panels[seatNo].userName = aI_Player.userName;
		user_Panels[seatNo].userId = aI_Player.user_Id;
		user_Panels[seatNo].userLoginId = aI_Player.user_Id;

		aI_Player.ai_Panel = user_Panels[seatNo];

		roomUsers.Add(user_Panels[seatNo]);

		user_Panels[seatNo].JoinAIRoom();
	}

	// Check All Current Users Points Play PhotonEvent
	public void CheckPointsPhoton()
	{
		for (int i = 0; i < currentUsers.Count; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				checkNumber_Points(currentUsers[i].userCardNo[j], i);
			}
		}
	}

	// Check All Players Are Ready
	public bool CheckPlayerIsReady()
	{
		for (int i = 0; i < currentUsers.Count; i++)
		{

			if (currentUsers[i].status.Equals(User_Panel.statusClicked.NotReady))
			{
				for (int j = 0; j < PhotonNetwork.playerList.Length; j++)
				{
					if (PhotonNetwork.playerList[j].UserId.Equals(currentUsers[i].userId))
					{
						if (!PhotonNetwork.playerList[j].IsInactive)
						{
							return false;
						}
						else if (PhotonNetwork.playerList[j].IsInactive)
						{
							if (PhotonNetwork.isMasterClient)
							{
								action_Type = Constants.Action_Type.boot;
								amount = table_Panel.bootAmount;

								StartCoroutine("SendInactiveUserBootAmountAction", PhotonNetwork.playerList[j].UserId);
							}
						}
					}
				}       
			}
		}

		return true; 
	}

	// Check All Players Are SeenCards
	public bool CheckPlayerIsSeenCards()
	{
		for (int i = 0; i < currentUsers.Count; i++)
		{
			if (!currentUsers[i].status.Equals(User_Panel.statusClicked.ShowGame) && !currentUsers[i].status.Equals(User_Panel.statusClicked.Packed))
			{
				return false;
			}
		}
		return true;
	}

	// Remove Player
	public void RemovePlayer(int indexValue)
	{
		roomUsers[indexValue].LeftRoomPlayer(); 

		if (currentUsers.Contains(roomUsers[indexValue]))
		{
			currentUsers.Remove(roomUsers[indexValue]);
		}

		roomUsers.RemoveAt(indexValue);

		if (currentUsers.Count > 0)
		{
			for (int i = 0; i < currentUsers.Count; i++)
			{
				if (PhotonNetwork.player.UserId.Equals(currentUsers[i].userId))
				{
					currentUser = i;
				}
			}
		}
		else
		{
			for (int i = 0; i < roomUsers.Count; i++)
			{
				if (PhotonNetwork.player.UserId.Equals(roomUsers[i].userId))
				{
					currentUser = i;
				}
			}
		}

		if (CheckActiveUsers().Equals(1))
		{
			if (table_Panel.newRound)
			{
				table_Panel.newRound = false;
				table_Panel.currentMode = Table_Panel.gameMode.Init;
				table_Panel.StopCoroutine("BeginGame");
			}

			table_Panel.tableMsgObj.SetActive(false);

			if (table_Panel.currentMode == Table_Panel.gameMode.Running)
			{
				WinningPlayer();
			}
		}
		else
		{
			if (table_Panel.currentMode == Table_Panel.gameMode.Running && indexValue.Equals(PlayerCore.instance.turnManager.Turn - 1))
			{
				PlayerCore.instance.turnManager.ResetTurn();
			}

			if (roomUsers.Count.Equals(0))
			{
				if (table_Panel.newRound)
				{
					table_Panel.newRound = false;
					table_Panel.currentMode = Table_Panel.gameMode.Init;
					table_Panel.StopCoroutine("BeginGame");
				}

				table_Panel.tableMsgObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Pays the whole pot, minus commission, to the only remaining active player without a
	/// showdown. It also clears the turn timer visuals and ends the turn before the next round
	/// starts. Only the master posts the win.
	/// </summary>
	public void WinningPlayer()
	{
		User_Panel winPlayer = WinPlayer();

		if (PhotonNetwork.isMasterClient)
		{
			amount = table_Panel.totalTableMoney;
			action_Type = Constants.Action_Type.win;
			SendWinApi(winPlayer.userLoginId);
		}

		int tableCommission = table_Panel.totalTableMoney / int.Parse(UserProfile.Instance.appCommission);
		int totalEarnMoney = table_Panel.totalTableMoney - tableCommission;

		winPlayer.FinalTotalMoney(totalEarnMoney);

		table_Panel.tableMsgObj.SetActive(true);
		table_Panel.winText.text = winPlayer.userName + " has win the game !";

		winPlayer.handsWon++;

		SoundManager.instance.winSound.Play();

		winPlayer.borderCicle.enabled = false;
		winPlayer.timerFillAmount.enabled = false;

		winPlayer.winner.GetComponent<RawImage>().enabled = true;
		winPlayer.winnerEffects.GetComponent<RawImage>().enabled = true;

		winPlayer.winner.Play();
		winPlayer.winnerEffects.Play();

		table_Panel.tableMoneyObj.SetActive(false);

		table_Panel.tableCoinAnimation.GetComponentInChildren<Text>().text = totalEarnMoney.ToString("#,#");
		table_Panel.tableCoinAnimation.Play(winPlayer.animationClipNameIfWinforTableCoin);

		table_Panel.tableCommissionCoinAnimation.GetComponentInChildren<Text>().text = tableCommission.ToString("#,#");
		table_Panel.tableCommissionCoinAnimation.Play();

		table_Panel.timer = 10f;

		// The turn-close clip plays only while the turn panel's pivot y is below 2.
		if (table_Panel.userTurnAnimation.GetComponent<RectTransform>().pivot.y < 2f)
		{
			table_Panel.userTurnAnimation.Play("TurnClose");
		}

		winPlayer.username_Price.Stop();

		// Other players' panels only have their name and money repositioned. The local winner also
		// has the seen button hidden and all three card images disabled and reset to
		// cardTextures[0].
		if (!PhotonNetwork.player.UserId.Equals(winPlayer.userId))
		{
			winPlayer.userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(25, 0.5f);
			winPlayer.moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
			winPlayer.moneyText.gameObject.SetActive(true);
		}
		else
		{
			winPlayer.userNameTxt.GetComponent<RectTransform>().pivot = new Vector2(-1f, 0.55f);
			winPlayer.moneyText.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.55f);
			winPlayer.moneyText.gameObject.SetActive(true);

			if (winPlayer.seenCardsObj)
			{
				winPlayer.seenCardsObj.SetActive(false);
			}

			for (int i = 0; i < winPlayer.threeCards.Length; i++)
			{
				winPlayer.threeCards[i].enabled = false;
				winPlayer.threeCards[i].texture = cardTextures[0];
			}
		}

		PlayerCore.instance.turnManager.EndTurn();

		table_Panel.StartCoroutine("BeginNextRound");
	}

	/// <summary>
	/// Finds the largest money won so far, from panel totals in AI mode or from each Photon
	/// player's WinlostMoney property (0 when missing). If no one is above zero, all crowns are
	/// hidden and CrownWin is set to empty. Otherwise the first player with that amount becomes
	/// CrownWin, a property written only in non-AI mode.
	/// </summary>
	public IEnumerator CrownWin()
	{
		yield return new WaitForSeconds(1f);

		if (roomUsers.Count.Equals(0))
		{
			yield break;
		}

		int high = 0;
		int[] winLostMoney;

		if (aI_Player.aiPlayerMode)
		{
			winLostMoney = new int[roomUsers.Count];

			for (int i = 0; i < roomUsers.Count; i++)
			{
				winLostMoney[i] = roomUsers[i].updatedRoundTotalMoney - roomUsers[i].initialTotalMoney;
			}
			high = MaxValue(winLostMoney);
		}
		else
		{
			winLostMoney = new int[PhotonNetwork.playerList.Length];

			for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				if (PhotonNetwork.playerList[i].CustomProperties.ContainsKey("WinlostMoney"))
				{
					winLostMoney[i] = (int)(PhotonNetwork.playerList[i].CustomProperties["WinlostMoney"]);
				}
				else
				{
					winLostMoney[i] = 0;
				}
			}
			high = MaxValue(winLostMoney);
		}

		if (high <= 0)
		{
			for (int i = 0; i < roomUsers.Count; i++)
			{
				roomUsers[i].crownWinner.enabled = false;
			}

			Hashtable setPlayerCrown = new Hashtable { { "CrownWin", string.Empty } };
			PhotonNetwork.room.SetCustomProperties(setPlayerCrown);
			yield break;
		}

		// Array.IndexOf returns the first match, so on a tie the earlier player in the list gets
		// the crown.
		int winnerCrown = Array.IndexOf(winLostMoney, high);

		if (!aI_Player.aiPlayerMode)
		{
			Hashtable setPlayerCrown = new Hashtable { { "CrownWin", PhotonNetwork.playerList[winnerCrown].UserId } };
			PhotonNetwork.room.SetCustomProperties(setPlayerCrown);
		}  
	}

	/// <summary>
	/// Reads values[0] before looping, so the array must hold at least one entry.
	/// </summary>
	private int MaxValue(int[] values)
	{
		int maxValue = values[0];

		for (int i = 1; i < values.Length; i++)
		{
			if (values[i] > maxValue)
			{
				maxValue = values[i];
			}
		}

		return maxValue;
	}

	/// <summary>
	/// Only the master picks the first seat. It uses 0 on the first round; otherwise it moves one
	/// seat on, wrapping, then up to five more seats until one holds a present, non-standing
	/// player. With 5 seats, turnNo 4 wraps to 0. The result goes to all clients, including this
	/// one, as event 11.
	/// </summary>
	public void D_Animation()
	{
		if (PhotonNetwork.isMasterClient)
		{
			if (turnNo.Equals(-1))
			{
				turnNo = 0;
				byte evCode = 11;
				object[] content = new object[] { turnNo };
				bool reliable = true;
				RaiseEventOptions raiseEventOptions = new RaiseEventOptions() { Receivers = ReceiverGroup.All };
				PhotonNetwork.RaiseEvent(evCode, content, reliable, raiseEventOptions);
			}
			else
			{
				turnNo += 1;

				if (aI_Player.aiPlayerMode)
				{
					if (turnNo >= aI_Player.currentSeats.Length)
					{
						turnNo = 0;
					}
				}
				else
				{
					if (turnNo >= UserProfile.Instance.currentSeats.Length)
					{
						turnNo = 0;
					}
				}

				for (int i = 0; i < 5; i++)
				{
					if (CheckExistPlayers())
					{
						break;
					}

					turnNo++;

					if (aI_Player.aiPlayerMode)
					{
						if (turnNo >= aI_Player.currentSeats.Length)
						{
							turnNo = 0;
						}
					}
					else
					{
						if (turnNo >= UserProfile.Instance.currentSeats.Length)
						{
							turnNo = 0;
						}
					}
				}

				byte evCode = 11;
				object[] content = new object[] { turnNo };
				bool reliable = true;
				RaiseEventOptions raiseEventOptions = new RaiseEventOptions() { Receivers = ReceiverGroup.All };
				PhotonNetwork.RaiseEvent(evCode, content, reliable, raiseEventOptions);
			}
		}
	}

	/// <summary>
	/// True when seat turnNo is not empty and a seated player with that id has not stood up. The
	/// seat array comes from aI_Player in AI mode and from UserProfile otherwise.
	/// </summary>
	bool CheckExistPlayers()
	{
		if (aI_Player.aiPlayerMode)
		{
			if (aI_Player.currentSeats[turnNo].Equals(string.Empty))
			{
				return false;
			}

			for (int i = 0; i < roomUsers.Count; i++)
			{
				if (roomUsers[i].userId == aI_Player.currentSeats[turnNo] && roomUsers[i].status != User_Panel.statusClicked.StandUp)
				{
					return true;
				}
			}
		}
		else
		{
			if (UserProfile.Instance.currentSeats[turnNo].Equals(string.Empty))
			{
				return false;
			}

			for (int i = 0; i < roomUsers.Count; i++)
			{
				if (roomUsers[i].userId == UserProfile.Instance.currentSeats[turnNo] && roomUsers[i].status != User_Panel.statusClicked.StandUp)
				{
					return true;
				}
			}
		}

		return false;
	}

	/*API Functions*/
	public void SendTableApi()
	{
		StartCoroutine("SendTableAction");
	}

	/// <summary>
	/// Posts the local user's table action (action_Type, amount, round_Id) and logs the network
	/// error or the server's responseMsg. The result does not change any state.
	/// </summary>
	IEnumerator SendTableAction()
	{
		WWWForm form = new WWWForm();
		form.AddField("c_key", "YOUR_CONSUMER_KEY");
		form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField("user_id", UserProfile.Instance.loginUserID);
		form.AddField("table_id", UserProfile.Instance.tableId);
		form.AddField("round_unique_id", round_Id);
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
			// The body's response field holds a nested JSON string, so it is parsed a second time.
			JSON_Object finalJson = new JSON_Object(www.downloadHandler.text);

			JSON_Object response = new JSON_Object(finalJson.getString("response"));

			string type_response = response.getString("type");
			string message_type = response.getString("responseMsg");

			if (type_response.Equals("True"))
			{
				Debug.Log(message_type);
				yield break;
			}
			else
			{
				Debug.Log(message_type);
				yield break;
			}
		}
	}

	/// <summary>
	/// Same request as SendTableAction, but for the given user id instead of the local login id.
	/// </summary>
	IEnumerator SendInactiveUserBootAmountAction(string userId)
	{
		WWWForm form = new WWWForm();
		form.AddField("c_key", "YOUR_CONSUMER_KEY");
		form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField("user_id", userId);
		form.AddField("table_id", UserProfile.Instance.tableId);
		form.AddField("round_unique_id", round_Id);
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
			JSON_Object finalJson = new JSON_Object(www.downloadHandler.text);

			JSON_Object response = new JSON_Object(finalJson.getString("response"));

			string type_response = response.getString("type");
			string message_type = response.getString("responseMsg");

			if (type_response.Equals("True"))
			{
				Debug.Log(message_type);
				yield break;
			}
			else
			{
				Debug.Log(message_type);
				yield break;
			}
		}
	}

	public void SendWinApi(string userId)
	{
		StartCoroutine("SendWinAction", userId);
	}

	/// <summary>
	/// Same request as SendTableAction, for the given user; callers set action_Type to win or draw
	/// and amount to the payout.
	/// </summary>
	IEnumerator SendWinAction(string userId)
	{
		WWWForm form = new WWWForm();
		form.AddField("c_key", "YOUR_CONSUMER_KEY");
		form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField("user_id", userId);
		form.AddField("table_id", UserProfile.Instance.tableId);
		form.AddField("round_unique_id", round_Id);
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
			JSON_Object finalJson = new JSON_Object(www.downloadHandler.text);

			JSON_Object response = new JSON_Object(finalJson.getString("response"));

			string type_response = response.getString("type");
			string message_type = response.getString("responseMsg");

			if (type_response.Equals("True"))
			{
				Debug.Log(message_type);
				yield break;
			}
			else
			{
				Debug.Log(message_type);
				yield break;
			}
		}
	}

	/// <summary>
	/// Fetches a new unique round code, stores it in round_Id and sends it to the other clients as
	/// event 12. Table actions sent before this finishes carry whatever round_Id held before.
	/// </summary>
	public IEnumerator GetUniqueRoundId()
	{
		WWWForm form = new WWWForm();
		form.AddField("c_key", "YOUR_CONSUMER_KEY");
		form.AddField("c_secret", "YOUR_CONSUMER_SECRET");

		using UnityWebRequest www = UnityWebRequest.Post("https://cardgame.example/wservice/v0.1/generate_unique_code.php", form);

		yield return www.SendWebRequest();

		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
		}
		else
		{
			JSON_Object finalJson = new JSON_Object(www.downloadHandler.text);

			JSON_Object response = new JSON_Object(finalJson.getString("response"));
			JSON_Object responseData = new JSON_Object(response.getString("responseData"));

			round_Id = responseData.getString("unique_code");

			byte evCode = 12;
			object[] content = new object[] { round_Id };
			bool reliable = true;
			RaiseEventOptions raiseEventOptions = new RaiseEventOptions() { Receivers = ReceiverGroup.Others };
			PhotonNetwork.RaiseEvent(evCode, content, reliable, raiseEventOptions);
		}
	}

	public void GetMoney()
	{
		StartCoroutine("Get_Money");
	}

	/// <summary>
	/// Replaces UserProfile.Instance.totalMoney with the balance from the server. user_balance must
	/// parse as an int.
	/// </summary>
	IEnumerator Get_Money()
	{
		WWWForm form = new WWWForm();
		form.AddField("c_key", "YOUR_CONSUMER_KEY");
		form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
		form.AddField("user_id", UserProfile.Instance.loginUserID);

		using UnityWebRequest www = UnityWebRequest.Post("https://cardgame.example/wservice/v0.1/get_money_by_user.php", form);

		yield return www.SendWebRequest();

		if (www.isNetworkError || www.isHttpError)
		{
			Debug.Log(www.error);
		}
		else
		{
			JSON_Object finalJson = new JSON_Object(www.downloadHandler.text);

			JSON_Object response = new JSON_Object(finalJson.getString("response"));

			string type_response = response.getString("type");

			if (type_response.Equals("True"))
			{
				JSON_Object responseData = new JSON_Object(response.getString("responseData"));
				string user_Money = responseData.getString("user_balance");
				UserProfile.Instance.totalMoney = int.Parse(user_Money);
				yield break;
			}
			else
			{
				Debug.Log(response.getString("responseMsg"));
				yield break;
			}
		}
	}

	// Seating Arrangement
	public void SeatsArrange(PhotonPlayer photonPlayer)
	{
		string seats = (string)PhotonNetwork.room.CustomProperties["SeatingArrangement"];

		UserProfile.Instance.currentSeats = seats.Split(","[0]);

		string strSeat = string.Empty;

		if (!UserProfile.Instance.currentSeats.Contains(photonPlayer.UserId))
		{
			for (int i = 0; i < UserProfile.Instance.currentSeats.Length; i++)
			{
				if (UserProfile.Instance.currentSeats[i].Equals(string.Empty))
				{
					if (i.Equals(0))
					{
						strSeat += photonPlayer.UserId + "," + UserProfile.Instance.currentSeats[1] + "," + UserProfile.Instance.currentSeats[2] + "," + UserProfile.Instance.currentSeats[3] + "," + UserProfile.Instance.currentSeats[4];
					}
					else if (i.Equals(1))
					{
						strSeat += photonPlayer.UserId + "," + UserProfile.Instance.currentSeats[2] + "," + UserProfile.Instance.currentSeats[3] + "," + UserProfile.Instance.currentSeats[4];
					}
					else if (i.Equals(2))
					{
						strSeat += photonPlayer.UserId + "," + UserProfile.Instance.currentSeats[3] + "," + UserProfile.Instance.currentSeats[4];
					}
					else if (i.Equals(3))
					{
						strSeat += photonPlayer.UserId + "," + UserProfile.Instance.currentSeats[4];
					}
					else
					{
						strSeat += photonPlayer.UserId;
					}

					Hashtable setSeat = new Hashtable { { "SeatingArrangement", strSeat } };
					PhotonNetwork.room.SetCustomProperties(setSeat);

					UserProfile.Instance.currentSeats[i] = photonPlayer.UserId;
					break;
				}
				strSeat = strSeat + UserProfile.Instance.currentSeats[i] + ",";
			}
		}

		this.seats = (string)PhotonNetwork.room.CustomProperties["SeatingArrangement"];
	}

	/// <summary>
	/// Joins the five local seats back into the comma-separated room property, with no trailing
	/// comma after index 4. For example, ["a","","c","",""] becomes "a,,c,,".
	/// </summary>
	public void SetSeatProperty()
	{
		string strSeat = string.Empty;

		for (int i = 0; i < UserProfile.Instance.currentSeats.Length; i++)
		{
			if (i.Equals(4))
			{
				strSeat += UserProfile.Instance.currentSeats[i];
			}
			else
			{
				strSeat = strSeat + UserProfile.Instance.currentSeats[i] + ",";
			}
		}

		Hashtable setSeat = new Hashtable { { "SeatingArrangement", strSeat } };
		PhotonNetwork.room.SetCustomProperties(setSeat);

		this.seats = (string)PhotonNetwork.room.CustomProperties["SeatingArrangement"];
	}

	/// <summary>
	/// Refreshes the seat array from the room and finds the local player's seat; IndexOf gives -1
	/// when the player is not seated.
	/// </summary>
	public void GetSeatNo()
	{
		string seats = (string)PhotonNetwork.room.CustomProperties["SeatingArrangement"];

		UserProfile.Instance.currentSeats = seats.Split(","[0]);

		UserProfile.Instance.seatNo = System.Array.IndexOf(UserProfile.Instance.currentSeats, PhotonNetwork.player.UserId);
	}

}
