using UnityEngine;

/// <summary>
/// Receives the server's answer to a purchase check (NetController) and tells the player.
/// </summary>
public class GameInAppPurchaseManager
{
    public static GameInAppPurchaseManager Instance = new GameInAppPurchaseManager();

    public void ResultPurchaseCheck(bool succeed, string errorJson)
    {
        Debug.Log("ResultPurchaseCheck succeed:" + succeed + " error:" + errorJson);
        var text = TextManager.Instance.GetText(succeed ? TextManager.Text.PurchaseComplete : TextManager.Text.BillingError);
        Singleton<MessageManager>.Instance.SendMessage(MessageID.Popup_ShowToast, this, new Msg_Popup { Text = text });
    }
}
