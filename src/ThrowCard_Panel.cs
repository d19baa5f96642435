/*
 * Lets a player who has not seen their cards throw one away before a show. Open fills the card
 * images from the user's card numbers, and ThrowCard removes the chosen card and moves the player
 * into ShowGame. Outside AI mode the other clients learn of it through event 5. When isShowClicked
 * is set, the throw also closes the turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThrowCard_Panel : MonoBehaviour
{
    public User_Panel user_Panel;
    public RawImage[] cardImage;
    public RectTransform rectTransform;
    /// <summary>
    /// When true, the throw ends in a show. ThrowCard clears it after use.
    /// </summary>
    public bool isShowClicked;

    /// <summary>
    /// Needs at least as many card numbers as image slots. Each slot i shows the texture indexed by
    /// userCardNo[i].
    /// </summary>
    public void Open()
    {
        for (int i = 0; i < cardImage.Length; i++)
        {
            cardImage[i].texture = CardManager.instance.cardTextures[user_Panel.userCardNo[i]];
        }
        GetComponent<Animation>().Play("Open");
    }

    /// <summary>
    /// cardIndex is the index of the card to remove; card numbers and points are removed at the same
    /// index so the two lists stay in step.
    /// </summary>
    public void ThrowCard(int cardIndex)
    {
        user_Panel.userCardNo.RemoveAt(cardIndex);
        user_Panel.userPoints.RemoveAt(cardIndex);
        GetComponent<Animation>().Play("Close");
        if (!CardManager.instance.aI_Player.aiPlayerMode)
        {
            // Event 5 carries the seat index, the removed index and a flag, 1 for a show and 0
            // otherwise. The show case goes to all clients; the other case goes to the other
            // clients only.
            if (isShowClicked)
            {
                isShowClicked = false;
                user_Panel.status = User_Panel.statusClicked.ShowGame;
                byte eventCode = 5;
                object[] content = new object[] { CardManager.instance.currentUser, cardIndex , 1 };
                bool reliable = true;
                var receivers = new RaiseEventOptions { Receivers = ReceiverGroup.All };
                PhotonNetwork.RaiseEvent(eventCode, content, reliable, receivers);
                user_Panel.SeeCardsPhoton();
                user_Panel.ChaalAfterThrowCard_ShowGame();
                CardManager.instance.table_Panel.userTurnAnimation.Play("TurnClose");
            }
            else
            {
                byte eventCode = 5;
                object[] content = new object[] { CardManager.instance.currentUser, cardIndex , 0 };
                bool reliable = true;
                var receivers = new RaiseEventOptions { Receivers = ReceiverGroup.Others };
                PhotonNetwork.RaiseEvent(eventCode, content, reliable, receivers);
                user_Panel.status = User_Panel.statusClicked.ShowGame;
                user_Panel.SeeCardsPhoton();
            }
        }
        else
        {
            // In AI mode nothing is sent, and the show case opens the table's show directly.
            if (isShowClicked)
            {
                user_Panel.status = User_Panel.statusClicked.ShowGame;
                user_Panel.SeeCardsPhoton();
                CardManager.instance.table_Panel.userTurnAnimation.Play("TurnClose");
                user_Panel.ChaalAfterThrowCard_ShowGame();
                CardManager.instance.ShowTable();
                isShowClicked = false;
            }
            else
            {
                user_Panel.status = User_Panel.statusClicked.ShowGame;
                user_Panel.SeeCardsPhoton();
            }
        }
    }
}
