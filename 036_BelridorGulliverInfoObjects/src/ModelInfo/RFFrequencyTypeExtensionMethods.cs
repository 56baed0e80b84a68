/*
 * Extension helpers for RFFrequencyType flag values: one splits a combined value into its defined
 * members, the other tests for a single exact frequency.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class RFFrequencyTypeExtensionMethods
    {
        /// <summary>
        /// None is skipped because HasFlag with a zero value is always true. Any defined value
        /// whose bits are all present is returned, in the order Enum.GetValues gives.
        /// </summary>
        public static List<RFFrequencyType> GetAllContainedRFFrequencyTypes(this RFFrequencyType rfFrequency)
        {
            List<RFFrequencyType> listOfRFFrequenceTypes = new List<RFFrequencyType>();

            foreach (RFFrequencyType type in Enum.GetValues(typeof(RFFrequencyType)))
            {
                if (type != RFFrequencyType.None && rfFrequency.HasFlag(type))
                {
                    listOfRFFrequenceTypes.Add(type);
                }
            }
            return listOfRFFrequenceTypes;
        }

        /// <summary>
        /// Uses exact equality, so a combined value that includes this frequency returns false.
        /// </summary>
        public static bool IsClearConnectTypeXMeshFrequency(this RFFrequencyType rfFrequency)
        {
            return rfFrequency == RFFrequencyType.TwentyFourHundredMHz;
        }
    }
}
