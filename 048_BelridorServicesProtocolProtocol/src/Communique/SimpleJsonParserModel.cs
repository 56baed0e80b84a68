/*
 * Defines the concrete node classes that SimpleJsonParser builds, one per kind of JSON value. Each
 * passes its kind and its source span to JsonParsedValue, so every node can give back the exact
 * text it was parsed from, and it stores only its decoded content. The true, false and null nodes
 * have no field of their own and return a constant.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    using System.Collections.Generic;
    using System.Linq;

    #region IParseValues

    /// <summary>
    /// Parsed JSON class for array JSON values.
    /// </summary>
    internal class JsonParsedArrayValue : JsonParsedValue, IJsonArrayValue
    {
        /// <summary>
        /// Keeps the list it is given rather than a copy, so later changes to that list show
        /// through Value.
        /// </summary>
        public JsonParsedArrayValue(List<IJsonValue> value, char[] json, int startIndex, int endIndex)
            : base(JsonValueType.Array, json, startIndex, endIndex)
        {
            Value = value;
        }

        # region IJsonArrayValue

        public List<IJsonValue> Value
        {
            get;
            private set;
        }

        # endregion IJsonArrayValue
    }

    /// <summary>
    /// Parsed JSON class for false JSON values. Keeps track of where in the JSON text stream the data came from.
    /// </summary>
    internal class JsonParsedFalseValue : JsonParsedValue, IJsonFalseValue
    {
        public JsonParsedFalseValue(char[] json, int startIndex, int endIndex)
            : base(JsonValueType.False, json, startIndex, endIndex)
        {
        }

        # region IJsonFalseValue

        public bool Value
        {
            get
            {
                return false;
            }
        }

        # endregion IJsonFalseValue

        /// <summary>
        /// Returns bool's own text, "False" with a capital letter, not the JSON literal;
        /// SimpleJsonParser.Serialize writes "false" instead.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>
    /// Parsed JSON class for null JSON values. Keeps track of where in the JSON text stream the data came from.
    /// </summary>
    internal class JsonParsedNullValue : JsonParsedValue, IJsonNullValue
    {
        public JsonParsedNullValue(char[] json, int startIndex, int endIndex)
            : base(JsonValueType.Null, json, startIndex, endIndex)
        {
        }

        #region IJsonNullValue

        public object Value
        {
            get
            {
                return null;
            }
        }

        #endregion IJsonNullValue

        public override string ToString()
        {
            return "null";
        }
    }

    /// <summary>
    /// Parsed JSON class for number JSON values. Keeps track of where in the JSON text stream the data came from.
    /// </summary>
    internal class JsonParsedNumberValue : JsonParsedValue, IJsonNumberValue
    {
        public JsonParsedNumberValue(double value, char[] json, int startIndex, int endIndex)
            : base(JsonValueType.Number, json, startIndex, endIndex)
        {
            Value = value;
        }

        # region IJsonNumberValue

        public double Value
        {
            get;
            private set;
        }

        # endregion IJsonNumberValue

        public override string ToString()
        {
            // The invariant culture keeps a dot as the decimal separator whatever the thread
            // culture, so 2.5 prints as "2.5".
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Parsed JSON class for object JSON values. Keeps track of where in the JSON text stream the data came from.
    /// </summary>
    internal class JsonParsedObjectValue : JsonParsedValue, IJsonObjectValue
    {
        public JsonParsedObjectValue(Dictionary<IJsonStringValue, IJsonValue> value, char[] json, int startIndex, int endIndex)
            : base(JsonValueType.Object, json, startIndex, endIndex)
        {
            Value = value;
        }

        #region IJsonObjectValue

        /// <summary>
        /// Keyed by the parsed name nodes themselves, which compare by reference, so finding an
        /// entry by its name text goes through Lookup.
        /// </summary>
        public Dictionary<IJsonStringValue, IJsonValue> Value
        {
            get;
            private set;
        }


        /// <summary>
        /// Builds a name-to-value dictionary from Value on first access, and returns that same
        /// dictionary afterwards, so entries added to Value later do not appear in it. ToDictionary
        /// throws when two names have the same text.
        /// </summary>
        public Dictionary<string, IJsonValue> Lookup
        {
            get
            {
                if (lookupDictionary == null)
                {
                    lookupDictionary = this.Value.ToDictionary(kvp => kvp.Key.Value, kvp => kvp.Value);
                }
                return lookupDictionary;
            }
        }
        /// <summary>
        /// Cache for Lookup; it stays null until Lookup is first read.
        /// </summary>
        private Dictionary<string, IJsonValue> lookupDictionary;

        #endregion IJsonObjectValue
    }

    /// <summary>
    /// Parsed JSON class for string JSON values. Keeps track of where in the JSON text stream the data came from.
    /// </summary>
    internal class JsonParsedStringValue : JsonParsedValue, IJsonStringValue
    {
        public JsonParsedStringValue(string value, char[] json, int startIndex, int endIndex)
            : base(JsonValueType.String, json, startIndex, endIndex)
        {
            Value = value;
        }

        #region IJsonStringValue

        public string Value
        {
            get;
            private set;
        }

        #endregion IJsonStringValue

        public override string ToString()
        {
            return Value;
        }
    }

    /// <summary>
    /// Parsed JSON class for true JSON values. Keeps track of where in the JSON text stream the data came from.
    /// </summary>
    internal class JsonParsedTrueValue : JsonParsedValue, IJsonTrueValue
    {
        public JsonParsedTrueValue(char[] json, int startIndex, int endIndex)
            : base(JsonValueType.True, json, startIndex, endIndex)
        {
        }

        # region IJsonTrueValue

        public bool Value
        {
            get
            {
                return true;
            }
        }

        # endregion IJsonTrueValue

        public override string ToString()
        {
            // Returns "True" with a capital letter, bool's own text, not the JSON literal that
            // Serialize writes.
            return Value.ToString();
        }
    }

    #endregion IParseValues
}
