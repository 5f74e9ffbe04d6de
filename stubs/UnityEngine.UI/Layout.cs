// Stand-in for Unity UI (com.unity.ugui) layout components: ScrollRect, CanvasScaler. Plain data,
// no layout pass.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        private RectTransform m_Content;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        private Vector2 m_ReferenceResolution = new Vector2(800, 600);

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }
    }
}
