// Stand-in for the SimpleJSON library (namespace SimpleJSON) that the game uses to read the JSON
// the platform plug-ins answer with. It is built over System.Text.Json: JSON.Parse reads the text
// with JsonDocument and a JSONNode wraps one element of it. Only reading is offered; the game
// builds no JSON.
using System;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>
        /// Parses JSON text. Returns null when the text is empty or not JSON.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            if (string.IsNullOrWhiteSpace(aJSON))
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(aJSON))
                {
                    return new JSONNode(doc.RootElement.Clone());
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// One value of a parsed JSON text. Asking an object for a key it lacks (or an array for an
    /// index past its end) gives a missing node: like a JSON null it compares equal to null, its
    /// Value is empty and its numbers are 0, so chained lookups never throw.
    /// </summary>
    public class JSONNode
    {
        static readonly JSONNode s_Missing = new JSONNode();

        readonly JsonElement m_Element;
        readonly bool m_Exists;

        JSONNode()
        {
            m_Exists = false;
        }

        internal JSONNode(JsonElement element)
        {
            m_Element = element;
            m_Exists = true;
        }

        JsonValueKind Kind
        {
            get { return m_Exists ? m_Element.ValueKind : JsonValueKind.Undefined; }
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (Kind == JsonValueKind.Object && aKey != null && m_Element.TryGetProperty(aKey, out child))
                    return new JSONNode(child);
                return s_Missing;
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (Kind == JsonValueKind.Array && aIndex >= 0 && aIndex < m_Element.GetArrayLength())
                    return new JSONNode(m_Element[aIndex]);
                if (Kind == JsonValueKind.Object && aIndex >= 0)
                {
                    // Objects can be walked by position too, in the order of the text.
                    int i = 0;
                    foreach (JsonProperty property in m_Element.EnumerateObject())
                    {
                        if (i++ == aIndex)
                            return new JSONNode(property.Value);
                    }
                }
                return s_Missing;
            }
        }

        /// <summary>
        /// Number of members of an object or items of an array; 0 for anything else.
        /// </summary>
        public int Count
        {
            get
            {
                switch (Kind)
                {
                    case JsonValueKind.Object:
                        int n = 0;
                        foreach (JsonProperty property in m_Element.EnumerateObject())
                            n++;
                        return n;
                    case JsonValueKind.Array:
                        return m_Element.GetArrayLength();
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// The value as text: a string as it is, a number or bool as written; empty for null,
        /// objects, arrays and missing nodes.
        /// </summary>
        public string Value
        {
            get
            {
                switch (Kind)
                {
                    case JsonValueKind.String:
                        return m_Element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return m_Element.GetRawText();
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// The value as a number: numbers, numeric strings and bools (1/0); 0 otherwise.
        /// </summary>
        public double AsDouble
        {
            get
            {
                double d;
                switch (Kind)
                {
                    case JsonValueKind.Number:
                        return m_Element.GetDouble();
                    case JsonValueKind.String:
                        if (double.TryParse(m_Element.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                            return d;
                        return 0.0;
                    case JsonValueKind.True:
                        return 1.0;
                    default:
                        return 0.0;
                }
            }
        }

        public int AsInt
        {
            get
            {
                int i;
                if (Kind == JsonValueKind.Number && m_Element.TryGetInt32(out i))
                    return i;
                return (int)AsDouble;
            }
        }

        /// <summary>
        /// The node as compact JSON text; empty for a missing node.
        /// </summary>
        public override string ToString()
        {
            return m_Exists ? m_Element.GetRawText() : string.Empty;
        }

        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) ? null : d.Value;
        }

        // A missing node and a JSON null compare equal to null, as in SimpleJSON.
        static bool IsNull(JSONNode n)
        {
            return ReferenceEquals(n, null) || !n.m_Exists || n.m_Element.ValueKind == JsonValueKind.Null;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(b, null))
                return IsNull(a);
            JSONNode other = b as JSONNode;
            if (!ReferenceEquals(other, null) && IsNull(other))
                return IsNull(a);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return m_Exists ? m_Element.GetRawText().GetHashCode() : 0;
        }
    }
}
