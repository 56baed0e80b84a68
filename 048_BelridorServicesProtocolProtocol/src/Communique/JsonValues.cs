/*
 * Base classes for the JSON nodes. JsonValue records which kind of value a node is, and
 * JsonParsedValue adds the slice of source text the node was parsed from.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    #region Base Class

    internal abstract class JsonValue : IJsonValue
    {
        protected JsonValue(JsonValueType valueType)
        {
            ValueType = valueType;
        }

        #region IValue

        public JsonValueType ValueType { get; private set; }

        #endregion IValue
    }

    #endregion Base Class

    #region Parsed Values

    // Keeps track of where in the JSON text stream the data came from. Only applies to parsed JSON streams.
    internal abstract class JsonParsedValue : JsonValue, IJsonParsedValue
    {
        /// <summary>
        /// Every node from one parse holds this same source array, not a copy.
        /// </summary>
        private char[] json;
        private int startIndex;
        private int length;
        protected JsonParsedValue(JsonValueType valueType, char[] json, int startIndex, int endIndex)
            : base(valueType)
        {
            this.json = json;
            this.startIndex = startIndex;
            // Length is the distance from the start to the index just past the value; for example,
            // start 3 and end 7 give four characters.
            this.length = endIndex - startIndex;
        }
        public string JsonText
        {
            get
            {
                // A new string is built from the array on every read.
                return new string(json, startIndex, length);
            }
        }
    }


    #endregion Parsed Values
}
