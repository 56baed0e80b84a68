/*
 * Decides which fixture families this project can hold and checks rows imported from a spreadsheet
 * before they become fixtures. Each row travels as a string-to-string map keyed by property name.
 * IsFixtureSupported and IsVoltageAndLoadTypeValid gate a row, and IsValidVoltage and
 * VerifyLedFixtureVoltage may rewrite the row's "Voltage" and "ControlMethodInfo" entries, so a
 * fixture initialized from the same map afterwards sees the adjusted values. GetSupportedFixtures
 * computes the per-family flags that IsFixtureSupported consults. Duplicate detection compares
 * each imported map against maps built from the project's existing non-shade fixtures, and
 * GetImportErrorCode turns success counts into a result code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Data;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.TorneNo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        /// <summary>
        /// Runs every family compatibility check once and packs the results, so the flags reflect
        /// the project's voltages, location and configuration at the moment of the call.
        /// </summary>
        private SupportedFixtures GetSupportedFixtures()
        {
            return new SupportedFixtures
            {
                isLedFixtureSupported = IsLEDFixtureCompatible(),
                isBelridorFixtureSupported = IsBelridorFixtureCompatible(),
                isEcosystemEmbeddedFixtureSupported = IsEcosystemEmbeddedFixtureCompatible(),
                isLedClassicFixtureSupported = IsLedClassicFixtureCompatible(),
                isLSIFixtureSupported = IsLSIFixtureCompatible(),
                isLimelightFixtureSupported = IsLimelightFixtureCompatible()
            };
        }

        /// <summary>
        /// Builds the union of public property names of five fixture classes; Limelight and shade
        /// fixture classes are not part of it.
        /// </summary>
        private List<String> GetPropertyNames()
        {
            var propertyNames = new List<string>();
            // GetProperties also returns inherited public properties, so names from a shared base
            // class appear once per class until Distinct removes the repeats.
            propertyNames.AddRange(typeof(LedFixture).GetProperties().Select((PropertyInfo property) => property.Name));
            propertyNames.AddRange(typeof(EcosystemEmbeddedFixture).GetProperties().Select((PropertyInfo property) => property.Name));
            propertyNames.AddRange(typeof(BelridorFixture).GetProperties().Select((PropertyInfo property) => property.Name));
            propertyNames.AddRange(typeof(LedClassicFixture).GetProperties().Select((PropertyInfo property) => property.Name));
            propertyNames.AddRange(typeof(LSIFixture).GetProperties().Select((PropertyInfo property) => property.Name));
            // Distinct keeps the first occurrence, so the order follows the class order above.
            return propertyNames.Distinct().ToList();
        }

        /// <summary>
        /// Zero successes always gives Failed, even when zero fixtures were requested. Fewer
        /// successes than requested gives PartiallySuccessful, and anything else gives Successful.
        /// For example, 7 of 10 gives PartiallySuccessful and 10 of 10 gives Successful.
        /// </summary>
        private ImportErrorCodeType GetImportErrorCode(int numberOfFixturesToBeImported, int fixturesImportedSuccessfully)
        {
            var errorCode = ImportErrorCodeType.Successful;
            if (fixturesImportedSuccessfully == 0)
            {
                errorCode = ImportErrorCodeType.Failed;
            }
            else if (fixturesImportedSuccessfully < numberOfFixturesToBeImported)
            {
                errorCode = ImportErrorCodeType.PartiallySuccessful;
            }

            return errorCode;
        }

        /// <summary>
        /// Produces one property map per non-shade fixture. Every map uses the same key set, taken
        /// from the first fixture's exportable data.
        /// </summary>
        private List<Dictionary<string, string>> GetAllFixtureProperties()
        {
            var propertyNames = new List<string>();
            var fixtureList = GetNonShadeFixtures();
            // With no non-shade fixtures the key list stays empty and the method returns an empty
            // list.
            if(fixtureList.Count > 0)
            {
                // Only the first fixture's keys are used. A fixture of another class gets empty
                // strings for keys it lacks, and keys only other classes export are never
                // compared.
                foreach (var fixture in fixtureList[0].GetExportableData())
                {
                    propertyNames.Add(fixture.Key);
                }
            }
            var allFixtureProperties = new List<Dictionary<string, string>>();
            for (var i = 0; i < fixtureList.Count; i++)
            {
                var fixture = GetFixtureProperties(fixtureList[i], propertyNames);
                allFixtureProperties.Add(fixture);
            }

            return allFixtureProperties;
        }

        /// <summary>
        /// Returns false when some existing fixture's map agrees with every imported property
        /// except AssociatedFixtureGroup, compared case-insensitively. An empty existing list
        /// always yields true.
        /// </summary>
        private bool IsFixtureUniqueToTheProject(Dictionary<string, string> importesFixtureProperties, List<Dictionary<string, string>> allFixtureProperties)
        {
            // Works on a copy so that removing AssociatedFixtureGroup leaves the caller's map
            // intact.
            var propertiesToExclude = new Dictionary<string, string>(importesFixtureProperties);
            propertiesToExclude.Remove("AssociatedFixtureGroup");
            var found = false;
            for (var i = 0; i < allFixtureProperties.Count; i++)
            {
                var properties = allFixtureProperties[i];
                var count = 0;
                foreach (var propertyName in propertiesToExclude.Keys)
                {
                    // A key the existing map lacks is not counted, so it counts as a mismatch and
                    // that fixture cannot be a duplicate.
                    if (properties.ContainsKey(propertyName))
                    {
                        if (propertiesToExclude[propertyName].Equals(properties[propertyName], StringComparison.OrdinalIgnoreCase))
                        {
                            count++;
                        }
                    }
                }

                // A duplicate needs every remaining imported key to match. For example, 3 keys
                // left after the removal and 3 equal values means a duplicate. If only
                // AssociatedFixtureGroup was present, 0 equals 0 and the first existing fixture
                // counts as a match.
                if (count == propertiesToExclude.Count)
                {
                    found = true;
                    break;
                }
            }

            return found ? false : true;
        }

        /// <summary>
        /// Reads each requested property from the fixture by reflection and returns a map in
        /// propertyNames order. A property the fixture's class lacks, or one whose value is null,
        /// becomes an empty string.
        /// </summary>
        private Dictionary<string, string> GetFixtureProperties(Fixture fixture, List<string> propertyNames)
        {
            var properties = new List<string>();
            // The name list is filled from this array in the same order, so an index found in the
            // name list addresses the same property in the array.
            var fixtureProperties = fixture.GetType().GetProperties();
            var fixtureTypePropertyNames = new List<string>();

            foreach (var property in fixtureProperties)
            {
                fixtureTypePropertyNames.Add(property.Name);
            }

            foreach (var property in propertyNames)
            {
                if (fixtureTypePropertyNames.Contains(property))
                {
                    var value = fixture.GetFixturePropertyValue(fixtureProperties, fixtureTypePropertyNames.IndexOf(property));
                    if (value == null)
                    {
                        properties.Add(string.Empty);
                    }
                    else
                    {
                        properties.Add(value.ToString());
                    }
                }
                else
                {
                    properties.Add(string.Empty);
                }
            }

            // Dictionary.Add throws ArgumentException on a repeated key, so propertyNames must
            // hold no duplicates.
            var propertiesMap = new Dictionary<string, string>();
            var index = 0;
            foreach (var propertyName in propertyNames)
            {
                propertiesMap.Add(propertyName, properties[index]);
                index++;
            }

            return propertiesMap;
        }

        /// <summary>
        /// True only when every expected name occurs at least once among the file's headers,
        /// compared by exact, case-sensitive string equality. Extra headers are allowed, and an
        /// empty expected list gives true.
        /// </summary>
        private static bool ValidateHeaders(List<String> properties, List<String> propertiesName)
        {
            var headerAreValid = true;
            for (var i = 0; i < propertiesName.Count; i++)
            {
                if (properties.Count(p => p == propertiesName[i]) == 0)
                {
                    headerAreValid = false;
                    break;
                }
            }

            return headerAreValid;
        }

        /// <summary>
        /// Turns the known parse and validation failures from fixture initialization into a false
        /// result. These include the same failures wrapped in TargetInvocationException, which is
        /// how exceptions surface from code invoked through reflection.
        /// </summary>
        private bool InitializeImportedFixture(Fixture fixture, Dictionary<String, String> propertiesMap)
        {
            var success = true;

            try
            {
                // Method will throw Argument exception if any of the property is invalid.
                success = fixture.InitializeFromCSVFile(propertiesMap);
            }
            catch (PreValidationException)
            {
                success = false;
            }
            catch (FormatException)
            {
                success = false;
            }
            catch (ArgumentException)
            {
                // Exception thrown if the enum value is not defined
                success = false;
            }
            catch (OverflowException)
            {
                // Exception thrown if integer deserialized is out of range
                success = false;
            }
            catch (TargetInvocationException ex)
            {
                if (ex.InnerException is InvalidLoadTypePropertyException ||
                    ex.InnerException is PreValidationException || ex.InnerException is FormatException ||
                    ex.InnerException is ArgumentException || ex.InnerException is OverflowException)
                {
                    success = false;
                }
                else
                {
                    // Any other inner exception is rethrown with its original stack trace and is
                    // not treated as a failed row.
                    throw;
                }
            }

            return success;
        }

        /// <summary>
        /// Dispatches on the object type. Types not listed fall through to a plain AddNewFixture,
        /// and a PreValidationException gives null, so callers must check for null.
        /// </summary>
        public Fixture CreateFixtureBasedOnLoadType(ObjectType objectType, string name)
        {
            try
            {
                if (objectType == ObjectType.LedFixture)
                {
                    return AddNewLedFixture(name);
                }
                if (objectType == ObjectType.EcosystemEmbeddedFixture)
                {
                    return AddNewEcosystemEmbeddedFixture(name);
                }
                if (objectType == ObjectType.BelridorFixture)
                {
                    return AddNewBelridorFixture(name);
                }
                if (objectType == ObjectType.LedClassicFixture)
                {
                    return AddNewLedClassicFixture(name);
                }
                if (objectType == ObjectType.ShadeFixture)
                {
                    // A generic shade takes the project's default shade type, while the WCA object
                    // type always forces WcaShade.
                    return AddNewShadeFixture(GetDefaultShadeTypeForShadeAddedInProject(), name);
                }
                if (objectType == ObjectType.WCA_SHADE_FIXTURE)
                {
                    return AddNewShadeFixture(ShadeType.WcaShade, name);
                }
                if (objectType == ObjectType.LSIFixture)
                {
                    return AddNewLSIFixture(name);
                }
                if (objectType == ObjectType.LimelightFixture)
                {
                    return AddNewLimelightFixture(name);
                }

                return AddNewFixture(name);
            }
            catch(PreValidationException)
            {
                return null;
            }
        }

        /// <summary>
        /// A row is valid only if it has the Voltage, LoadType and ObjectType keys, its voltage
        /// passes IsValidVoltage, its load type is in compatibleLoadTypes, and that load type is
        /// valid for the current channel.
        /// </summary>
        private bool IsVoltageAndLoadTypeValid(Dictionary<String, String> propertiesMap, List<LoadType> compatibleLoadTypes)
        {
            var isValid = true;
            try
            {
                if (propertiesMap.ContainsKey("Voltage") && propertiesMap.ContainsKey("LoadType") && propertiesMap.ContainsKey("ObjectType"))
                {
                    // Enum.Parse throws ArgumentException for text that names no member, which the
                    // catch below turns into false. Numeric text parses even when it matches no
                    // defined member.
                    var fixtureVoltage = (VoltageTypes)Enum.Parse(typeof (VoltageTypes), propertiesMap["Voltage"]);
                    var fixtureLoadType = (LoadType)Enum.Parse(typeof (LoadType), propertiesMap["LoadType"]);

                    // IsValidVoltage runs first and may already have rewritten the map's Voltage
                    // entry when the load-type checks then fail. It also reads FixtureProductType,
                    // so rows that reach it must carry that key.
                    if (!IsValidVoltage(fixtureVoltage, propertiesMap) || !compatibleLoadTypes.Any(p => p == fixtureLoadType)
                        || !fixtureLoadType.IsValidWithCurrentChannel())
                    {
                        isValid = false;
                    }
                }
                else
                {
                    isValid = false;
                }
            }
            catch (ArgumentException)
            {
                // This also catches a bad ObjectType name, which is only parsed later inside
                // VerifyLedFixtureVoltage.
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Decides whether the row's voltage fits the project and may snap it to a project voltage.
        /// LightBarSlim rows accept only V120 and are never snapped. For other rows, a first
        /// tolerance test checks the voltage against the project voltages, special values are then
        /// rejected, and an accepted voltage that is not exactly available is replaced by the most
        /// common or the alternate voltage.
        /// </summary>
        private Boolean IsValidVoltage(VoltageTypes fixtureVoltage, Dictionary<string, string> propertiesMap)
        {
            var assignVoltage = true;
            if(propertiesMap["FixtureProductType"] == "LightBarSlim")
            {
                assignVoltage = fixtureVoltage == VoltageTypes.OneHundredTwentyVolts;
            }
            else
            {
                var fixtureVoltageWithOffset = fixtureVoltage.GetValue();
                var mostCommonVoltageWithOffset = MostCommonVoltage.GetValue();
                var alternateVoltage = AlternateVoltage.GetValue();

                // The range test is skipped when some available voltage p has all its flag bits
                // inside the fixture voltage. For example, a fixture value of A|B with A available
                // gives (A & (A|B)) == A.
                if(GetAvailableVoltages().Where(p => (p & fixtureVoltage) == p).Count() == 0)
                {
                    // Outside the inclusive window of Allowed_Voltage_Difference around the most
                    // common voltage, the row can still pass through the alternate voltage's
                    // window, but only when an alternate voltage is set.
                    if(fixtureVoltageWithOffset < (mostCommonVoltageWithOffset - Allowed_Voltage_Difference) ||
                       fixtureVoltageWithOffset > (mostCommonVoltageWithOffset + Allowed_Voltage_Difference))
                    {
                        if (AlternateVoltage == VoltageTypes.None || fixtureVoltageWithOffset < (alternateVoltage - Allowed_Voltage_Difference) ||
                            fixtureVoltageWithOffset > (alternateVoltage + Allowed_Voltage_Difference))
                        {
                            assignVoltage= false;
                        }
                    }
                }

                // None is rejected unless MostCommonVoltage is Int32.MaxValue, and a fixture
                // voltage equal to Int32.MaxValue is always rejected, whatever happened above.
                if((fixtureVoltage == VoltageTypes.None && (int)MostCommonVoltage != Int32.MaxValue)
                    || (int)fixtureVoltage == Int32.MaxValue)
                {
                    assignVoltage= false;
                }

                // Snapping applies only to accepted voltages that are not exact members of the
                // available list. The most common voltage wins when both windows contain the
                // value. An accepted value inside neither window, which is possible through the
                // bitwise path, stays unchanged and true.
                if(assignVoltage && !GetAvailableVoltages().Contains(fixtureVoltage))
                {
                    if (fixtureVoltage.GetValue() >= (mostCommonVoltageWithOffset - Allowed_Voltage_Difference) && 
                        fixtureVoltage.GetValue() <= (mostCommonVoltageWithOffset + Allowed_Voltage_Difference))
                    {
                        // The map entry is overwritten so that later initialization uses the
                        // project voltage. The result then depends on finding an LED control
                        // method for it.
                        propertiesMap["Voltage"] = MostCommonVoltage.ToString();
                        assignVoltage = VerifyLedFixtureVoltage(propertiesMap, MostCommonVoltage);
                    }
                    else if (AlternateVoltage != VoltageTypes.None && fixtureVoltage.GetValue() >= (alternateVoltage - Allowed_Voltage_Difference) &&
                        fixtureVoltage.GetValue() <= (alternateVoltage + Allowed_Voltage_Difference))
                    {
                        propertiesMap["Voltage"] = AlternateVoltage.ToString();
                        assignVoltage = VerifyLedFixtureVoltage(propertiesMap, AlternateVoltage);
                    }
                }
            }

            return assignVoltage;
        }

        /// <summary>
        /// Programming types that need no integrations are always supported. The others are
        /// supported only while the AppLimits feature flag is enabled.
        /// </summary>
        public Boolean IsPresenceDetectionProgrammingTypeSupported(PresenceDetectionProgrammingType presenceDetectionProgrammingType)
        {
            return !presenceDetectionProgrammingType.ProgrammingTypeRequiresIntegrations ||
                   FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.AppLimits);
        }

        /// <summary>
        /// Only LED_FIXTURE rows are checked here, and every other object type returns true with
        /// the map unchanged.
        /// </summary>
        private Boolean VerifyLedFixtureVoltage(Dictionary<string, string> propertiesMap, VoltageTypes voltageType)
        {
            var assignVoltage = true;
            if ((ObjectType)Enum.Parse(typeof(ObjectType), propertiesMap["ObjectType"]) == ObjectType.LedFixture)
            {
                // Searches the control methods of all lists for the first one whose load-type name
                // equals the row's LoadType text exactly and whose voltage equals the target.
                // Because the raw text is compared, a numeric LoadType that parsed earlier finds
                // no match.
                var methodInfo = ControlMethodInfo.ControlMethodInfoListMap.Values.SelectMany(list => list.Select(controlMethod => controlMethod))
                                                                                   .FirstOrDefault(methodinfo => methodinfo.LoadType.ToString().Equals(propertiesMap["LoadType"]) &&
                                                                                                                 methodinfo.Voltage == voltageType);
                if (methodInfo != null)
                {
                    // The found method's id is written into the row, replacing any
                    // ControlMethodInfo value it had.
                    propertiesMap["ControlMethodInfo"] = methodInfo.ControlMethodInfoID.ToString();
                }
                else
                {
                    assignVoltage = false;
                }
            }

            return assignVoltage;
        }

        /// <summary>
        /// A row without ObjectType, or with text that names no member, is unsupported. Each family
        /// is gated by its flag and, for families with an info-id column, by the user's channels.
        /// Limelight rows are gated only by their flag, and any other object type, such as shades
        /// or generic fixtures, is always accepted.
        /// </summary>
        private Boolean IsFixtureSupported(Dictionary<String, String> propertiesMap, SupportedFixtures supportedFixtures)
        {
            if (propertiesMap.ContainsKey("ObjectType"))
            {
                try
                {
                    switch ((ObjectType)Enum.Parse(typeof(ObjectType), propertiesMap["ObjectType"]))
                    {
                        case ObjectType.LedFixture:
                            // The && means the channel check, and its database fetch, runs only
                            // when the family flag is true.
                            return supportedFixtures.isLedFixtureSupported &&
                                   IsFixtureCompatibleWithUserChannels(propertiesMap, "LedFixtureInfo",
                                       LedFixtureInfo.Fetch);
                        case ObjectType.EcosystemEmbeddedFixture:
                            return supportedFixtures.isEcosystemEmbeddedFixtureSupported &&
                                   IsFixtureCompatibleWithUserChannels(propertiesMap, "FixtureInfo",
                                       FixtureInfo.Fetch);
                        case ObjectType.BelridorFixture:
                            return supportedFixtures.isBelridorFixtureSupported &&
                                   IsFixtureCompatibleWithUserChannels(propertiesMap, "FixtureInfo",
                                       FixtureInfo.Fetch);
                        case ObjectType.LSIFixture:
                            return supportedFixtures.isLSIFixtureSupported &&
                                   IsFixtureCompatibleWithUserChannels(propertiesMap, "FixtureInfo",
                                       FixtureInfo.Fetch);
                        case ObjectType.LedClassicFixture:
                            return supportedFixtures.isLedClassicFixtureSupported &&
                                   IsFixtureCompatibleWithUserChannels(propertiesMap, "LedClassicFixtureInfo",
                                       LedClassicFixtureInfo.Fetch);
                        case ObjectType.LimelightFixture:
                            return supportedFixtures.isLimelightFixtureSupported;
                        default:
                            return true;
                    }
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks that the model behind the row's info id is allowed for the current user's sales
        /// channels. A missing key or a fetch returning null gives false.
        /// </summary>
        private bool IsFixtureCompatibleWithUserChannels<T>(Dictionary<string, string> propertiesMap, string propertyName, Func<uint, T> fixtureInfoFetchDelegate)
            where T : ModelInfoComponentObjectBase
        {
            var channelMgr = ChannelManager.Instance;
            //Allow Transfer when user does not assign Channels
            if (UserManager.Instance.GetCurrentUser().ChannelTypes == ChannelTypes.NoChannels)
            {
                return true;
            }

            if (propertiesMap.ContainsKey(propertyName))
            {
                // UInt32.Parse throws FormatException or OverflowException for text that is not a
                // valid unsigned number, and those exceptions are not caught here.
                uint enaFixtureInfoId = UInt32.Parse(propertiesMap[propertyName]);
                var enfixtureInfo = fixtureInfoFetchDelegate(enaFixtureInfoId);

                if (enfixtureInfo != null)
                {
                    return channelMgr.IsModelCompatiblewithUserChannels(enfixtureInfo.ModelInfo.Id);
                }
            }

            return false;
        }

        /// <summary>
        /// True when any control method across all lists pairs a voltage that is exactly in the
        /// project's list with a load type the product offers. Unlike the Belridor and LSI checks,
        /// this uses exact membership, not a bitwise test.
        /// </summary>
        private Boolean IsLEDFixtureCompatible()
        {
            Boolean result = false;

            var voltageList = GetAvailableVoltages();
            foreach (var controlMethodInfo in ControlMethodInfo.ControlMethodInfoListMap.Values.SelectMany(list => list.Select(controlMethod => controlMethod)))
            {
                if (voltageList.Contains(controlMethodInfo.Voltage) && ProductInfo.Instance.LoadTypes.Contains(controlMethodInfo.LoadType))
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Only the Radiant product type can support these fixtures. It needs some compatible
        /// voltage v for which an available voltage p has all its bits inside v.
        /// </summary>
        private Boolean IsBelridorFixtureCompatible()
        {
            Boolean result = false;

            if(GulliverConfiguration.Instance.ProductType == ProductType.Radiant)
            {
                var voltageList = GetAvailableVoltages();
                foreach (var voltage in CompatibleVoltagesForBelridorAndCreeFixtures)
                {
                    if (voltageList.Where(p => (p & voltage) == p).Count() > 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Same Radiant gate as the Belridor check, but it tests the single LSI voltage value
        /// directly instead of looping over a set.
        /// </summary>
        private Boolean IsLSIFixtureCompatible()
        {
            Boolean result = false;

            if(GulliverConfiguration.Instance.ProductType == ProductType.Radiant)
            {
                if (GetAvailableVoltages().Where(p => (p & CompatibleVoltagesForLSIFixtures) == p).Count() > 0)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same voltage set and test as IsBelridorFixtureCompatible, so for the same
        /// project state the two flags agree.
        /// </summary>
        private Boolean IsEcosystemEmbeddedFixtureCompatible()
        {
            Boolean result = false;

            if(GulliverConfiguration.Instance.ProductType == ProductType.Radiant)
            {
                var voltageList = GetAvailableVoltages();
                foreach (var voltage in CompatibleVoltagesForBelridorAndCreeFixtures)
                {
                    if (voltageList.Where(p => (p & voltage) == p).Count() > 0)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        private Boolean IsLedClassicFixtureCompatible()
        {
            // Depends on certificates, not on voltages. It needs at least one certificate the
            // calculator offers that the project's country also requires, with equality decided by
            // the certificate type's default comparison.
            return (LedClassicFixtureCalculator.Instance.GetAvailableCertificateInfo().Intersect(this.LocationCityInfo.LocationStateInfo.LocationCountryInfo.RequiredCertificateInfos).Count() > 0);
        }

        private Boolean IsLimelightFixtureCompatible()
        {
            // True when the calculator offers at least one Limelight controller, regardless of the
            // project's voltages.
            return FixtureControllerCalculator.GetCalculator().GetFixtureControllers(FixtureControllerType.Limelight).Any();
        }

        /// <summary>
        /// Recomputed on every call from the demo flag and the two project voltages. IsValidVoltage
        /// calls it up to twice per row, and each family check calls it again.
        /// </summary>
        public List<VoltageTypes> GetAvailableVoltages()
        {
            return GetVoltageList(IsDemoProject, MostCommonVoltage, AlternateVoltage);
        }
    }
}
