/*
 * Keeps the sign-in state for Unity's Social API and saves each result under "socialSignin", so
 * Start signs in again when the last attempt succeeded. Authenticate stays Authenticating until
 * the platform answers, then stores the result, calls the optional callback and raises
 * OnAuthenticateCompleted.
 */
using UnityEngine;
using System;

/// <summary>
/// Sign-in to the platform's game service through Unity's Social API. A player who was signed in
/// is signed in again at start.
/// </summary>
public class ComboSocialPlatform : Singleton<ComboSocialPlatform>
{
    public enum SocialState
    {
        SignOut,
        Authenticating,
        Signin
    }

    public static Action<bool> OnAuthenticateCompleted = (a) => { };

    private SocialState m_currState = SocialState.SignOut;

    public SocialState CurrState { get { return m_currState; } }
    public bool IsAuthenticated { get { return m_currState == SocialState.Signin; } }

    void Start()
    {
        if (SaveSystem.Get("socialSignin", false))
        {
            Authenticate(null);
        }
    }

    public void Authenticate(Action<bool> callback)
    {
        // Stays Authenticating until the platform calls back below.
        m_currState = SocialState.Authenticating;

        Social.localUser.Authenticate(success =>
        {
            m_currState = success ? SocialState.Signin : SocialState.SignOut;
            SaveSystem.Set("socialSignin", success);

            if (callback != null)
            {
                callback(success);
            }

            // The hook starts with an empty handler, so it can be raised without a null check.
            OnAuthenticateCompleted(success);
        });
    }

    public void SignOut()
    {
        m_currState = SocialState.SignOut;
        SaveSystem.Set("socialSignin", false);
    }
}
