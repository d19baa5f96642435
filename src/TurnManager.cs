using UnityEngine;

/// <summary>
/// Holds whose turn it is at the table and counts the turn's time down.
/// </summary>
public class TurnManager : MonoBehaviour
{
    // 1-based index into CardManager.currentUsers of the player holding the turn.
    public int Turn;
    public float remainingTime;
    public bool isCounting;
    public User_Panel turnUser;

    /// <summary>
    /// Starts the round's turns at currentUsers[index]; the master tells the other clients.
    /// </summary>
    public void StartTurnGame(int index)
    {
        GiveTurn(index);
        if (!CardManager.instance.aI_Player.aiPlayerMode && PhotonNetwork.isMasterClient)
        {
            RaiseEventOptions raiseEventOptions = new RaiseEventOptions() { Receivers = ReceiverGroup.Others };
            PhotonNetwork.RaiseEvent(PlayerCore.turnEvent, new object[] { index }, true, raiseEventOptions);
        }
    }

    public void GiveTurn(int index)
    {
        Turn = index + 1;
        turnUser = CardManager.instance.currentUsers[index];
        remainingTime = CardManager.instance.table_Panel.chaalTimer;
        isCounting = true;
        if (turnUser.userId.Equals(PhotonNetwork.player.UserId))
        {
            turnUser.TurnChange();
        }
        else
        {
            turnUser.OpponentAnimation();
        }
        if (CardManager.instance.aI_Player.aiPlayerMode && turnUser == CardManager.instance.aI_Player.ai_Panel)
        {
            CardManager.instance.aI_Player.StartCoroutine("MakeTurnChaal", 2f);
        }
    }

    public void EndTurn()
    {
        isCounting = false;
    }

    /// <summary>
    /// Gives the turn to the player now at the turn's index, after the holder left the round.
    /// </summary>
    public void ResetTurn()
    {
        EndTurn();
        int count = CardManager.instance.currentUsers.Count;
        for (int i = 0; i < count; i++)
        {
            int index = (Turn - 1 + i) % count;
            if (CardManager.instance.currentUsers[index].status != User_Panel.statusClicked.Packed)
            {
                StartTurnGame(index);
                return;
            }
        }
    }

    void Update()
    {
        if (!isCounting)
        {
            return;
        }
        remainingTime -= Time.deltaTime;
        turnUser.ChangeTimerFillAmount(remainingTime / CardManager.instance.table_Panel.chaalTimer);
        if (remainingTime <= 0f)
        {
            isCounting = false;
            turnUser.TurnTimeEnds();
        }
    }
}
