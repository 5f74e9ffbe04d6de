using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mission slot: the icon of the block to break and how many.
/// </summary>
public class UIPlayMission : MonoBehaviour
{
    public Image Icon;
    public TextMeshProUGUI Count;

    /// <summary>
    /// The mission sprite name is the block's sprite name under Blocks/.
    /// </summary>
    public void SetMission(string spriteName, int count)
    {
        Icon.sprite = BlockAndBallSpritePool.Get(spriteName);
        Count.SetText(count.ToString());
    }
}
