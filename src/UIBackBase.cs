/*
 * Connects a window to the back key. Its show and hide messages, named by inspector strings,
 * register and unregister it with BackKeyController, and a back press naming this window hides it.
 */
using UnityEngine;

public class UIBackBase : MessageListener
{
    public string ShowMessageID;
    public string HideMessageID;
    public string WindowName;

    private MessageID _showMessageID;
    private MessageID _hideMessageID;
    private BackKeyController.Window _window;

    private bool _register;

    protected override void AwakeImpl()
    {
        base.AwakeImpl();

        // The inspector strings are parsed into enums here, so they must match member names
        // exactly.
        _showMessageID = Util.StringToEnum<MessageID>(ShowMessageID);
        _hideMessageID = Util.StringToEnum<MessageID>(HideMessageID);
        _window = Util.StringToEnum<BackKeyController.Window>(WindowName);
    }

    protected override void AddMessageListener()
    {
        base.AddMessageListener();

        AddListener(_showMessageID);
        AddListener(_hideMessageID);
        AddListener(MessageID.BackKey_Back);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        // _register makes repeated show messages push the window only once.
        if (msgID == _showMessageID && !_register)
        {
            SendMessage(MessageID.BackKey_Register, _window);
            _register = true;
        }

        if (msgID == _hideMessageID && _register)
        {
            SendMessage(MessageID.BackKey_Unregister, _window);
            _register = false;
        }

        if (msgID == MessageID.BackKey_Back)
        {
            if (((BackKeyController.Window)data).Equals(_window))
            {
                // Clearing the flag first means the hide message sent next does not unregister
                // again, since BackKeyController has already popped this window.
                _register = false;
                SendMessage(_hideMessageID, null);
            }
        }
    }
}
