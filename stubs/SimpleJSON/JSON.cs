// Replacement of the SimpleJSON library (namespace SimpleJSON): JSON, JSONNode, JSONClass and JSONArray with the
// members the game calls. A missing key or index reads as a placeholder equal to null that creates its chain only
// when written through; ToString gives standard JSON that Parse reads back; numbers use the invariant culture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            return JSONNode.Parse(text);
        }
    }

    public class JSONNode
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public virtual JSONNode this[string key]
        {
            // Reading a key or index of a plain value gives a placeholder here that equals null
            // and can be read further; SimpleJSON's base indexer gives a real null, so a chained
            // read such as node["a"]["b"] on a number throws there and not here.
            get { return new JSONMissing(this, key, -1); }
            set { }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONMissing(this, null, index); }
            set { }
        }

        public virtual int Count { get { return 0; } }

        public virtual string Value { get { return ""; } }

        // A value setter on an object or array changes nothing; JSONValue and JSONMissing override it.
        internal virtual void SetValue(JSONValue value) { }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        public virtual JSONClass AsObject { get { return this as JSONClass; } }

        /// <summary>
        /// Reading AsInt, AsLong, AsFloat or AsBool on a missing key stores nothing here;
        /// SimpleJSON's lazy placeholder writes the default (0 or false) into its parent on such a
        /// read, so the key then appears in ToString.
        /// </summary>
        public int AsInt
        {
            get { return (int)AsLong; }
            set { SetValue(JSONValue.Number(value.ToString(Inv))); }
        }

        public long AsLong
        {
            get
            {
                string v = Value;
                long l;
                if (long.TryParse(v, NumberStyles.Integer, Inv, out l))
                    return l;
                double d;
                return double.TryParse(v, NumberStyles.Float, Inv, out d) ? (long)d : 0;
            }
            set { SetValue(JSONValue.Number(value.ToString(Inv))); }
        }

        public float AsFloat
        {
            get
            {
                float f;
                return float.TryParse(Value, NumberStyles.Float, Inv, out f) ? f : 0;
            }
            set { SetValue(JSONValue.Number(value.ToString("R", Inv))); }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                // Text other than true or false reads as false here; SimpleJSON returns true for
                // any non-empty text that bool.TryParse rejects, such as "1".
                return bool.TryParse(Value, out b) && b;
            }
            set { SetValue(new JSONValue(value ? "true" : "false", JSONValue.Kind.Bool)); }
        }

        public virtual void Remove(string key) { }

        public virtual void Remove(int index) { }

        internal virtual bool IsNullLike { get { return false; } }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal virtual void Write(StringBuilder sb) { sb.Append("null"); }

        public static implicit operator JSONNode(string s)
        {
            return s == null ? new JSONValue(null, JSONValue.Kind.Null) : new JSONValue(s, JSONValue.Kind.String);
        }

        public static implicit operator string(JSONNode node)
        {
            if ((object)node == null || node.IsNullLike)
                return null;
            // An object or array converts to its JSON text here; SimpleJSON converts through
            // Value, which is the empty string for objects and arrays.
            return node is JSONValue ? node.Value : node.ToString();
        }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = (object)a == null || a.IsNullLike;
            JSONNode nb = b as JSONNode;
            bool bNull = b == null || (nb != null && nb.IsNullLike);
            if (aNull || bNull)
                return aNull && bNull;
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
            return base.GetHashCode();
        }

        internal virtual void Attach(string key, int index, JSONNode child) { }

        internal static JSONNode Stored(JSONNode value)
        {
            return ((object)value == null || value is JSONMissing) ? new JSONValue(null, JSONValue.Kind.Null) : value;
        }

        internal static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        public static JSONNode Parse(string text)
        {
            int pos = 0;
            JSONNode node = ReadValue(text, ref pos);
            SkipSpace(text, ref pos);
            if (pos != text.Length)
                throw new FormatException("JSON: unexpected text at " + pos);
            return node;
        }

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos]))
                pos++;
        }

        static void Expect(string s, ref int pos, char c)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != c)
                throw new FormatException("JSON: '" + c + "' expected at " + pos);
            pos++;
        }

        static JSONNode ReadValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length)
                throw new FormatException("JSON: value expected at " + pos);
            char c = s[pos];
            if (c == '{')
            {
                JSONClass obj = new JSONClass();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}')
                {
                    pos++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    string key = ReadString(s, ref pos);
                    Expect(s, ref pos, ':');
                    obj[key] = ReadValue(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(s, ref pos, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                JSONArray arr = new JSONArray();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']')
                {
                    pos++;
                    return arr;
                }
                while (true)
                {
                    arr[arr.Count] = ReadValue(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',')
                    {
                        pos++;
                        continue;
                    }
                    Expect(s, ref pos, ']');
                    return arr;
                }
            }
            if (c == '"')
                return new JSONValue(ReadString(s, ref pos), JSONValue.Kind.String);
            int start = pos;
            while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '-' || s[pos] == '+' || s[pos] == '.'))
                pos++;
            string word = s.Substring(start, pos - start);
            if (word == "true" || word == "false")
                return new JSONValue(word, JSONValue.Kind.Bool);
            if (word == "null")
                return new JSONValue(null, JSONValue.Kind.Null);
            double d;
            if (word.Length == 0 || !double.TryParse(word, NumberStyles.Float, Inv, out d))
                throw new FormatException("JSON: bad value at " + start);
            return JSONValue.Number(word);
        }

        static string ReadString(string s, ref int pos)
        {
            if (pos >= s.Length || s[pos] != '"')
                throw new FormatException("JSON: string expected at " + pos);
            pos++;
            StringBuilder sb = new StringBuilder();
            while (pos < s.Length && s[pos] != '"')
            {
                char c = s[pos++];
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, Inv));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            if (pos >= s.Length)
                throw new FormatException("JSON: unterminated string");
            pos++;
            return sb.ToString();
        }
    }

    public class JSONClass : JSONNode
    {
        readonly Dictionary<string, JSONNode> mItems = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            get
            {
                JSONNode node;
                return mItems.TryGetValue(key, out node) ? node : new JSONMissing(this, key, -1);
            }
            set { mItems[key] = Stored(value); }
        }

        public override int Count { get { return mItems.Count; } }

        public override void Remove(string key)
        {
            mItems.Remove(key);
        }

        internal override void Attach(string key, int index, JSONNode child)
        {
            if (key != null)
                mItems[key] = child;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (KeyValuePair<string, JSONNode> item in mItems)
            {
                if (!first)
                    sb.Append(',');
                first = false;
                Quote(sb, item.Key);
                sb.Append(':');
                item.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> mItems = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return (index >= 0 && index < mItems.Count) ? mItems[index] : new JSONMissing(this, null, index); }
            set
            {
                // In range replaces; any other index appends.
                if (index >= 0 && index < mItems.Count)
                    mItems[index] = Stored(value);
                else
                    mItems.Add(Stored(value));
            }
        }

        public override int Count { get { return mItems.Count; } }

        public override void Remove(int index)
        {
            if (index >= 0 && index < mItems.Count)
                mItems.RemoveAt(index);
        }

        internal override void Attach(string key, int index, JSONNode child)
        {
            if (key == null)
                this[index] = child;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < mItems.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                mItems[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    class JSONValue : JSONNode
    {
        internal enum Kind { String, Number, Bool, Null }

        string mText;
        Kind mKind;

        internal JSONValue(string text, Kind kind)
        {
            mText = text;
            mKind = kind;
        }

        internal static JSONValue Number(string text)
        {
            return new JSONValue(text, Kind.Number);
        }

        public override string Value { get { return mText; } }

        internal override bool IsNullLike { get { return mKind == Kind.Null; } }

        internal override void SetValue(JSONValue value)
        {
            mText = value.mText;
            mKind = value.mKind;
        }

        internal override void Write(StringBuilder sb)
        {
            if (mKind == Kind.String)
                Quote(sb, mText);
            else
                sb.Append(mKind == Kind.Null ? "null" : mText);
        }
    }

    // What a missing key or index reads as: equal to null, default values, and nothing created until it is
    // written through (then the whole chain is attached to the parent).
    class JSONMissing : JSONNode
    {
        readonly JSONNode mParent;
        readonly string mKey;
        readonly int mIndex;
        JSONNode mCreated;

        internal JSONMissing(JSONNode parent, string key, int index)
        {
            mParent = parent;
            mKey = key;
            mIndex = index;
        }

        public override string Value { get { return null; } }

        internal override bool IsNullLike { get { return true; } }

        public override JSONNode this[string key]
        {
            get { return mCreated != null ? mCreated[key] : new JSONMissing(this, key, -1); }
            set { Create(new JSONClass())[key] = value; }
        }

        public override JSONNode this[int index]
        {
            get { return mCreated != null ? mCreated[index] : new JSONMissing(this, null, index); }
            set { Create(new JSONArray())[index] = value; }
        }

        public override JSONArray AsArray { get { return Create(new JSONArray()).AsArray; } }

        public override JSONClass AsObject { get { return Create(new JSONClass()).AsObject; } }

        internal override void SetValue(JSONValue value)
        {
            mCreated = null;
            Create(value);
        }

        internal override void Attach(string key, int index, JSONNode child)
        {
            Create(key != null ? (JSONNode)new JSONClass() : new JSONArray()).Attach(key, index, child);
        }

        JSONNode Create(JSONNode node)
        {
            if (mCreated == null)
            {
                mCreated = node;
                mParent.Attach(mKey, mIndex, node);
            }
            return mCreated;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }
}
