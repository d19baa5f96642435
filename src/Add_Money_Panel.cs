/*
 * Validates an amount typed by the player and either hands a deposit to the shared in-app web view
 * or posts a withdrawal form and shows the reply. A deposit goes through AddMoneyClick, which
 * builds a query from the user id, amount and transactionId, loads it in GameManager's webView and
 * closes this panel. A withdrawal goes through WithdrawMoneyClick and the WithdrawMoney coroutine.
 * When a reply's type is "True", the message turns green and GetMoney refreshes the wallet.
 * Success then closes the panel about two seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Add_Money_Panel : MonoBehaviour
{
    /// <summary>
    /// errorText doubles as the status line: it is red for validation messages and failed replies,
    /// and green for a successful reply.
    /// </summary>
    public Text totalMoneyText, errorText;
    public InputField amount;
    /// <summary>
    /// Only one of these is active at a time. Add_Withdraw_Panel switches them to put this panel in
    /// deposit or withdrawal mode.
    /// </summary>
    public GameObject addMoneyObj, withdrawObj;

    public string transactionId = "12345678";

    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();

        // Turns off every iconBg entry on the table selection panel before closing. Success does
        // the same when it finishes.
        foreach (var item in GameManager.instance.table_Selection_Panel.iconBg)
        {
            item.enabled = false;
        }

        this.Close();
    }
    public void AddMoneyClick()
    {
        SoundManager.instance.buttonSound.Play();

        // Reset to red first, so any message written below, including a later server message,
        // shows in the error colour.
        errorText.color = new Color32(255, 0, 0, 255);

        // All returns true for an empty string, so the empty case has to be tested first. For
        // example, "250" passes, while "25.5" and "-5" fail because '.' and '-' are not digits.
        bool isNumber = amount.text.All(char.IsDigit);

        if (amount.text.Equals(string.Empty))
        {
            errorText.text = "Please Enter Amount to Add Money !";
            return;
        }
        else if (!isNumber)
        {
            errorText.text = "Please Enter Your Amount In Digits !";
            return;
        }
        else
        {
            errorText.text = String.Empty;
        }

        // The amount can only reach this point as digits, so it is appended to the query exactly
        // as typed.
        string constructedURL = "http://cardgame-api.example/wservice/v0.1/add_money.php?c_key=YOUR_CONSUMER_KEY&c_secret=YOUR_CONSUMER_SECRET&user_id=" + UserProfile.Instance.loginUserID + "&amount=" + amount.text + "&transaction_id=" + transactionId;

        // The web view's cache is cleaned before every load. The view is then shown sliding in
        // from the bottom over 0.4 seconds, and the panel hosting it opens.
        GameManager.instance.webView.CleanCache();
        GameManager.instance.webView.Show(false, transitionType: UniWebViewTransitionEdge.Bottom, duration: 0.4f);
        GameManager.instance.webView.Load(constructedURL,false);
        GameManager.instance.webView_Panel.Open();

        this.Close();
    }

    /// <summary>
    /// Posts the same fields as the deposit query, as a form instead of through the web view, and
    /// handles the reply the same way WithdrawMoney does.
    /// </summary>
    IEnumerator AddMoney()
    {
        WWWForm form = new WWWForm();
        form.AddField("c_key", "YOUR_CONSUMER_KEY");
        form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
        form.AddField("user_id", UserProfile.Instance.loginUserID);
        form.AddField("amount", this.amount.text);
        form.AddField("transaction_id", this.transactionId);

        using (UnityWebRequest www = UnityWebRequest.Post("http://cardgame-api.example/wservice/v0.1/add_money.php", form))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                // The body's response field holds JSON as a string, so it is parsed a second time
                // to reach type and responseMsg.
                JSON_Object jsonObject = new JSON_Object(www.downloadHandler.text);
                JSON_Object response = new JSON_Object(jsonObject.getString("response"));
                var type = response.getString("type");
                var register_msg = response.getString("responseMsg");

                // The comparison is case-sensitive. Any other value, including "true", takes the
                // failure branch and shows responseMsg.
                if (type.Equals("True"))
                {
                    amount.text = string.Empty;
                    errorText.color = new Color32(157, 255, 0, 255);
                    errorText.text = register_msg;
                    StartCoroutine("Success");
                    GameManager.instance.GetMoney();
                }
                else
                {
                    errorText.text = register_msg;
                }
            }
        }
    }
    public void WithdrawMoneyClick()
    {
        SoundManager.instance.buttonSound.Play();

        errorText.color = new Color32(255, 0, 0, 255);

        // Only emptiness is checked here. Any other text, digits or not, is posted as typed.
        if (amount.text.Equals(string.Empty))
        {
            errorText.text = "Please Enter Amount to Withdraw Money !";
            return;
        }
        else
        {
            errorText.text = String.Empty;
        }

        StartCoroutine("WithdrawMoney");
    }
    IEnumerator WithdrawMoney()
    {
        WWWForm form = new WWWForm();
        form.AddField("c_key", "YOUR_CONSUMER_KEY");
        form.AddField("c_secret", "YOUR_CONSUMER_SECRET");
        form.AddField("user_id", UserProfile.Instance.loginUserID);
        form.AddField("amount", this.amount.text);
        form.AddField("transaction_id", this.transactionId);

        using (UnityWebRequest www = UnityWebRequest.Post("http://cardgame-api.example/wservice/v0.1/withdraw_money.php", form))
        {
            // Network and HTTP errors are only logged. errorText keeps what it showed before, and
            // the panel stays open.
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                JSON_Object jsonObject = new JSON_Object(www.downloadHandler.text);
                JSON_Object response = new JSON_Object(jsonObject.getString("response"));
                var type = response.getString("type");
                var register_msg = response.getString("responseMsg");

                if (type.Equals("True"))
                {
                    amount.text = string.Empty;
                    errorText.color = new Color32(157, 255, 0, 255);
                    errorText.text = register_msg;
                    // Started by name, so the panel closes about two seconds later. GetMoney runs
                    // right away.
                    StartCoroutine("Success");
                    GameManager.instance.GetMoney();
                }
                else
                {
                    errorText.text = register_msg;
                }
            }
        }
    }
    /// <summary>
    /// Leaves the green message up for one second, refreshes totalMoneyText through ShowMoney,
    /// waits one more second, then clears the icons and closes.
    /// </summary>
    public IEnumerator Success()
    {
        yield return new WaitForSeconds(1f);
        GameManager.instance.ShowMoney(totalMoneyText);
        yield return new WaitForSeconds(1f);
        foreach (var item in GameManager.instance.table_Selection_Panel.iconBg)
        {
            item.enabled = false;
        }

        this.Close();
        StopCoroutine("Success");
    }
}
