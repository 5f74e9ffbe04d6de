/*
 * Animates a window in and out on two configurable messages, whose names are parsed from strings
 * at wake. Showing fades the background from transparent to its authored alpha and slides
 * MoveTransform from y 1200 down to 0 in 0.3 s. It can end with a brief squash-and-stretch. Hiding
 * fades out and slides to y −1200. The _show flag stays set until 0.31 s after a hide starts,
 * which blocks a new show during the exit.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIWindowShowHide : MessageListener
{
    private const float Ready_PositionY = 1200.0f;
    private const float Show_PositionY = 0.0f;
    private const float Hide_PositionY = -1200.0f;

	public bool Shake;
	public string ShowMessageID;
    public string HideMessageID;
    public Image Background;
	public Transform MoveTransform;

	private MessageID _showMessageID;
    private MessageID _hideMessageID;
	/// <summary>
	/// The authored background color, used as the fade-in target because the show path resets its
	/// alpha to 0.
	/// </summary>
	private Color _backColor;

	private bool _show;

    protected override void AwakeImpl()
	{
		base.AwakeImpl();
		_backColor = Background.color;
		_showMessageID = Util.StringToEnum<MessageID>(ShowMessageID);
		_hideMessageID = Util.StringToEnum<MessageID>(HideMessageID);
	}

    protected override void AddMessageListener()
    {
        base.AddMessageListener();
        AddListener(_showMessageID);
        AddListener(_hideMessageID);
    }

    protected override void OnMessage(MessageID msgID, object sender, object data)
    {
        base.OnMessage(msgID, sender, data);

        if (msgID == _showMessageID && false == _show)
        {
            _show = true;

            var color = _backColor;
            color.a = 0.0f;
            Background.color = color;
            // SetUpdate(true) runs these tweens on unscaled time, so they still play while
            // Time.timeScale is 0.
            Background.DOFade(_backColor.a, 0.3f).SetUpdate(true);

            var position = MoveTransform.localPosition;
            position.y = Ready_PositionY;
            MoveTransform.localPosition = position;
            MoveTransform.DOLocalMoveY(Show_PositionY, 0.3f).OnComplete(() =>
            {
                if(Shake)
                {
                    // Clears the finished slide and any leftover scale tweens before the wobble
                    // starts.
                    MoveTransform.DOKill();

                    // Y scales 1.02 → 0.98 → 1.0 while X runs the opposite 0.98 → 1.02 → 1.0. Each
                    // step takes 0.08 s, so the wobble lasts 0.24 s.
                    MoveTransform.DOScaleY(1.02f, 0.08f).OnComplete(() =>
                    {
                        MoveTransform.DOScaleY(0.98f, 0.08f).OnComplete(() =>
                        {
                            MoveTransform.DOScaleY(1.0f, 0.08f).SetUpdate(true);
                        }).SetUpdate(true);
                    }).SetUpdate(true);

                    MoveTransform.DOScaleX(0.98f, 0.08f).OnComplete(() =>
                    {
                        MoveTransform.DOScaleX(1.02f, 0.08f).OnComplete(() =>
                        {
                            MoveTransform.DOScaleX(1.0f, 0.08f).SetUpdate(true);
                        }).SetUpdate(true);
                    }).SetUpdate(true);
				}
            }).SetUpdate(true);
        }
        // This is a separate if and not an else, so show and hide messages sharing one id would
        // run both branches in one call.
        if (msgID == _hideMessageID && _show)
        {
            Background.DOFade(0.0f, 0.3f).SetUpdate(true);
            MoveTransform.DOLocalMoveY(Hide_PositionY, 0.3f).SetUpdate(true);

			// _show is cleared only after the 0.3 s exit finishes, so a show message in that
			// window is ignored.
			DOVirtual.DelayedCall(0.31f, () =>
			{
				_show = false;
			});
		}
	}
}
