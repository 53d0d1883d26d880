// Stand-in for Unity's UI package (UnityEngine.UI Text, Image, CanvasScaler): a plain replacement so the
// game's scripts run without the engine. Nothing is drawn; the values are only stored.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public int fontSize = 14;
        public FontStyle fontStyle;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight;
    }
}
