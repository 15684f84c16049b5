using Facebook.Unity;
using UnityEngine;

/// <summary>The game's side of Facebook: the pending app requests of the signed-in user.</summary>
public class GolfFacebook : MonoBehaviour
{
    public static GolfFacebook Instance { get; private set; }

    public string LastError { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void AskForPendingApprequests()
    {
        FB.API("/me/apprequests", error => LastError = error);
    }
}
