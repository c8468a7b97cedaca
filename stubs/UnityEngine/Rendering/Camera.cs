// Stand-in for the Unity engine (UnityEngine.Camera): Camera.main is the first active, enabled camera
// of the scene; Render fills the target texture with one colour (nothing is drawn); screen points are
// world points in this host.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }

                return null;
            }
        }

        public RenderTexture targetTexture { get; set; }

        public void Render()
        {
            if (targetTexture == null)
            {
                return;
            }

            // Opaque black.
            var pixels = targetTexture._pixels;
            for (var i = 0; i < pixels.Length; i += 4)
            {
                pixels[i] = pixels[i + 1] = pixels[i + 2] = 0;
                pixels[i + 3] = 255;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(position.x, position.y, 0f);
        }
    }
}
