/*
 * Window whose open, close and refresh hooks and Start are all empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginWindow : UIWindowBase
{
    public override void OnClose()
    {
        
    }

    public override void OnOpen()
    {
      
    }

    public override void OnRefresh()
    {
      
    }

    private void Start()
    {
    }
}
