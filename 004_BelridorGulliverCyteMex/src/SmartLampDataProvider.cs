/*
 * Loads the bundled fixture and cable catalogs from JSON and answers lookups by fixture type. Each
 * catalog sits behind a Lazy value. On first use it copies the embedded resource into the
 * application data directory if no file is there yet, then reads and deserializes that file. Later
 * calls reuse the result. A file already in that directory is read as it stands and is never
 * overwritten by the embedded copy. The cable catalog is also exposed internally so the cable
 * calculator and the circuit validator can look up lengths per cable type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Newtonsoft.Json;

namespace Belridor.Gulliver.CyteMex
{
    public static class SmartLampDataProvider
    {
        const string jsonFileNameForCables = "OblaniaCableInfos.json", manifestNameForCables = "Belridor.Gulliver.CyteMex.DataProviders.OblaniaCableInfos.json";
        const string jsonFileNameForFixtures = "SmartLampFixtureInfos.json", manifestNameForFixtures = "Belridor.Gulliver.CyteMex.DataProviders.SmartLampFixtureInfos.json";

        /// <summary>
        /// Builds the cable catalog once. A JSON body of null yields an empty list, and entries
        /// come out ordered by ascending CableLength.
        /// </summary>
        private static readonly Lazy<IEnumerable<OblaniaCable>> smartLampCables = new Lazy<IEnumerable<OblaniaCable>>(() =>
        {
            // The copy must run before the path is read, because on first start the file exists
            // only as an embedded resource.
            CopyConfigFile(jsonFileNameForCables, manifestNameForCables);

            string filePath = new System.IO.FileInfo(System.IO.Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, jsonFileNameForCables)).FullName;
            using (System.IO.StreamReader r = new System.IO.StreamReader(filePath))
            {
                string json = r.ReadToEnd();
                List<OblaniaCable> smartLampCables = JsonConvert.DeserializeObject<List<OblaniaCable>>(json) ?? new List<OblaniaCable>();
                return smartLampCables.OrderBy(cable => cable.CableLength);
            }
        });

        /// <summary>
        /// Loaded like the cables but kept in file order, so every lookup of the first record of a
        /// type follows the JSON order.
        /// </summary>
        private static readonly Lazy<IEnumerable<SmartLampFixture>> smartLampFixtures = new Lazy<IEnumerable<SmartLampFixture>>(() =>
        {
            CopyConfigFile(jsonFileNameForFixtures, manifestNameForFixtures);

            string filePath = new System.IO.FileInfo(System.IO.Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, jsonFileNameForFixtures)).FullName;
            using (System.IO.StreamReader r = new System.IO.StreamReader(filePath))
            {
                string json = r.ReadToEnd();
                return JsonConvert.DeserializeObject<List<SmartLampFixture>>(json) ?? new List<SmartLampFixture>();
            }
        });

        internal static IEnumerable<OblaniaCable> SmartLampCables => smartLampCables.Value;
        private static IEnumerable<SmartLampFixture> SmartLampFixtures => smartLampFixtures.Value;

        public static IEnumerable<SmartLampFixtureType> GetAllSmartLampFixtureTypes()
        {
            // Yields one entry per fixture record, so a type listed in two records appears twice.
            return SmartLampFixtures.Select(fixture => fixture.FixtureType);
        }

        public static IEnumerable<VoltageTypes> GetSmartLampSupportedVoltageTypes()
        {
            // Distinct collapses voltages shared by several fixtures: two records that each list
            // the same voltage yield it once.
            return SmartLampFixtures.SelectMany(k => k.VoltageTypes).Distinct();
        }

        public static IEnumerable<int> GetFixtureLengths(SmartLampFixtureType fixtureType)
        {
            // Concatenates the lengths of every record with this type without removing repeats,
            // and an unknown type gives an empty sequence. The wattage and voltage lookups below
            // work the same way.
            return SmartLampFixtures.Where(fixture => fixture.FixtureType == fixtureType).SelectMany(fixture => fixture.FixtureLengths);
        }

        public static IEnumerable<uint> GetFixtureWattages(SmartLampFixtureType fixtureType)
        {
            return SmartLampFixtures.Where(fixture => fixture.FixtureType == fixtureType).SelectMany(fixture => fixture.Wattages);
        }

        public static IEnumerable<VoltageTypes> GetFixtureVoltageTypes(SmartLampFixtureType fixtureType)
        {
            return SmartLampFixtures.Where(fixture => fixture.FixtureType == fixtureType).SelectMany(fixture => fixture.VoltageTypes);
        }

        public static bool IsObsolete(this SmartLampFixtureType fixtureType)
        {
            // Only the first matching record is read, and a type with no record counts as not
            // obsolete.
            return SmartLampFixtures.FirstOrDefault(fixtureDTO => fixtureDTO.FixtureType == fixtureType)?.IsObsolete ?? false;
        }

        public static Dictionary<OblaniaLightBarLensStyle, float> GetLensStyleToWattageMap(SmartLampFixtureType fixtureType)
        {
            var lensStyleWattageMap = SmartLampFixtures.FirstOrDefault(fixture => fixture.FixtureType == fixtureType)?.LensStyleToWattageMap;
            // Covers both an unknown fixture type and a record whose JSON has no map, so callers
            // always get at least None mapped to 0.
            if (lensStyleWattageMap == null)
            {
                lensStyleWattageMap = new Dictionary<OblaniaLightBarLensStyle, float>
                {
                    { OblaniaLightBarLensStyle.None, 0f }
                };
            }

            return lensStyleWattageMap;
        }

        #region Private methods

        /// <summary>
        /// Copies the embedded resource byte by byte, looping for the stream's reported Length.
        /// When the resource is missing nothing is written, and the StreamReader that follows finds
        /// no file to open.
        /// </summary>
        private static void CopyConfigFile(string fileName, string manifestName)
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(System.IO.Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, fileName));
            if (fileInfo.Exists)
            {
                return;
            }

            using (System.IO.Stream resourse = Assembly.GetExecutingAssembly().GetManifestResourceStream(manifestName))
            {
                if (resourse == null)
                {
                    return;
                }

                using (System.IO.FileStream fileStream = new System.IO.FileStream(fileInfo.FullName, System.IO.FileMode.Create))
                {
                    for (int i = 0; i < resourse.Length; i++)
                    {
                        fileStream.WriteByte((byte)resourse.ReadByte());
                    }
                }
            }
        }

        #endregion
    }
}
