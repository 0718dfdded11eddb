/*
 * A JSON object node keeps its members in an ordinal, case-sensitive string dictionary and exposes
 * them by key, by position or as a sequence of children. A read by a missing key returns a
 * JSONLazyCreator rather than null, while a positional read out of range returns null. ToString
 * builds compact or indented text by recursing into the child nodes, and Serialize writes a tagged
 * binary form. The static JSON class only forwards parsing to JSONNode.
 */
namespace I2.Loc.SimpleJSON
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    ///////////////////////////////////////
    /// JSONClass
    ///////////////////////////////////////
    public class JSONClass : JSONNode, System.Collections.IEnumerable
    {
        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>(System.StringComparer.Ordinal);

        public override JSONNode this[string aKey]
        {
            get
            {
                // A read by a missing key does not add that key; the JSONLazyCreator is given this
                // node and the key instead.
                if (m_Dict.ContainsKey(aKey))
                    return m_Dict[aKey];
                else
                    return new JSONLazyCreator(this, aKey);
            }
            set
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = value;
                else
                    m_Dict.Add(aKey, value);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;
                // Positions follow the dictionary's enumeration order, and ElementAt walks the
                // entries on every call, so index access costs time in proportion to the position.
                return m_Dict.ElementAt(aIndex).Value;
            }
            set
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;
                // Only an existing entry can be replaced by index. An out-of-range index is
                // ignored, and the entry keeps its key.
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }
        }

        public override int Count
        {
            get { return m_Dict.Count; }
        }


        public override void Add(string aKey, JSONNode aItem)
        {
            // A null or empty key stores the item under a new GUID string, so keyless items are
            // kept and never collide. A non-empty duplicate key overwrites the earlier item.
            if (!string.IsNullOrEmpty(aKey))
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            }
            else
                m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }

        public override JSONNode Remove(string aKey)
        {
            if (!m_Dict.ContainsKey(aKey))
                return null;
            JSONNode tmp = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return tmp;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;
            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                // Compares with the == operator as JSONNode defines it and removes only the first
                // match; when nothing matches, First throws and the catch turns that into a null
                // return.
                var item = m_Dict.Where(k => k.Value == aNode).First();
                m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public override IEnumerable<JSONNode> Childs
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                    yield return N.Value;
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                yield return N;
        }

        public override string ToString()
        {
            string result = "{";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                // The opening brace gives a length of 1, so once the first member is written the
                // length exceeds 2 and every later member is preceded by a comma.
                if (result.Length > 2)
                    result += ", ";
                result += "\"" + Escape(N.Key) + "\":" + N.Value.ToString();
            }

            result += "}";
            return result;
        }

        public override string ToString(string aPrefix)
        {
            string result = "{ ";
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
            {
                // This is the same separator test, shifted by one for the "{ " opener. Each member
                // goes on its own line, three spaces deeper than aPrefix, and its children receive
                // that deeper prefix.
                if (result.Length > 3)
                    result += ", ";
                result += "\n" + aPrefix + "   ";
                result += "\"" + Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix + "   ");
            }

            result += "\n" + aPrefix + "}";
            return result;
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte) JSONBinaryTag.Class);
            // The layout is a tag byte, an Int32 member count, then for each member its key as a
            // BinaryWriter length-prefixed string followed by the child's own serialization.
            aWriter.Write(m_Dict.Count);
            foreach (string K in m_Dict.Keys)
            {
                aWriter.Write(K);
                m_Dict[K].Serialize(aWriter);
            }
        }
    }


    // End of JSONClass

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }
    // End of JSON

}
