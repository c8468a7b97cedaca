// Stand-in for the Unity engine (UnityEngine.Material, Shader): a material keeps the values set on it;
// a shader is only a name.
using System.Collections.Generic;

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
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
        }

        public void SetInt(string name, int value)
        {
            _values[name] = value;
        }

        public void SetFloatArray(string name, float[] values)
        {
            _values[name] = (float[])values.Clone();
        }

        public void SetColorArray(string name, Color[] values)
        {
            _values[name] = (Color[])values.Clone();
        }
    }
}
