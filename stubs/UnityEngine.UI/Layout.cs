// Stand-in for Unity UI (com.unity.ugui) layout components: ScrollRect, CanvasScaler. Plain data,
// no layout pass.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour { }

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
