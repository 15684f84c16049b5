using Facebook.Unity;
using UnityEngine;

/// <summary>The login: the session request built from the saved login, and the log out.</summary>
public class LoginManager : MonoBehaviour
{
    public const string SavedUserIdKey = "login_user_id";

    public static LoginManager Instance { get; private set; }

    /// <summary>The server realm the game logs in to.</summary>
    public static golf.create_session.realm_enum Realm = golf.create_session.realm_enum.DEVELOPMENT;

    void Awake()
    {
        Instance = this;
    }

    public golf.create_session PlayerLoginData
    {
        get
        {
            return new golf.create_session
            {
                user_id = PlayerPrefs.GetString(SavedUserIdKey, string.Empty),
                display_name = GameManager.Instance.ThePlayer.PlayerDisplayName,
                realm = Realm
            };
        }
    }

    /// <summary>Signs out, forgets the saved login and closes the connection without saving.</summary>
    public void LogOutFromFacebookWithoutSaving()
    {
        FB.LogOut();
        PlayerPrefs.DeleteKey(SavedUserIdKey);
        GolfNetworkManager.Instance.Close();
    }
}
