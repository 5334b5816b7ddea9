using UnityEngine;

/// <summary>
/// Facebook's part: the phone sign-in, handed on to the Account Kit Android plug-in.
/// </summary>
public class IFacebook : MonoBehaviour
{
    public void PhoneLogin()
    {
        FBAccountKitAndroidPlugin.PhoneLogin();
    }

    void Awake()
    {
        Game.main.FB = this;
    }
}
