// A plain stand-in for the Unity engine, not Unity itself: the UI parts that the scripts set.
namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Sprite sprite { get; set; }
        private float fill = 1;
        public float fillAmount { get { return fill; } set { fill = System.Math.Clamp(value, 0f, 1f); } }
    }

    public class Text : Behaviour {
        public string text { get; set; } = "";
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }
}
