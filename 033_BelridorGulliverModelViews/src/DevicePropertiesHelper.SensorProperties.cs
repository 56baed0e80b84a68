/*
 * Exposes sensor and device properties to the user interface by reading the filter and model data
 * of the bound Sensor, and supplies the regular-expression masks that check trim level and fade
 * rate input. The lists of pole types, sensor types and photo cell models are built once from
 * ModelCollection or SensorModelCalculator and then kept in fields. Several setters discard their
 * value, so bindings only ever show what the model data says. A static method picks the localized
 * warning key for a model or module change that loses programming, and Reset empties the static
 * apply-to-all dictionaries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.ModelViews
{
    public partial class DevicePropertiesHelper : NotifiableDependencyObjectBase
    {
        #region Public Properties

        /// <summary>
        /// Gets the available pole types for in wall sensors.
        /// </summary>
        /// <value>The available pole types for in wall sensors.</value>
        public ReadOnlyCollection<PoleType> AvailablePoleTypesForInWallSensors
        {
            get
            {
                // Built on first read and reused after that. Each entry of ModelCollection is cast
                // to InWallSensorFilterInfo, so any other element type makes Cast throw
                // InvalidCastException. Distinct keeps each pole type once.
                if (availablePoleTypesForInWallSensors == null)
                {
                    availablePoleTypesForInWallSensors = (from model in ModelCollection.Cast<InWallSensorFilterInfo>()
                                                          select model.PoleType).Distinct().ToList();
                }

                // Every call returns a new read-only copy, so callers cannot change the cached
                // list.
                return availablePoleTypesForInWallSensors.ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the available types of the sensor for in wall sensors.
        /// </summary>
        /// <value>The available types of the sensor for in wall sensors.</value>
        public ReadOnlyCollection<SensorTypes> AvailableSensorTypesForInWallSensors
        {
            get
            {
                // Cached the same way as the pole types: computed once from ModelCollection, then
                // reused until the field is cleared.
                if (availableSensorTypesForInWallSensors == null)
                {
                    availableSensorTypesForInWallSensors = (from model in ModelCollection.Cast<InWallSensorFilterInfo>()
                                                            select model.SensorType).Distinct().ToList();
                }

                return availableSensorTypesForInWallSensors.ToList().AsReadOnly();
            }
        }


        /// <summary>
        /// Gets or sets the type of the sensor.
        /// </summary>
        /// <value>The type of the sensor.</value>
        public FamilyType SensorType
        {
            get
            {
                // Looked up on every read from the filter data for the sensor's model id; nothing
                // is cached here.
                FamilyType sensorType = SensorFilterInfo.Fetch(Sensor.ModelInfo.Id).Family;
                // CCT_SENSOR is reported as MESSENGER_CCT_SENSOR, so both families show as the
                // latter. Every other family passes through unchanged.
                if (sensorType == FamilyType.CCT_SENSOR)
                {
                    sensorType = FamilyType.MESSENGER_CCT_SENSOR;
                }
                return sensorType;
            }

            // The setter ignores the value, so a two-way binding can write to it with no effect
            // and the getter keeps reflecting the model data.
            set
            {
                // Do Nothing.
            }
        }
        

        /// <summary>
        /// Gets or sets the type of the sensor SystemGroup.
        /// </summary>
        /// <value>The type of the sensor SystemGroup.</value>
        public FamilyGroupType SensorSystemType
        {
            get
            {
                return SensorFilterInfo.Fetch(Sensor.ModelInfo.Id).FamilyGroup;
            }

            set
            {
                // Do Nothing.
            }
        }


        /// <summary>
        /// Gets or sets the type of the sensor mounting.
        /// </summary>
        /// <value>The type of the sensor mounting.</value>
        public SensorMountingType SensorMountingType
        {
            get
            {
                // A single sensor reports the mounting of its first sensor info. A sensor group
                // reports the mounting of its first member, so the group must have at least one
                // member. Any other kind of Sensor gets SensorMountingType.INVALID.
                if (Sensor is SensorModelView)
                {
                    return Sensor.ModelInfo.FirstSensorInfo.SensorMountingType;
                }
                else if (Sensor is SensorGroupModelView)
                {
                    return Sensor.ModelInfo.SensorGroupInfo.SensorGroupMemberInfos[0].SensorInfo.SensorMountingType;
                }

                return SensorMountingType.INVALID;
            }

            set
            {
                // Do Nothing.
            }
        }       

        /// <summary>
        /// Returns as SliderControlStationDeviceModelView
        /// </summary>
        private SliderControlStationDeviceModelView SliderControlStationDeviceModelView
        {
            get
            {
                // Plain cast: if ControlStationDevice is some other type this throws
                // InvalidCastException, while null comes through as null.
                return (SliderControlStationDeviceModelView)ControlStationDevice;
            }
        }
        #endregion

        #region Validation Masks
        /// <summary>
        /// Masks for the Trim Level.
        /// </summary>
        /// <value>The trim level mask.</value>
        public static string LowEndTrimHighEndTrimMask
        {
            get
            {
                // An optional leading 1, then zero to two digits (lazy), then an optional percent
                // sign. For example, "100%" matches as 1, 00 and %, and "45" matches without the
                // sign.
                return "^[1]?[0-9]{0,2}?" + PercentageUnit + "?$";
            }
        }

        /// <summary>
        /// Masks for the Fade On/Off Rate.
        /// </summary>
        /// <value>The fade on off rate mask.</value>
        public static string FadeOnOffRateMask
        {
            get
            {
                // Accepts either whole digits with optional leading zeros, or a number with a
                // decimal point and at most two decimals. Then comes at most one space and the
                // seconds unit. For example, "12.5 " followed by the unit matches the second
                // branch as 1, 2, ".5" and the space. The unit text goes into the pattern as is.
                return "^(([0]*[0-9]{0,5})|(([0-1]?[0-9]{0,5})?\\.\\d{0,2})?)[ ]{0,1}?(?:" + SecondsUnit + ")?$";
            }
        }

        /// <summary>
        /// Gets the seconds unit.
        /// </summary>
        public static string SecondsUnit
        {
            get
            {
                // Fetched through the VisualIdManager string lookup on every access rather than
                // cached.
                return VisualIdManager.GetManager().GetString(StringKeys.SECONDS_UNIT_STRING_KEY);
            }
        }

        /// <summary>
        /// Gets the percentage unit.
        /// </summary>
        public static string PercentageUnit
        {
            get
            {
                return "%";
            }
        }
        #endregion

        /// <summary>
        /// Check for the multiple and single condition
        /// </summary>
        /// <param name="isNumberOfZoneDecreased">Number of zones are changed</param>
        /// <param name="programmingLost">Model's programming is lost when the module is changed</param>
        /// <returns>StringKey for the programming loss alert</returns>
        public static I18NStringKey GetStringKeyIfProgrammingRetained(bool isNumberOfZoneDecreased, ProgrammingLostType programmingLost)
        {
            // Stays null for any combination not handled below, so callers must accept a null key.
            I18NStringKey key = null;

            // When the zone count decreased, ALL depends on the product type, while NONE and SOME
            // get the module-changed messages.
            if (isNumberOfZoneDecreased)
            {
                switch (programmingLost)
                {
                    case ProgrammingLostType.All:
                        // Both checks run in turn. If the product type passes the second check,
                        // its key replaces the first one; if it passes neither, the key stays
                        // null.
                        if (GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS)
                        {
                            key = StringKeys.STANDALONE_QS_NUMBER_OF_ZONES_CHANGED_WILL_ERASE_PROGRAMMING_LOST_ALL_CONFIRMATION_MSG;
                        }
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
                        {
                            key = StringKeys.NUMBER_OF_ZONES_CHANGED_WILL_ERASE_PROGRAMMING_LOST_ALL_CONFIRMATION_MSG;
                        }
                        break;
                    case ProgrammingLostType.None:
                        key = StringKeys.MODULE_CHANGED_WILL_ERASE_PROGRAMMING_LOST_NONE_CONFIRMATION_MSG;
                        break;
                    case ProgrammingLostType.Partial:
                        key = StringKeys.MODULE_CHANGED_WILL_ERASE_PROGRAMMING_LOST_SOME_CONFIRMATION_MSG;
                        break;
                }
            }
            else
            {
                if (!isNumberOfZoneDecreased)
                {
                    // When the zone count did not decrease: SOME gets the model-changed message,
                    // ALL gets a clear-programming confirmation, and NONE falls to default. For
                    // example, (false, NONE) returns null, while (true, NONE) returns the
                    // module-changed NONE key.
                    switch (programmingLost)
                    {
                        case ProgrammingLostType.Partial:
                            key = StringKeys.MODEL_CHANGED_WILL_ERASE_PROGRAMMING_LOST_SOME_CONFIRMATION_MSG;
                            break;
                        case ProgrammingLostType.All:
                            {
                                if (GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS)
                                {
                                    // This key is looked up by its literal name rather than taken
                                    // from StringKeys.
                                    key = I18NStringKey.Get("deviceProperties.clearProgrammingConfirm.standaloneQSMessage");
                                }
                                else
                                {
                                    key = StringKeys.CLEAR_PROGRAMMING_CONFIRM;
                                }
                                break;
                            }

                        default: break;
                    }
                }
            }

            return key;
        }

        /// <summary>
        /// Reset
        /// </summary>
        public static void Reset()
        {
            // Each dictionary is emptied before its field is set to null, so any other holder of
            // the same instance also sees it empty. After the call both fields are null.
            if (applyToAllEnabledDictionary != null)
            {
                applyToAllEnabledDictionary.Clear();
                applyToAllEnabledDictionary = null;
            }

            if (applyToAllEnabledDictionaryForFanDimmer != null)
            {
                applyToAllEnabledDictionaryForFanDimmer.Clear();
                applyToAllEnabledDictionaryForFanDimmer = null;
            }
        }

        /// <summary>
        /// Gets the available outdoor photo cell models.
        /// </summary>
        /// <value>The available outdoor photo cell models.</value>
        public IList AvailableOutdoorPhotoCellModels
        {
            get
            {
                // Cached on first read as a list copy of the calculator's models. Unlike the
                // in-wall lists, the cached list itself is returned, so any change a caller makes
                // to it persists.
                if (availablePhotoCellModels == null)
                {
                    availablePhotoCellModels = SensorModelCalculator.Instance.AvailablePhotoCellModels.ToList();
                }

                return availablePhotoCellModels;
            }
        }

        /// <summary>
        /// Gets the available sensor usage types.
        /// </summary>
        /// <value>The available sensor usage types.</value>
        public static ReadOnlyCollection<SensorUsageType> AvailableSensorUsageTypes
        {
            get
            {
                return SensorModelCalculator.Instance.AvailableSensorUsageTypes;
            }
        }

        /// <summary>
        /// Gets the available sensor voltage types.
        /// </summary>
        /// <value>The available sensor voltage types.</value>
        public static ReadOnlyCollection<VoltageTypes> AvailableSensorVoltageTypes
        {
            get
            {
                return SensorModelCalculator.Instance.AvailableSensorVoltageTypes;
            }
        }

        // Vacancy and Dual Tech Occupancy Sensor Usage Types

        /// <summary>
        /// Gets or sets the type of the sensor usage.
        /// </summary>
        /// <value>The type of the sensor usage.</value>
        public SensorUsageType SensorUsageType
        {
            get
            {
                return SensorFilterInfo.Fetch(Sensor.ModelInfo.Id).SensorUsageType;
            }

            set
            {
                // The value is discarded and only the change notification is raised, so bound
                // views read the getter again.
                RaisePropertyChangedEvent("SensorUsageType");
            }
        }

        /// <summary>
        /// Gets or sets the voltage type of the sensor.
        /// </summary>
        /// <value>The voltage type of the sensor.</value>
        public VoltageTypes SensorVoltageType
        {
            get
            {
                // A bitwise AND of the sensor's voltage flags with the project's most common and
                // alternate voltages keeps only the voltages the project uses. For example, a
                // sensor with A|B in a project whose common voltage is A and alternate is C yields
                // A; if nothing overlaps, the result has no flags.
                return SensorFilterInfo.Fetch(Sensor.ModelInfo.Id).VoltageTypes & (ProjectModelView.GetInstance.MostCommonVoltage | ProjectModelView.GetInstance.AlternateVoltage);
            }

            set
            {
                RaisePropertyChangedEvent("SensorVoltageType");
            }
        }

        public delegate void PhaseControlCalculator(ModelInfo modelInfo, object obj);
    }
}
