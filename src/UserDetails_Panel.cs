/*
 * Fills a player-info popup from the User_Panel it is bound to. In bot mode the win/loss total
 * comes from CardManager's roomUsers; otherwise it comes from the matching Photon player's
 * WinlostMoney property. In both cases the entry is found by comparing user ids.
 */
using UnityEngine;
using UnityEngine.UI;


public class UserDetails_Panel : MonoBehaviour
{
    public RawImage profilePic;
    public Text userNameText;
    public Text handsWonText;
    public Text lostMoneyText;
    public Text totalMoneyText;
    public User_Panel user_Panel;

    /// <summary>
    /// Keeps its previous value when no entry matches the panel's user id.
    /// </summary>
    int winLostMoney;

    public void ShowDetails()
    {
        if (CardManager.instance.aI_Player.aiPlayerMode)
        {
            for (int i = 0; i < CardManager.instance.roomUsers.Count; i++)
            {
                if (CardManager.instance.roomUsers[i].userId.Equals(user_Panel.userId))
                {
                    winLostMoney = CardManager.instance.roomUsers[i].win_lostMoney;
                }
            }
        }
        else
        {
            for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
            {
                if (PhotonNetwork.playerList[i].UserId.Equals(user_Panel.userId))
                {
                    winLostMoney = (int)PhotonNetwork.playerList[i].CustomProperties["WinlostMoney"];
                }
            }
        }

        if (winLostMoney <= 0)
        {
            // Zero is printed directly because the "#,#" format renders 0 as nothing. A loss is
            // negated so it shows as positive: -1500 becomes "LOSS : ₹ 1,500" under a comma group
            // separator.
            if (winLostMoney.Equals(0))
            {
                lostMoneyText.text = "LOSS : ₹ " + winLostMoney.ToString();
            }
            else
            {
                lostMoneyText.text = "LOSS : ₹ " + (-winLostMoney).ToString("#,#");
            }
        }
        else
        {
            lostMoneyText.text = "WIN : ₹ " + winLostMoney.ToString("#,#");
        }

        userNameText.text = user_Panel.userName;
        // "#,0" still prints 0 for an empty balance.
        totalMoneyText.text = "₹ " + user_Panel.totalMoney.ToString("#,0");
        profilePic.texture = user_Panel.profilePic.texture;
        handsWonText.text = "Hands Won : " + user_Panel.handsWon + "/" + user_Panel.handsPlay;
    }

    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
    }
}
