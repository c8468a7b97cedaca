// Stand-in for the Unity engine (UnityEngine.Material, Shader): nothing is drawn, so a material drops
// the values set on it; a shader is only a name.
namespace UnityEngine
{
    public class Shader : Object
    {
        private Shader()
        {
        }

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
        }

        public void SetInt(string name, int value)
        {
        }

        public void SetFloatArray(string name, float[] values)
        {
        }

        public void SetColorArray(string name, Color[] values)
        {
        }
    }
}
