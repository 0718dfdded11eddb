// Stands in for the parts of I2 Localization's SimpleJSON that JSONClass builds on (JSONNode, JSONArray, JSONData, JSONLazyCreator); here, not in stubs/, because Parse makes JSONClass nodes.
namespace I2.Loc.SimpleJSON
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.Json;

    /// <summary>
    /// Serialize writes this tag as the first byte of a node, before that node's own data.
    /// </summary>
    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3
    }

    /// <summary>
    /// A JSON value: object (JSONClass), array (JSONArray) or text (JSONData). A node without
    /// members answers reads with null and ignores writes.
    /// </summary>
    public class JSONNode
    {
        /// <summary>
        /// Base behaviour for every node kind: reads give null and writes are dropped unless a
        /// subclass overrides them.
        /// </summary>
        public virtual JSONNode this[string aKey] { get { return null; } set { } }
        public virtual JSONNode this[int aIndex] { get { return null; } set { } }
        public virtual int Count { get { return 0; } }
        public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public virtual JSONNode Remove(string aKey) { return null; }
        public virtual JSONNode Remove(int aIndex) { return null; }
        /// <summary>
        /// Unlike the key and index overloads, this one hands back the node it was given.
        /// </summary>
        public virtual JSONNode Remove(JSONNode aNode) { return aNode; }
        /// <summary>
        /// The default ignores the indent prefix. A JSONData nested in a pretty-printed array
        /// therefore prints the same as with ToString().
        /// </summary>
        public virtual string ToString(string aPrefix) { return ToString(); }
        public virtual void Serialize(BinaryWriter aWriter) { }

        /// <summary>
        /// A JSONLazyCreator (a read of a missing key) equals null.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            // Only a JSONLazyCreator counts as equal to null; every other comparison is by
            // reference, so a real node never equals a different node with the same content.
            if (b == null && a is JSONLazyCreator)
                return true;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        internal static string Escape(string aText)
        {
            // Backslash, quote and the five listed control characters get two-character escapes;
            // every other character, including other control characters, is copied as is. For
            // example, a"b becomes a\"b.
            var result = new StringBuilder();
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': result.Append("\\\\"); break;
                    case '\"': result.Append("\\\""); break;
                    case '\n': result.Append("\\n"); break;
                    case '\r': result.Append("\\r"); break;
                    case '\t': result.Append("\\t"); break;
                    case '\b': result.Append("\\b"); break;
                    case '\f': result.Append("\\f"); break;
                    default: result.Append(c); break;
                }
            }
            return result.ToString();
        }

        public static JSONNode Parse(string aJSON)
        {
            // The document is disposed once FromElement returns. The tree holds only strings
            // copied out of it. Malformed text makes JsonDocument.Parse throw.
            using (var document = JsonDocument.Parse(aJSON))
                return FromElement(document.RootElement);
        }

        private static JSONNode FromElement(JsonElement element)
        {
            JSONNode node;
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    node = new JSONClass();
                    foreach (var member in element.EnumerateObject())
                        node.Add(member.Name, FromElement(member.Value));
                    return node;
                case JsonValueKind.Array:
                    node = new JSONArray();
                    foreach (var item in element.EnumerateArray())
                        node.Add(null, FromElement(item));
                    return node;
                case JsonValueKind.String:
                    return new JSONData(element.GetString());
                default:
                    // Numbers, true, false and null are kept as their raw text, so 12.50 stays
                    // "12.50" and null becomes the text "null". ToString then quotes them: 5
                    // prints as "5".
                    return new JSONData(element.GetRawText());
            }
        }
    }

    public class JSONArray : JSONNode
    {
        private List<JSONNode> m_List = new List<JSONNode>();

        public override void Add(string aKey, JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public override string ToString()
        {
            // Items are joined with ", ". For example, the parsed array [1, "a"] prints as ["1",
            // "a"].
            return "[" + string.Join(", ", m_List.ConvertAll(n => n.ToString())) + "]";
        }

        public override string ToString(string aPrefix)
        {
            // Each item goes on a new line indented by the prefix plus three spaces, and the
            // closing bracket goes on its own line at the prefix's indent.
            return "[" + string.Join(", ", m_List.ConvertAll(n => "\n" + aPrefix + "   " + n.ToString(aPrefix + "   "))) + "\n" + aPrefix + "]";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte) JSONBinaryTag.Array);
            // The layout is the tag byte, then the item count as a four-byte int, then each item
            // serialized in turn.
            aWriter.Write(m_List.Count);
            foreach (var item in m_List)
                item.Serialize(aWriter);
        }
    }

    public class JSONData : JSONNode
    {
        private string m_Data;

        public JSONData(string aData)
        {
            m_Data = aData;
        }

        public override string ToString()
        {
            return "\"" + Escape(m_Data) + "\"";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte) JSONBinaryTag.Value);
            // BinaryWriter writes the string with a length prefix and then its UTF-8 bytes.
            aWriter.Write(m_Data);
        }
    }

    public class JSONLazyCreator : JSONNode
    {
        /// <summary>
        /// Neither argument is stored. The instance only serves as a value that == treats as null.
        /// </summary>
        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
        }
    }
}
