// Stand-in for Unity's UI (UnityEngine.UI): the components hold the values that LittleChef sets, for
// the host to show; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Slider : Component
    {
        public float value, maxValue;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}
