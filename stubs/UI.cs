// A plain stand-in of Unity's UI and of TextMeshPro, for running the game's scripts here: the
// components only hold what they are given.
using UnityEngine;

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
        public Color color = new Color(1, 1, 1, 1);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
        public Color color;
    }
}
