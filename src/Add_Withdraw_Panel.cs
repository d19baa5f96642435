/*
 * Sends the player into the shared add-money panel in either deposit or withdrawal mode. Each
 * button closes this chooser, toggles addMoneyObj and withdrawObj, and clears the amount and error
 * text. It then sets the placeholder, fills totalMoneyText through ShowMoney and opens the shared
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Add_Withdraw_Panel : MonoBehaviour
{
    public Text totalMoneyText;

    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();

        foreach (var item in GameManager.instance.table_Selection_Panel.iconBg)
        {
            item.enabled = false;
        }

        this.Close();
    }
    public void AddMoneyClick()
    {
        SoundManager.instance.buttonSound.Play();

        this.Close();
        // The two objects are always set opposite each other, so the shared panel shows exactly
        // one mode.
        GameManager.instance.addMoney_Panel.addMoneyObj.SetActive(true);
        GameManager.instance.addMoney_Panel.withdrawObj.SetActive(false);

        GameManager.instance.addMoney_Panel.amount.text = string.Empty;
        GameManager.instance.addMoney_Panel.errorText.text = string.Empty;
        GameManager.instance.addMoney_Panel.amount.placeholder.GetComponent<Text>().text = "Amount";
        GameManager.instance.ShowMoney(GameManager.instance.addMoney_Panel.totalMoneyText);
        GameManager.instance.addMoney_Panel.Open();
    }
    public void WithdrawMoneyClick()
    {
        SoundManager.instance.buttonSound.Play();

        this.Close();
        GameManager.instance.addMoney_Panel.withdrawObj.SetActive(true);
        GameManager.instance.addMoney_Panel.addMoneyObj.SetActive(false);

        GameManager.instance.addMoney_Panel.amount.text = string.Empty;
        GameManager.instance.addMoney_Panel.errorText.text = string.Empty;
        // Apart from which object is active, this placeholder text is the only difference from
        // AddMoneyClick.
        GameManager.instance.addMoney_Panel.amount.placeholder.GetComponent<Text>().text = "Min 200";
        GameManager.instance.ShowMoney(GameManager.instance.addMoney_Panel.totalMoneyText);
        GameManager.instance.addMoney_Panel.Open();
    }

}
