/*
 * Turns JSON text into a tree of parsed value nodes, and turns such a tree back into compact JSON
 * text. Parsing is a recursive descent over a char array, with one cursor index passed by ref
 * through every helper. NextToken classifies and consumes one token, and LookAhead peeks at the
 * next token from a copy of the index. ParseValue picks ParseString, ParseNumber, ParseObject or
 * ParseArray, and the object and array parsers call back into ParseValue for nested content. A
 * shared success flag, also passed by ref, is cleared at the first failure, and each caller stops
 * as soon as it sees it false. Serialization walks the tree through SerializeValue, switching on
 * each node's ValueType and appending to a single StringBuilder.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// JSON Parser.
    /// </summary>
    public static class SimpleJsonParser
    {
        #region Public

        /// <summary>
        /// Parse a JSON stream, 'pipeline' style.
        /// </summary>
        /// <param name="json">Json to parse into the JSON Value model</param>
        /// <returns>The parsed JsonValue, ready for consumption via the pipe.</returns>
        public static IJsonValue Parse(string json)
        {
            bool success = true;
            IJsonValue value = Parse(json, ref success);
            return success ? value : null;
        }

        /// <summary>
        /// Parse a JSON stream, 'pipeline' style, and return success or failure.
        /// </summary>
        /// <param name="json">Json to parse into the JSON Value model</param>
        /// <param name="success">return parameter denoting whether or not the parse was successful.
        /// <returns>The parsed JsonValue, ready for consumption via the pipe, or null if unsuccessful</returns>
        public static IJsonValue Parse(
            string json,
            ref bool success)
        {
            // The flag starts true, and only the parse steps can clear it. For null input it stays
            // true and null is returned, so null with success true means there was no input, not a
            // failed parse.
            success = true;
            if (json != null)
            {
                // Only the first complete value is read, and text after it is not examined, so "1
                // 2" parses as the number 1. An empty string peeks as None and fails with null.
                char[] charArray = json.ToCharArray();
                int index = 0;
                return ParseValue(charArray, ref index, ref success);
            }

            return null;
        }

        /// <summary>
        /// Serialize a JSON model to a text stream.
        /// </summary>
        /// <param name="json">The JSON model to serialize.</param>
        /// <returns>Returns a text stream serialized from the JSON model provided.</returns>
        public static string Serialize(IJsonValue json)
        {
            // All output goes into this one builder, which the recursive Serialize helpers share.
            // The capacity is only a starting size, and the builder grows as needed.
            System.Text.StringBuilder builder = new System.Text.StringBuilder(stringBuilderCapacity);
            // A false result comes only from a node whose ValueType matches none of the seven
            // handled kinds. In that case the partly written text is dropped and null is returned.
            if (!SerializeValue(json, builder))
            {
                return null;
            }

            return builder.ToString();
        }

        #endregion Public

        #region Private Types

        /// <summary>
        /// Starting capacity for the builders used by Serialize and ParseString; longer text simply
        /// makes them grow.
        /// </summary>
        private const int stringBuilderCapacity = 2000;

        #endregion Private Types

        #region Private Methods

        /// <summary>
        /// Advances index past spaces, tabs, line feeds and carriage returns only. It stops on the
        /// first other character, or leaves index equal to json.Length at the end of the array.
        /// </summary>
        private static void EatWhitespace(
            char[] json,
            ref int index)
        {
            while (index < json.Length)
            {
                if (" \t\n\r".IndexOf(json[index]) == -1)
                {
                    break;
                }

                index++;
            }
        }

        /// <summary>
        /// Returns the index of the last character in a run of digits, signs, dots and exponent
        /// letters that starts at index. For example, for "12.5e3}" starting at 0 it stops at '}'
        /// and returns 5. The run's shape is not checked here; double.TryParse in ParseNumber
        /// decides whether it is a number.
        /// </summary>
        private static int GetLastIndexOfNumber(
            char[] json,
            int index)
        {
            int lastIndex;
            for (lastIndex = index; lastIndex < json.Length; lastIndex++)
            {
                if ("0123456789+-.eE".IndexOf(json[lastIndex]) == -1)
                {
                    break;
                }
            }

            return lastIndex - 1;
        }

        /// <summary>
        /// Runs NextToken on a copy of the index, so neither the whitespace nor the token is
        /// consumed for the caller.
        /// </summary>
        private static TokenType LookAhead(
            char[] json,
            int index)
        {
            int saveIndex = index;
            return NextToken(json, ref saveIndex);
        }

        /// <summary>
        /// Skips whitespace, then classifies and consumes one token. For a string or a number only
        /// the first character is consumed, which is why ParseValue peeks with LookAhead and lets
        /// ParseString or ParseNumber read from the original index.
        /// </summary>
        private static TokenType NextToken(
            char[] json,
            ref int index)
        {
            EatWhitespace(json, ref index);
            // End of input is reported as None, the same token as an unrecognized character, and
            // every caller treats None as failure.
            if (index == json.Length)
            {
                return TokenType.None;
            }

            char firstChar = json[index];
            // The character is consumed before the switch; the code after the switch steps back
            // one place if nothing matched.
            index++;

            switch (firstChar)
            {
                case '{':
                    return TokenType.OpenBrace;
                case '}':
                    return TokenType.CloseBrace;
                case '[':
                    return TokenType.OpenBracket;
                case ']':
                    return TokenType.CloseBracket;
                case ',':
                    return TokenType.Comma;
                case '"':
                    return TokenType.String;
                case '-':
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    // Only '-' or a digit starts a number, so a value such as "+1" or ".5" falls
                    // through to the keyword checks and ends as None.
                    return TokenType.Number;
                case ':':
                    return TokenType.Colon;
            }

            // Undoing the increment makes the keyword checks start at the keyword's first letter.
            // If nothing matches, None is returned with index still on the unrecognized character.
            index--;
            // Counts the characters from index to the end. Each keyword check requires at least
            // the keyword's length, so its indexed reads stay inside the array.
            int remainingLength = json.Length - index;

            // false
            if (remainingLength >= false.ToString().Length)
            {
                // false.ToString() is "False", five characters, the same length as the lowercase
                // literal compared here. The comparison is case-sensitive, and a match consumes
                // exactly those five characters.
                if (json[index] == 'f' &&
                    json[index + 1] == 'a' &&
                    json[index + 2] == 'l' &&
                    json[index + 3] == 's' &&
                    json[index + 4] == 'e')
                {
                    index += false.ToString().Length;
                    return TokenType.False;
                }
            }

            // true
            if (remainingLength >= true.ToString().Length)
            {
                // true.ToString() is "True", four characters long, matching the length of the
                // lowercase literal checked letter by letter.
                if (json[index] == 't' &&
                    json[index + 1] == 'r' &&
                    json[index + 2] == 'u' &&
                    json[index + 3] == 'e')
                {
                    index += true.ToString().Length;
                    return TokenType.True;
                }
            }

            // null
            if (remainingLength >= "null".Length)
            {
                // The same pattern is used for null: four characters must remain, then the letters
                // are compared one by one.
                if (json[index] == 'n' &&
                    json[index + 1] == 'u' &&
                    json[index + 2] == 'l' &&
                    json[index + 3] == 'l')
                {
                    index += "null".Length;
                    return TokenType.Null;
                }
            }

            // No token matched, and index is left on the unrecognized character.
            return TokenType.None;
        }

        /// <summary>
        /// Reads an array starting at its '[' and returns it with the text span it covered. The
        /// loop peeks at each token. A comma is consumed and skipped, and ']' is consumed and ends
        /// the array. End of input or an unknown character fails. Anything else is parsed as an
        /// element. Example: "[1, true]" adds 1, skips the comma, adds true, then stops just after
        /// ']'.
        /// </summary>
        private static IJsonArrayValue ParseArray(
            char[] json,
            ref int index,
            ref bool success)
        {
            // As in every parse method, startIndex is taken before whitespace is skipped, so a
            // node's recorded span can begin with leading whitespace.
            int startIndex = index;
            List<IJsonValue> value = new List<IJsonValue>();
            // Consumes the opening bracket that ParseValue saw through LookAhead.
            NextToken(json, ref index);
            bool done = false;
            while (!done)
            {
                TokenType prospect = LookAhead(json, index);
                // Reaching the end of input before ']' fails the whole parse.
                if (prospect == TokenType.None)
                {
                    success = false;
                    return null;
                }
                else if (prospect == TokenType.Comma)
                {
                    NextToken(json, ref index);
                }
                else if (prospect == TokenType.CloseBracket)
                {
                    NextToken(json, ref index);
                    break;
                }
                else
                {
                    IJsonValue jsonValue = ParseValue(json, ref index, ref success);
                    // An element failure propagates: the flag is already false, and null is
                    // returned up the chain.
                    if (!success)
                    {
                        return null;
                    }

                    value.Add(jsonValue);
                }
            }

            // index now sits just past ']', so the span covers the whole array text.
            return new JsonParsedArrayValue(value, json, startIndex, index);
        }

        /// <summary>
        /// Parses the run of number characters at index with double.TryParse and the invariant
        /// culture, so the decimal separator is always a dot. Example: "-12.5e3," puts lastIndex on
        /// '3', gives charLength 7 and the value -12500, and leaves index on the comma. If TryParse
        /// rejects the run, as with "1.2.3", success becomes false and the node still holds 0.
        /// </summary>
        private static IJsonNumberValue ParseNumber(
            char[] json,
            ref int index,
            ref bool success)
        {
            int startIndex = index;

            // LookAhead skipped whitespace only on a copy of the index, so it has to be skipped
            // again here.
            EatWhitespace(json, ref index);

            int lastIndex = GetLastIndexOfNumber(json, index);
            int charLength = (lastIndex - index) + 1;

            double d;
            // Only characters from GetLastIndexOfNumber's set reach TryParse, so the wider forms
            // that NumberStyles.Any allows, such as currency symbols, never occur here.
            success = double.TryParse(new string(json, index, charLength), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out d);

            // The index moves past the run even when parsing failed; callers check success before
            // using the value.
            index = lastIndex + 1;

            return new JsonParsedNumberValue(d, json, startIndex, index);
        }

        /// <summary>
        /// Reads an object starting at its '{' as a series of name, colon and value entries,
        /// collected in a dictionary keyed by the parsed name nodes. Commas are consumed as they
        /// are met, and '}' ends the object. End of input, a failed name, a missing colon or a
        /// failed value returns null with success false.
        /// </summary>
        private static IJsonObjectValue ParseObject(
            char[] json,
            ref int index,
            ref bool success)
        {
            int startIndex = index;

            Dictionary<IJsonStringValue, IJsonValue> jsonData = new Dictionary<IJsonStringValue, IJsonValue>();
            // Consumes the opening brace that ParseValue saw through LookAhead.
            NextToken(json, ref index);
            bool done = false;
            while (!done)
            {
                TokenType token = LookAhead(json, index);
                if (token == TokenType.None)
                {
                    success = false;
                    return null;
                }
                else if (token == TokenType.Comma)
                {
                    NextToken(json, ref index);
                }
                else if (token == TokenType.CloseBrace)
                {
                    NextToken(json, ref index);
                    return new JsonParsedObjectValue(jsonData, json, startIndex, index);
                }
                else
                {
                    // Each entry begins with its name, read by ParseString from the current index.
                    IJsonStringValue jsonName = ParseString(json, ref index, ref success);
                    if (!success)
                    {
                        success = false;
                        return null;
                    }

                    // The name must be followed directly by a colon; any other token fails the
                    // object.
                    token = NextToken(json, ref index);
                    if (token != TokenType.Colon)
                    {
                        success = false;
                        return null;
                    }

                    IJsonValue value = ParseValue(json, ref index, ref success);
                    if (!success)
                    {
                        success = false;
                        return null;
                    }

                    // Keys are separate node instances, and neither node class overrides equality,
                    // so two entries with the same name text are both kept. Lookup is where names
                    // are matched by their text.
                    jsonData.Add(jsonName, value);
                }
            }

            return new JsonParsedObjectValue(jsonData, json, startIndex, index);
        }

        /// <summary>
        /// Reads a quoted string, turning escape sequences into their characters, and leaves index
        /// just past the closing quote. The first non-whitespace character is taken as the opening
        /// quote. Input that ends before the closing quote, or inside an escape, fails with success
        /// false and null.
        /// </summary>
        private static IJsonStringValue ParseString(
            char[] json,
            ref int index,
            ref bool success)
        {
            int startIndex = index;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(stringBuilderCapacity);

            EatWhitespace(json, ref index);

            // Consumes the opening quote.
            char character = json[index++];
            bool done = false;
            while (!done)
            {
                // Running off the end leaves done false, which fails the parse below.
                if (index == json.Length)
                {
                    break;
                }

                character = json[index++];
                if (character == '"')
                {
                    done = true;
                    break;
                }
                else if (character == '\\')
                {
                    // A backslash as the very last character also ends the loop with done false.
                    if (index == json.Length)
                    {
                        break;
                    }

                    character = json[index++];
                    if (character == '"')
                    {
                        stringBuilder.Append('"');
                    }
                    else if (character == '\\')
                    {
                        stringBuilder.Append('\\');
                    }
                    else if (character == '/')
                    {
                        stringBuilder.Append('/');
                    }
                    else if (character == 'b')
                    {
                        stringBuilder.Append('\b');
                    }
                    else if (character == 'f')
                    {
                        stringBuilder.Append('\f');
                    }
                    else if (character == 'n')
                    {
                        stringBuilder.Append('\n');
                    }
                    else if (character == 'r')
                    {
                        stringBuilder.Append('\r');
                    }
                    else if (character == 't')
                    {
                        stringBuilder.Append('\t');
                    }
                    else if (character == 'u')
                    {
                        int remainingLength = json.Length - index;
                        if (remainingLength < 4)
                        {
                            break;
                        }

                        uint codePoint;
                        if (!(success = uint.TryParse(new string(json, index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out codePoint)))
                        {
                            return new JsonParsedStringValue(string.Empty, json, startIndex, index);
                        }

                        // convert the integer codepoint to a unicode char and add to string
                        stringBuilder.Append((char)codePoint);

                        // skip 4 chars
                        index += 4;
                    }
                }
                else
                {
                    stringBuilder.Append(character);
                }
            }

            // done is set only by the closing quote, so every other way out of the loop is a
            // failure.
            if (!done)
            {
                success = false;
                return null;
            }

            // index is just past the closing quote, so the span includes both quotes.
            return new JsonParsedStringValue(stringBuilder.ToString(), json, startIndex, index);
        }

        /// <summary>
        /// Peeks at the next token and hands off to the matching parse method; keyword literals are
        /// consumed and built right here. Any other token fails with success false and null: end of
        /// input, a stray comma or colon, or a closing brace or bracket.
        /// </summary>
        private static IJsonValue ParseValue(
            char[] json,
            ref int index,
            ref bool success)
        {
            int startIndex = index;

            switch (LookAhead(json, index))
            {
                case TokenType.String:
                    return ParseString(json, ref index, ref success);
                case TokenType.Number:
                    return ParseNumber(json, ref index, ref success);
                case TokenType.OpenBrace:
                    return ParseObject(json, ref index, ref success);
                case TokenType.OpenBracket:
                    return ParseArray(json, ref index, ref success);
                case TokenType.True:
                    NextToken(json, ref index);
                    return new JsonParsedTrueValue(json, startIndex, index);
                case TokenType.False:
                    NextToken(json, ref index);
                    return new JsonParsedFalseValue(json, startIndex, index);
                case TokenType.Null:
                    NextToken(json, ref index);
                    return new JsonParsedNullValue(json, startIndex, index);
            }

            success = false;
            return null;
        }

        /// <summary>
        /// Writes the elements in list order, separated by commas with no spaces. For example, a
        /// list holding 1 and true becomes "[1,true]", and an empty list gives "[]". The first
        /// element that fails stops the loop and returns false, leaving the builder partly written.
        /// </summary>
        private static bool SerializeArray(
            IJsonArrayValue jsonArrayValue,
            System.Text.StringBuilder builder)
        {
            builder.Append("[");
            bool first = true;
            for (int index = 0; index < jsonArrayValue.Value.Count; index++)
            {
                IJsonValue value = jsonArrayValue.Value[index];
                if (!first)
                {
                    builder.Append(",");
                }

                if (!SerializeValue(value, builder))
                {
                    return false;
                }

                first = false;
            }

            builder.Append("]");

            return true;
        }

        private static bool SerializeNumber(
            IJsonNumberValue jsonNumberValue,
            System.Text.StringBuilder builder)
        {
            // Writes the double with the invariant culture, so the decimal separator is always a
            // dot; for example, 2.5 becomes "2.5" whatever the thread culture.
            builder.Append(Convert.ToString(jsonNumberValue.Value, CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Writes each pair as a quoted name, a colon and the value, comma separated and in the
        /// dictionary's enumeration order; an empty object gives "{}".
        /// </summary>
        private static bool SerializeObject(
            IJsonObjectValue jsonObjectValue,
            System.Text.StringBuilder builder)
        {
            builder.Append("{");

            bool first = true;
            foreach (KeyValuePair<IJsonStringValue, IJsonValue> pair in jsonObjectValue.Value)
            {
                if (!first)
                {
                    builder.Append(",");
                }

                // SerializeString always returns true, so its result is not checked.
                SerializeString(pair.Key, builder);
                builder.Append(":");
                if (!SerializeValue(pair.Value, builder))
                {
                    return false;
                }

                first = false;
            }

            builder.Append("}");
            return true;
        }

        private static bool SerializeString(
            IJsonStringValue jsonStringValue,
            System.Text.StringBuilder builder)
        {
            builder.Append("\"");

            char[] charArray = jsonStringValue.Value.ToCharArray();
            foreach (char character in charArray)
            {
                if (character == '"')
                {
                    builder.Append("\\\"");
                }
                else if (character == '\\')
                {
                    builder.Append("\\\\");
                }
                else if (character == '/')
                {
                    builder.Append("\\/");
                }
                else if (character == '\b')
                {
                    builder.Append("\\b");
                }
                else if (character == '\f')
                {
                    builder.Append("\\f");
                }
                else if (character == '\n')
                {
                    builder.Append("\\n");
                }
                else if (character == '\r')
                {
                    builder.Append("\\r");
                }
                else if (character == '\t')
                {
                    builder.Append("\\t");
                }
                else
                {
                    int codepoint = Convert.ToInt32(character);
                    if ((codepoint >= 32) && (codepoint <= 126))
                    {
                        builder.Append(character);
                    }
                    else
                    {
                        builder.Append("\\u" + Convert.ToString(codepoint, 16).PadLeft(4, '0'));
                    }
                }
            }

            builder.Append("\"");
            return true;
        }

        /// <summary>
        /// Dispatches on ValueType and casts to the matching interface; the three literals are
        /// written directly. A ValueType outside the seven handled kinds returns false.
        /// </summary>
        private static bool SerializeValue(
            IJsonValue jsonValue,
            System.Text.StringBuilder builder)
        {
            bool success = true;

            if (jsonValue.ValueType == JsonValueType.String)
            {
                success = SerializeString((IJsonStringValue)jsonValue, builder);
            }
            else if (jsonValue.ValueType == JsonValueType.Number)
            {
                success = SerializeNumber((IJsonNumberValue)jsonValue, builder);
            }
            else if (jsonValue.ValueType == JsonValueType.Object)
            {
                success = SerializeObject((IJsonObjectValue)jsonValue, builder);
            }
            else if (jsonValue.ValueType == JsonValueType.Array)
            {
                success = SerializeArray((IJsonArrayValue)jsonValue, builder);
            }
            else if (jsonValue.ValueType == JsonValueType.True)
            {
                builder.Append("true");
            }
            else if (jsonValue.ValueType == JsonValueType.False)
            {
                builder.Append("false");
            }
            else if (jsonValue.ValueType == JsonValueType.Null)
            {
                builder.Append("null");
            }
            else
            {
                success = false;
            }

            return success;
        }

        #endregion Private Methods

        /// <summary>
        /// Token kinds reported by NextToken. None covers both end of input and an unrecognized
        /// character.
        /// </summary>
        private enum TokenType
        {
            None,
            CloseBrace,
            CloseBracket,
            Colon,
            Comma,
            False,
            Null,
            Number,
            OpenBrace,
            OpenBracket,
            String,
            True,
        }
    }
}
