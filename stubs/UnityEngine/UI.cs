// Stand-in for Unity's UI components (UnityEngine.UI): they hold what the scripts set and draw
// nothing; the host shows their values.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Type type;
        [SerializeField]
        float fill = 1;

        /// <summary>Kept between 0 and 1, as Unity's.</summary>
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Button : Selectable { }
}
