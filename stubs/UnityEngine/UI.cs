// Stand-in for Unity's UnityEngine.UI Text and Image: components that hold what the screen shows.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1);
    }
}
