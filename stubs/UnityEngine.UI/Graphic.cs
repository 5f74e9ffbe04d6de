// Stand-in for Unity UI (com.unity.ugui) graphics: Graphic, Image, Text. Plain data, nothing is
// drawn. In Unity Graphic derives from UIBehaviour; here straight from MonoBehaviour.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class Image : Graphic
    {
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// Sizes the RectTransform to the sprite's pixel size, as Unity does.
        public void SetNativeSize()
        {
            if (m_Sprite == null)
            {
                return;
            }
            var rt = GetComponent<RectTransform>();
            if (rt != null)
            {
                rt.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
            }
        }
    }

    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}
