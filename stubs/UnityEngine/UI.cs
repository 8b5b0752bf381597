// A plain stand-in for the Unity engine, not Unity itself: the UI parts that the scripts set.
namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
    }

    public class Text : Behaviour {
        public string text { get; set; } = "";
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }
}
