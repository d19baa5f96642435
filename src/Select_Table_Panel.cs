/*
 * A table list screen. CreateTables tells Snap_Table how many buttons to build and enables it.
 * JoinTableClick joins the selected table through connectTable when the balance covers that
 * table's amount, then switches to the loading panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class Select_Table_Panel : MonoBehaviour
{
    public Snap_Table snap_Table;

    public void CreateTables(int length)
    {
        snap_Table.totalButtons = length;
        snap_Table.enabled = true;
        this.Open();
    }
    public void CloseClick()
    {
        SoundManager.instance.buttonSound.Play();
        this.Close();
    }
    public void JoinTableClick()
    {
        SoundManager.instance.buttonSound.Play();
        // A balance exactly equal to the table amount is enough to join.
        if (UserProfile.Instance.totalMoney >= snap_Table.tableAmount[snap_Table.SelectedButtonID])
        {
            this.Close();
            // Button ids start at 0, so the table id is one higher. For example, the first button
            // joins table 1.
            UserProfile.Instance.tableId = (snap_Table.SelectedButtonID + 1).ToString();
            GameManager.instance.connectTable.tableBootAmount = snap_Table.tableAmount[snap_Table.SelectedButtonID];
            GameManager.instance.connectTable.JoinRoom();
            GameManager.instance.table_Selection_Panel.Close();
            GameManager.instance.loading_Panel.Open();
            GameManager.instance.loading_Panel.StartCoroutine("LoadTextures");
            PlayerPrefs.SetInt("TempMoney", UserProfile.Instance.totalMoney);
        }
        else
        {
            GameManager.instance.messagePanel.OpenAlert("Sorry","You don't have enough Money to Play this table !");
        }
    }
}
