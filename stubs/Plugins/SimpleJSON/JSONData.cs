// Stand-in for the SimpleJSON plug-in: a JSON value, kept as its text.

using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    /// <summary>
    /// A string, number or boolean, kept as text ("12", "True"); written as a JSON string.
    /// </summary>
    internal sealed class JSONData : JSONNode
    {
        private string _value;

        public JSONData(string value)
        {
            Value = value;
        }

        public override string Value
        {
            get { return _value; }
            set { _value = value ?? string.Empty; }
        }

        internal override JToken ToToken()
        {
            return new JValue(_value);
        }
    }
}
