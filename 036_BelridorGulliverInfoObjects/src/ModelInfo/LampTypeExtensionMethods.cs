/*
 * Maps a lamp type to the fixture families it can be used in, building a new read-only list on
 * every call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Provides the extension methods for LampTypes.
    /// </summary>
    public static class LampTypeExtensionMethods
    {
        /// <summary>
        /// The result can hold one entry, several entries or none, so callers must handle an empty
        /// collection as well as the None marker.
        /// </summary>
        public static ReadOnlyCollection<FixtureFamily> GetFamily(this LampType lampType)
        {
            List<FixtureFamily> familyList = new List<FixtureFamily>();

            switch (lampType)
            {
                // T5HighOutputLinear and T8 are the only listed types whose list puts None in
                // front of real families.
                case LampType.T5HighOutputLinear:
                case LampType.T8:
                    familyList.Add(FixtureFamily.None);
                    familyList.Add(FixtureFamily.Stairwell);
                    familyList.Add(FixtureFamily.LinearRecessed);

                    break;

                case LampType.T5HE:
                case LampType.T8ReducedWattage:
                    familyList.Add(FixtureFamily.Stairwell);
                    familyList.Add(FixtureFamily.LinearRecessed);

                    break;

                case LampType.BiaxCFL:
                case LampType._3500K:
                    familyList.Add(FixtureFamily.LinearRecessed);
                    familyList.Add(FixtureFamily.VideoTeleconference);

                    break;

                case LampType._4000K:
                    familyList.Add(FixtureFamily.Stairwell);
                    familyList.Add(FixtureFamily.LinearRecessed);
                    familyList.Add(FixtureFamily.VideoTeleconference);
                    break;

                // These types end with nothing added, so they return an empty collection rather
                // than the single None that unlisted types get.
                case LampType.Led:
                case LampType.T8UBend:
                case LampType.CFL:
                    break;

                // Any lamp type not named above, including values added to the enum later, yields
                // a list holding only None.
                default:
                    familyList.Add(FixtureFamily.None);

                    break;
            }
            return familyList.AsReadOnly();
        }
    }
}
