// Stand-in for the Unity engine (UnityEngine.UI): Graphic, MaskableGraphic, Text and Image. They hold
// their values (colour, text, sprite, fill, material); nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private static Material _defaultMaterial;

        [SerializeField] private Color _color = Color.white;
        [SerializeField] private Material _material;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>The material set on this graphic, else the shared default UI material (never null).</summary>
        public virtual Material material
        {
            get
            {
                if (_material != null)
                {
                    return _material;
                }

                if (_defaultMaterial == null)
                {
                    _defaultMaterial = new Material(Shader.Find("UI/Default"));
                }

                return _defaultMaterial;
            }
            set { _material = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = string.Empty;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        /// <summary>Clamped to 0..1, as Unity does.</summary>
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }
}
