/*
 * Fills the table-info popup's texts once when it starts. It reads the boot amount and pot limit
 * from the shared table panel, the blind cap and bet-step constants from Table_Panel, and the
 * commission rate from the user profile.
 */
using UnityEngine;
using UnityEngine.UI;

public class TableInfo_Panel : MonoBehaviour
{
    public Text bootValueText, maxBlindText, chaalLimitText, potLimitText, commissionText;

    // Start is called before the first frame update
    void Start()
    {
        bootValueText.text = "₹ " + CardManager.instance.table_Panel.bootAmount.ToString("#,#");
        maxBlindText.text = Table_Panel.no_of_Blinds.ToString("#,#");
        chaalLimitText.text = "₹ " + CalculateMaxBetValue(CardManager.instance.table_Panel.bootAmount).ToString("#,#");
        potLimitText.text = "₹ " + CardManager.instance.table_Panel.potLimit.ToString("#,#");
        commissionText.text = "Winner has to pay " + UserProfile.Instance.appCommission.ToString() + "% Commision !";
    }

    /// <summary>
    /// Doubles the boot once for each pass over 0 to maxBetPlus inclusive, which is seven passes.
    /// For example, a boot of 50 gives 50 × 2^7 = 6,400.
    /// </summary>
    float CalculateMaxBetValue(float bootAmount)
    {
        float maxBet = bootAmount;
        for (int i = 0; i <= Table_Panel.maxBetPlus; i++)
        {
            maxBet += maxBet;
        }
        return maxBet;
    }

    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
    }
}
