// Stand-in for the SimpleJSON plug-in: the base of the JSON node tree. Parsing and writing the
// text are handed to Newtonsoft.Json.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    /// <summary>
    /// A JSON value: an object (JSONClass), an array (JSONArray) or a value kept as text. Reading
    /// a key that is not there gives a node that == null and reads as "" / 0 / false / 0f.
    /// </summary>
    public abstract class JSONNode : IEnumerable<JSONNode>
    {
        /// <summary>The child under that key; a node equal to null when there is none.</summary>
        public virtual JSONNode this[string key]
        {
            get { return new JSONMissing(null, key); }
            set { throw new InvalidOperationException("Only a JSON object has keys to set."); }
        }

        /// <summary>The array element at that index; a node equal to null when there is none.</summary>
        public virtual JSONNode this[int index]
        {
            get { return new JSONMissing(null, null); }
        }

        /// <summary>The number of children.</summary>
        public virtual int Count
        {
            get { return 0; }
        }

        /// <summary>The value as text; "" for an object, an array or nothing.</summary>
        public virtual string Value
        {
            get { return string.Empty; }
            set { throw new InvalidOperationException("Only a JSON value can be set."); }
        }

        /// <summary>The value as an integer (invariant culture); 0 when it is none.</summary>
        public int AsInt
        {
            get
            {
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                {
                    return i;
                }
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
            }
        }

        /// <summary>The value as a float (invariant culture); 0 when it is none.</summary>
        public float AsFloat
        {
            get { return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f; }
        }

        /// <summary>True for "true" in any case; false otherwise.</summary>
        public bool AsBool
        {
            get { return bool.TryParse(Value, out bool b) && b; }
        }

        /// <summary>Sets the child under that key (on an object).</summary>
        public virtual void Add(string key, JSONNode node)
        {
            throw new InvalidOperationException("Only a JSON object has keys to add.");
        }

        /// <summary>The children of an array or object.</summary>
        public virtual IEnumerator<JSONNode> GetEnumerator()
        {
            yield break;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>The node as JSON text.</summary>
        public override string ToString()
        {
            return ToToken().ToString(Formatting.None);
        }

        /// <summary>The node as a Newtonsoft.Json token, for writing.</summary>
        internal abstract JToken ToToken();

        /// <summary>True for null and for the node of a missing key.</summary>
        private static bool IsNothing(JSONNode node)
        {
            return node is null || node is JSONMissing;
        }

        public static implicit operator JSONNode(string value)
        {
            return new JSONData(value);
        }

        /// <summary>
        /// The value as text; the JSON text of an object or array; null for null and for the node
        /// of a missing key.
        /// </summary>
        public static implicit operator string(JSONNode node)
        {
            if (IsNothing(node))
            {
                return null;
            }
            return node is JSONData ? node.Value : node.ToString();
        }

        /// <summary>Against null: true when the node is nothing; against a string: by value; against a node: the same node.</summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (b is null || b is JSONMissing)
            {
                return IsNothing(a);
            }
            if (b is string text)
            {
                return !IsNothing(a) && a.Value == text;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public static bool operator ==(JSONNode a, string b)
        {
            return a == (object)b;
        }

        public static bool operator !=(JSONNode a, string b)
        {
            return !(a == (object)b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
