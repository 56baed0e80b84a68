/*
 * Collects the readings taken from ballasts on one DALI loop as ordered name and value text pairs
 * for export. Each AddData call appends exactly one pair, so the list keeps call order and also
 * keeps duplicate names.
 */
namespace Belridor.Gulliver.QuantumResi.DALIParameterExtraction
{
    using System.Collections.Generic;

    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// Holds the DALI Ballast Information that has been fetched using Bus Detection
    /// </summary>
    public class FetchedBallastInfo
    {
        /// <summary>
        /// Writes 0x followed by uppercase hex of at least two digits. For example, 10 becomes 0x0A
        /// and 300 becomes 0x12C.
        /// </summary>
        private const string HexFormat = "0x{0:X2}";

        /// <summary>
        /// Gets the CSV Parameter data
        /// </summary>
        public List<KeyValuePair<string, string>> Parameters { get; private set; }

        /// <summary>
        /// Gets the owner designer Dali loop
        /// </summary>
        public LinkNodeModelView DaliLoop { get; private set; }

        /// <summary>
        /// Constructor for <see cref="FetchedBallastInfo" />
        /// </summary>
        /// <param name="ownerDaliLoop"></param>
        public FetchedBallastInfo(LinkNodeModelView ownerDaliLoop)
        {
            DaliLoop = ownerDaliLoop;
            Parameters = new List<KeyValuePair<string, string>>();
        }

        /// <summary>
        /// Adds the DtaLog data to the CSV data
        /// </summary>
        /// <param name="daliParameterName"></param>
        /// <param name="propertyValue"></param>
        /// <param name="parameterValueType"></param>
        public void AddData(string daliParameterName, string propertyValue, ParameterValueTypes parameterValueType)
        {   
            // The value defaults to the raw text, so readings of other value types pass through
            // unchanged.
            string data = propertyValue;

            if (parameterValueType == ParameterValueTypes.Hexadecimal)
            {
                uint intValue = 0;
                // The parse fails on null, empty, non-numeric or negative text and on values above
                // uint.MaxValue, such as "N/A" or "-1". In those cases the original string is
                // stored instead of a hex form.
                if (uint.TryParse(propertyValue, out intValue))
                {
                    data = string.Format(HexFormat, intValue);
                }
            }
            
            Parameters.Add(new KeyValuePair<string, string>(daliParameterName, data));
        }
    }
}
