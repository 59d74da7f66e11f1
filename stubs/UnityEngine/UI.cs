// Stand-in for the Unity engine's UI: a text and an image that only hold their values for the host.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public float fillAmount;
    }
}
