// Stand-in for SimpleJSON: JSON.Parse and the node members the game reads, handed on to
// System.Text.Json. A missing key or index gives an empty node (Value "", AsInt 0, AsBool false,
// AsArray empty), as SimpleJSON does.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Throws on text that is not JSON.</summary>
        public static JSONNode Parse(string aJSON)
        {
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (var document = JsonDocument.Parse(aJSON, options))
            {
                return JSONNode.Wrap(document.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        // ValueKind Undefined: the node of a missing key or index.
        private protected readonly JsonElement _element;

        private protected JSONNode(JsonElement element)
        {
            _element = element;
        }

        internal static JSONNode Wrap(JsonElement element)
        {
            return element.ValueKind == JsonValueKind.Array ? new JSONArray(element) : new JSONNode(element);
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement value;
                return _element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(aKey, out value) ? Wrap(value) : new JSONNode(default);
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                return _element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < _element.GetArrayLength()
                    ? Wrap(_element[aIndex])
                    : new JSONNode(default);
            }
        }

        /// <summary>A string's text, a number's or literal's JSON text, "" for objects, arrays and missing nodes.</summary>
        public string Value
        {
            get
            {
                switch (_element.ValueKind)
                {
                    case JsonValueKind.String:
                        return _element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                    case JsonValueKind.Null:
                        return _element.GetRawText();
                    default:
                        return "";
                }
            }
        }

        public int AsInt
        {
            get
            {
                double value;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? (int)value : 0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool value;
                return bool.TryParse(Value, out value) ? value : _element.ValueKind != JsonValueKind.Null && Value.Length > 0;
            }
        }

        /// <summary>An empty array for a missing node; null for a node that is not an array.</summary>
        public JSONArray AsArray
        {
            get { return _element.ValueKind == JsonValueKind.Undefined ? new JSONArray(default) : this as JSONArray; }
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        /// <summary>The node as JSON text ("" for a missing node).</summary>
        public override string ToString()
        {
            return _element.ValueKind == JsonValueKind.Undefined ? "" : _element.GetRawText();
        }
    }

    public class JSONArray : JSONNode, IEnumerable<JSONNode>
    {
        internal JSONArray(JsonElement element) : base(element)
        {
        }

        public int Count
        {
            get { return _element.ValueKind == JsonValueKind.Array ? _element.GetArrayLength() : 0; }
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            if (_element.ValueKind != JsonValueKind.Array)
            {
                yield break;
            }

            foreach (var item in _element.EnumerateArray())
            {
                yield return Wrap(item);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
