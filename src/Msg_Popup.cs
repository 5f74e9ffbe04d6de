/*
 * Carries popup text, empty by default, and a PopupController.PopupResult callback.
 */
using UnityEngine;

public class Msg_Popup
{
    public string Text = string.Empty;
    public PopupController.PopupResult CallBack; 
}
