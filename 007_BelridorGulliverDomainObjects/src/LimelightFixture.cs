/*
 * Fixture for the Limelight controller family, whose controller model is chosen from the
 * calculator's Limelight list by two choices, radio mount and sensor mount. Neither choice is
 * stored; both are read back from the current FixtureControllerModelInfo. Setting either one goes
 * through SetPropertyInternal, which picks a new model via SetFixtureControllerModelInfo and
 * raises change events. The static constructor registers the validation rules that PreValidate
 * applies before any property change. A new fixture starts as a dimming load with a default
 * voltage and a model with standard mount and the sensor below the controller.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This is the Fixture Controller for LimelighChassis
    /// </summary>
    public class LimelightFixture : Fixture
    {
        #region Private Methods

        /// <summary>
        /// Prefers the selected location's most common voltage when at least one Limelight
        /// controller includes it in its VoltageTypes flags; otherwise it falls back to the
        /// project's alternate voltage without checking that voltage against the controllers.
        /// </summary>
        private VoltageTypes GetDefaultVoltage()
        {
            if (FixtureControllerCalculator.GetCalculator().GetFixtureControllers(
                FixtureControllerType.Limelight)
                .Any(info => info.FixtureControllerModelInfo.VoltageTypes.HasFlag(Project.Fetch().SelectedLocationMostCommonVoltage)))
                return Project.Fetch().SelectedLocationMostCommonVoltage;
            else
                return Project.Fetch().AlternateVoltage;
        }

        #endregion Private Methods

        static LimelightFixture()
        {
            // Rules are keyed by type and property name and checked before a change is applied:
            // Name must be unique and at most 15 characters, and Notes at most 512.
            UserdefinedFixtureOrFixtureGroupNameUnique.Create(typeof(LimelightFixture), "Name", I18NStringKey.DOM_Gen_NameUnique);
            StringValidationRules.Create(typeof(LimelightFixture), "Name", I18NStringKey.DOM_Gen_911, "^.{0,15}$");
            StringValidationRules.Create(typeof(LimelightFixture), "Notes", I18NStringKey.DOM_Gen_121, "^.{0,512}$");
            // FixtureDescription has three rules: at most 100 characters; only word, punctuation,
            // whitespace and symbol characters; and no leading or trailing whitespace. For example
            // "Hall" and an empty string pass, while " Hall" fails the third pattern.
            StringValidationRules.Create(typeof(LimelightFixture), "FixtureDescription", I18NStringKey.DOM_Gen_527, "^.{0,100}$");
            StringValidationRules.Create(typeof(LimelightFixture), "FixtureDescription", I18NStringKey.DOM_Gen_528, "^[\\w\\p{P}\\s\\p{S}]*$");
            StringValidationRules.Create(typeof(LimelightFixture), "FixtureDescription", I18NStringKey.DOM_Gen_529, "^\\S.*\\S$|^\\S$|^$");
            MaximumFixtureWattageRule.Create(typeof(LimelightFixture), "FixtureWattage", I18NStringKey.DOM_Fixture_FixtureWattage);
            // Both ranges are inclusive: LampWattage is 0 to 9999 and LampQuantity is 1 to 999, so
            // a quantity of 0 is rejected.
            RangeValidationRules<int>.Create(typeof(LimelightFixture), "LampWattage", I18NStringKey.DOM_Gen_Wattage, 0, 9999);
            RangeValidationRules<int>.Create(typeof(LimelightFixture), "LampQuantity", I18NStringKey.DOM_GEN_LampQuantity, 1, 999);
            // Voltage, LampWattage and LampQuantity share one rule and one message for loads that
            // are already connected.
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(LimelightFixture), "Voltage", I18NStringKey.DOM_Fixture_EditVoltage);
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(LimelightFixture), "LampWattage", I18NStringKey.DOM_Fixture_EditVoltage);
            CannotUpdateFixtureControllerForLoadAlreadyConnected.Create(typeof(LimelightFixture), "LampQuantity", I18NStringKey.DOM_Fixture_EditVoltage);
            FixtureLoadTypeChangeIsCompatible.Create(typeof(LimelightFixture), "LoadType", I18NStringKey.DOM_Fixture_EditFixtureChangeLoadType);

        }

        internal LimelightFixture()
        {
            // Sets only the object type; unlike the named constructor, it chooses no load type,
            // voltage or controller model.
            this.ObjectType = ObjectType.LimelightFixture;
        }

        protected LimelightFixture(string name, ProjectDomainObjectBase parent)
            : base(ObjectType.LimelightFixture, name, parent)
        {
            LoadType = LoadType.Dimming;
            Voltage = this.GetDefaultVoltage();

            SetFixtureControllerModelInfo(FixtureControllerMountType.Standard, SensorMountingType.BelowFixtureController);
        }

        public override Dictionary<ModelInfo, string> AvailableIntegratedControls
        {
            get
            {
                // Computed once and kept in availableIntegratedControls until that field is null
                // again. Only loads with discrete contact closure properties get compatible
                // Limelight controllers; all others get an empty dictionary.
                if (this.availableIntegratedControls == null)
                {
                    if (this.CurrentLoadTypePropertiesType == LoadTypePropertiesType.DiscreteContactClosureLoadProperties)
                    {
                        ZoneParameters zoneParameters = FixtureControllerCalculator.GetCalculator().GetZoneParameters(this);
                        this.availableIntegratedControls = FixtureControllerCalculator.GetCalculator().GetCompatibleFixtureControllers(zoneParameters,
                        FixtureControllerType.Limelight);
                    }
                    else
                        this.availableIntegratedControls = new Dictionary<ModelInfo, string>();
                }

                return this.availableIntegratedControls;
            }
        }

        /// <summary>
        /// Returns Mounting of Limelight chassis which is FixtureControllerMountingType
        /// </summary>
        public FixtureControllerMountType RadioMount
        {
            get
            {
                // Finds the Limelight list entry whose model is the current
                // FixtureControllerModelInfo and returns its mount type; First throws
                // InvalidOperationException if no entry matches.
                return FixtureControllerCalculator.GetCalculator().GetFixtureControllers(FixtureControllerType.Limelight).First(info => info.FixtureControllerModelInfo == this.FixtureControllerModelInfo).FixtureControllerMountType;
            }
            set
            {
                // Nothing is stored here; the "RadioMount" case of SetPropertyInternal picks a
                // controller model with the new mount.
                SetProperty("RadioMount", value);
            }
        }
        /// <summary>
        /// Returns SensorMounting section of LimelightChassis Model.
        /// </summary>
        public SensorMountingType SensorMount
        {
            get
            {
                // A model without sensors reports None; otherwise the first sensor's mounting type
                // is taken as the mount.
                if (!this.FixtureControllerModelInfo.SensorInfoList.Any())
                    return SensorMountingType.None;
                else
                    return FixtureControllerModelInfo.SensorInfoList.First().SensorMountingType;
            }
            set
            {
                SetProperty("SensorMount", value);
            }
        }

        internal static LimelightFixture Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new LimelightFixture(name, belridorParent);
        }

        internal override FixtureControllerType GetFixtureControllerType(LoadType loadType)
        {
            // Always Limelight, whatever the load type.
            return FixtureControllerType.Limelight;
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Validation runs here for every property, so the default branch uses the setter
            // without validation, as the check has already run.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object returnValue = null;
            bool raiseAdditionalEvent = false;
            switch (propertyName)
            {
                case "RadioMount":

                    // Returns the mount as it was before the change.
                    returnValue = RadioMount;
                    FixtureControllerMountType newRadioMount = (FixtureControllerMountType)propertyValue;
                    SensorMountingType oldSensorMount = SensorMount;
                    SensorMountingType newSensorMount = oldSensorMount;
                    // A remote radio mount is never left without a sensor. Choosing Remote while
                    // the sensor mount is None also moves the sensor below the controller, and a
                    // second change event reports that.
                    if (newRadioMount == FixtureControllerMountType.Remote && oldSensorMount == SensorMountingType.None)
                    {
                        newSensorMount = SensorMountingType.BelowFixtureController;
                        raiseAdditionalEvent = true;
                    }
                    SetFixtureControllerModelInfo(newRadioMount, newSensorMount);
                    //Based on radio mount running to swap the FixtureControllerModelInfo to be without sensor.
                    RaisePropertyChangeAndMarkDirty("RadioMount");
                    if (raiseAdditionalEvent)
                        RaisePropertyChangeAndMarkDirty("SensorMount");
                    break;

                case "SensorMount":
                    returnValue = SensorMount;
                    SensorMountingType newSensorMount1 = (SensorMountingType)propertyValue;
                    FixtureControllerMountType oldRadioMount = RadioMount;
                    FixtureControllerMountType newRadioMount1 = oldRadioMount;
                    // The mirror rule: clearing the sensor while the radio is Remote moves the
                    // radio back to Standard, so neither setter produces Remote with None.
                    if (oldRadioMount == FixtureControllerMountType.Remote && newSensorMount1 == SensorMountingType.None)
                    {
                        newRadioMount1 = FixtureControllerMountType.Standard;
                        raiseAdditionalEvent = true;
                    }
                    SetFixtureControllerModelInfo(newRadioMount1, newSensorMount1);

                    // The property the caller changed is reported first, then the one adjusted as
                    // a consequence.
                    RaisePropertyChangeAndMarkDirty("SensorMount");
                    if (raiseAdditionalEvent)
                        RaisePropertyChangeAndMarkDirty("RadioMount");
                    break;
                default:
                    returnValue = SetPropertyInternalWithoutValidation(propertyName, propertyValue);
                    break;
            }
            return returnValue;
        }

        private void SetFixtureControllerModelInfo(FixtureControllerMountType radioMountType, SensorMountingType sensorMountType)
        {
            // Picks the first Limelight model with the requested mount type whose sensors include
            // the requested mounting, or, for None, one that has no sensors at all. When no model
            // matches, FixtureControllerModelInfo becomes null.
            this.FixtureControllerModelInfo = FixtureControllerCalculator.GetCalculator().GetFixtureControllers(FixtureControllerType.Limelight).
                                                        Where(controllerInfo =>
                                                        {
                                                            if (controllerInfo.FixtureControllerMountType == radioMountType)
                                                            {
                                                                if (sensorMountType != SensorMountingType.None)
                                                                    return controllerInfo.FixtureControllerModelInfo.SensorInfoList.Any(info => info.SensorMountingType == sensorMountType);
                                                                else
                                                                    return !controllerInfo.FixtureControllerModelInfo.SensorInfoList.Any();
                                                            }
                                                            else
                                                                return false;
                                                        }).
                                                        Select(controllerInfo => controllerInfo.FixtureControllerModelInfo).FirstOrDefault();
        }
    }
}
