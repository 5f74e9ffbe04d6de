/*
 * Sets the attached Image's sprite from a level number; both background messages do the same
 * thing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMainBacktround : MessageListener
{
	public Sprite[] BackgroundList;
	private int _checkIndex = -1;

	protected override void AddMessageListener()
	{
		base.AddMessageListener();

		AddListener(MessageID.Background_Change_Frist);
		AddListener(MessageID.Background_Change);
	}

	protected override void OnMessage(MessageID msgID, object sender, object data)
	{
		base.OnMessage(msgID, sender, data);

		switch(msgID)
		{
		case MessageID.Background_Change_Frist:
		case MessageID.Background_Change:
			ChangeBackground((int)data);
			break;
		}
	}

	private void ChangeBackground(int level)
	{
		// Levels are grouped by BackgroundChangeLevelCycle and wrap over the sprites. With a cycle
		// of 10 and 3 sprites, level 25 gives 24 / 10 = 2, and level 31 gives 3 % 3 = 0.
		int index = (level - 1) / GameDefine.BackgroundChangeLevelCycle;
		index = index % BackgroundList.Length;
		GetComponent<Image>().sprite = BackgroundList[index];
	}
}
