// Stand-in for the UI placeholders (nothing is drawn): Canvas, CanvasGroup, UnityEngine.UI's CanvasScaler,
// Image, Slider and Scrollbar, Sprite, and TextMeshPro's TMP_Text, TextMeshProUGUI and TMP_InputField.
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Slider : Behaviour
    {
        public float value { get; set; }
    }

    public class Scrollbar : Behaviour
    {
        public float value { get; set; }
    }
}

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.Behaviour
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text { get; set; } = "";
    }
}
