/*
 * Holds the signed-in player's details and seat list on one object that survives scene loads. The
 * first instance to wake becomes Instance, and any later copy destroys itself.
 */
using UnityEngine;

/// <summary>
/// The signed-in player's profile, kept across the Login and Table scenes.
/// </summary>
public class UserProfile : MonoBehaviour
{
    private static UserProfile instance = null;

    public string profileName;
    public string userId;
    public string loginUserID;
    public string userProfileURL;
    public Texture profileImage;
    public int totalMoney;
    public string userPaytmRegisterNumber = string.Empty;
    public string appCommission;
    public string tableId;
    /// <summary>
    /// Five seats of user ids. When a player leaves, the master empties that player's slot.
    /// </summary>
    public string[] currentSeats = new string[5];
    public int seatNo;

    public static UserProfile Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
