/*
 * Application state that only opens the login window when entered.
 */
using UnityEngine;

public class LoginStatus : IApplicationStatus
{
    public override void OnEnterStatus()
    {
		UIManager.OpenUIWindow<LoginWindow>();

    }

    public override void OnExitStatus()
    {
    }

    public override void OnUpdate()
    {

    }
}
