using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BelreZa.CrossPromo.Views
{
    /// <summary>
    /// An Image whose sprite can be set directly or loaded from a URL. Setting the sprite drops a
    /// load still in flight, so a reused row never shows an earlier picture.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class WebImage : MonoBehaviour
    {
        private Image _image;
        private string _url;

        public Image Image
        {
            get
            {
                if (_image == null)
                {
                    _image = GetComponent<Image>();
                }
                return _image;
            }
        }

        public Sprite sprite
        {
            get { return Image.sprite; }
            set
            {
                _url = null;
                Image.sprite = value;
            }
        }

        public void LoadImage(string url)
        {
            _url = url;
            StartCoroutine(LoadImageCoroutine(url));
        }

        private IEnumerator LoadImageCoroutine(string url)
        {
            var www = new WWW(url);

            yield return www;

            // A failed load or one replaced meanwhile keeps the current sprite.
            if (url == _url && string.IsNullOrEmpty(www.error))
            {
                Image.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
            }
        }
    }
}
