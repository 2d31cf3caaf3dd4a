// Stand-in for Unity UI (UnityEngine.UI) and TextMeshPro (TMPro): components that hold what the
// screen would show.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}
