/*
 * Models one daylighting gain group under a daylighting region. It derives a gain and the XPJ on
 * and off thresholds from photosensor readings, the owning area's minimum light level, the work
 * plane level and the hysteresis, and converts light values between the en-US display scale and a
 * scale ten times larger used for other cultures. Loads that support daylighting are assigned
 * through AssignItemCommand. Each assignment pushes the group's gain to the load and links the
 * region's sensors to the load's link, and unassignment removes a sensor only when no other load
 * on that link still uses it. Instances come from the shared cache or a database row, build their
 * load association list lazily, and are written back through WriteProperties, which persists raw
 * stored values together with the freshly calculated gain and XPJ values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Represents a Belridor Gainable Light Level.  See the overview 
    /// on gainable light levels and daylighting for a more complete
    /// description of this domain type.
    /// </summary>
    /// <remarks> 
    /// The daylighting GainGroup is a container for daylightable 
    /// load type. See the overview section 
    /// Gainable Light Level (Gain Group), Daylightable and 
    /// Daylighting for more information on daylightable.
    /// </remarks>
    public class GainGroup : ProjectDomainObjectBase, IComponent, IConnection
    {
        /// <summary>
        /// Contains the association for all of the devices assigned to 
        /// this control source.
        /// </summary>
        private AssociationList<IDaylightable, GainGroup> daylightables = null;
        /// <summary>
        /// The gain value assigned to this GainGroup.
        /// </summary>
        private uint? gain = null;

        /// <summary>
        /// Id of the processor that communicationsMasterDevice was last fetched for.
        /// CommunicationsMasterDevice compares it with MasterProcessorId to decide whether a new
        /// fetch is needed.
        /// </summary>
        private uint communicationsMasterDeviceId = 0;
        /// <summary>
        /// Cached processor for the id above. It stays null until CommunicationsMasterDevice
        /// resolves a master, and WriteProperties writes the master id only when this is set.
        /// </summary>
        private DomainDeviceBase communicationsMasterDevice = null;

        /// <summary>
        /// Created on the first read of RuntimeDomainObject and reused for the life of this
        /// instance.
        /// </summary>
        private GainGroupRuntimeDomainObject runtimeGainGroup;

        /// <summary>
        /// Stored work plane level. It is used as-is for en-US display and multiplied by 10 for
        /// other cultures, and WriteProperties persists this stored value rather than the display
        /// value.
        /// </summary>
        private ushort workPlaneLightLevelOff;

        #region BusinessRules

        /// <summary>
        /// Runs once, before GainGroup is first used, so the rules below are registered exactly
        /// once for the type.
        /// </summary>
        static GainGroup()
        {
            // Registers the range rule under the Gain property name. SetPropertyInternal hands the
            // rule manager the same property name through PreValidate before any field changes.
            ValidateGainValueWithinRange.Create(typeof(GainGroup), "Gain");

            // These three rules are keyed to AssignItemCommand acting on a GainGroup, each with
            // its own message key. They therefore concern AssignDaylightable and Connect, not
            // property edits.
            CanAssignFixtureOnStandAloneLink.Create(typeof(AssignItemCommand), typeof(GainGroup),
                                                   I18NStringKey.PRO_OB_GL_ASSIGN_DAYLIGHTABLE_VALIDATION_ERROR);
            DaylightSensorMustOnDeviceForLoadDaylighting.Create(typeof(AssignItemCommand), typeof(GainGroup),
                                                                DaylightSensorMustOnDeviceForLoadDaylighting.DaylightAssignError);
            MaxSensorLinkAssociationsOnLink.Create(typeof(AssignItemCommand), typeof(GainGroup),
                                                                MaxSensorLinkAssociationsOnLink.MaxSensorLinkAssociationMessage);
        }

        #endregion BusinessRules

        /// <summary>
        /// A constructor to be used when Fetching an exising GainGroup from the database.
        /// </summary>
        private GainGroup()
        {
            // Fetch path: only the object type is set here, and every other field is filled in by
            // InitializeFromDatabase.
            ObjectType = ObjectType.GainGroup;
        }

        /// <summary>
        /// Constructor to be used when creating a new GainGroup.
        /// </summary>
        /// <param name="name">The name of the Gain Group.</param>
        /// <param name="belridorParent">The parent of Gain Group.</param>
        private GainGroup(string name, DaylightingRegion belridorParent)
            : base(ObjectType.GainGroup, name, belridorParent)
        {
            // The base constructor has already stored the parent, so it is read back as a region
            // in order to copy its defaults.
            DaylightingRegion parent = (DaylightingRegion)BelridorParent;
            // New groups take their work plane level from the shared commissioning default, not
            // from the region.
            workPlaneLightLevelOff = DefaultDayLightingCommissioningValues.Instance.DefaultWorkPlaneLightLevelOff;
            // Gain and both photosensor readings are copied from the region once, at creation.
            // These are value copies, so later changes on the region do not reach these fields.
            this.gain = parent.MasterGain;
            photoSensorReadingOff = parent.PhotoSensorReadingOff;
            photoSensorReadingOn = parent.PhotoSensorReadingOn;
            // A raw stored hysteresis of 200 reads as 20 in en-US (200 / 10) and as 200 elsewhere,
            // which is the minimum allowed value in each case.
            hysteresis = 200;
        }

        #region Public or Internal Properties
        /// <summary>
        /// Holds reference of ParentDaylightingRegion
        /// </summary>
        internal DaylightingRegion ParentDaylightingRegion
        {
            get
            {
                // Yields null when the parent is not a DaylightingRegion. Most members below
                // dereference it directly and so depend on a region parent.
                return BelridorParent as DaylightingRegion;
            }
        }

        /// <summary>
        /// Percentage applied to the region's master gain in Region calibration mode. The default
        /// of 100 passes the master gain through unchanged.
        /// </summary>
        private uint normalizedValue = 100;

        /// <summary>
        /// Culture name that selects the smaller display scale throughout this class. Every other
        /// culture uses the ten-times scale.
        /// </summary>
        private const string cultureNameUS = "en-US";

        /// <summary>
        /// Gives the minimum value of Hysteresis
        /// </summary>
        public static ushort MinimumAllowedValueOfHysteresis
        {
            get
            {
                // 20 for en-US and 200 otherwise. The two bounds differ by the same factor of 10
                // used to convert stored hysteresis.
                return (I18NManager.CurrentCulture.Name == cultureNameUS ? hysteresisMinimumValueInFC : (ushort)200);
            }
        }

        /// <summary>
        /// Gives the maximum value of Hysteresis
        /// </summary>
        public static ushort MaximumAllowedValueOfHysteresis
        {
            get
            {
                // 100 for en-US and 1000 otherwise, keeping the minimum's factor of 10.
                return (I18NManager.CurrentCulture.Name == cultureNameUS ? hysteresisMaximumValueInFC : (ushort)1000);
            }
        }

        private const ushort hysteresisMinimumValueInFC = 20;
        private const ushort hysteresisMaximumValueInFC = 100;
        /// <summary>
        /// Applied when an en-US hysteresis value is stored, so a display value of 25 is kept as
        /// 250.
        /// </summary>
        private const ushort FCToLUXUnitMultiplier = 10;//This value is used to covert value stored in DB (LUX value) for UI display (FC value)

        /// <summary>
        /// Stored hysteresis, always on the ten-times scale. En-US reads divide it by 10, other
        /// cultures read it unchanged, and HysteresisValue exposes the raw value for writing.
        /// </summary>
        private ushort hysteresis;
        /// <summary>
        /// Group-level photosensor readings, first copied from the region. The calculation uses
        /// them only for Quantum or MyRoom products in the three-output instance overload; every
        /// other path uses the region's readings.
        /// </summary>
        private int photoSensorReadingOff;
        private int photoSensorReadingOn;

        /// <summary>
        /// Gets or sets the value of Hysteresis
        /// </summary>
        public ushort Hysteresis
        {
            get
            {
                ushort hysteresis = 0;
                //Convert LUX value into FC value
                if (I18NManager.CurrentCulture.Name == cultureNameUS)
                {
                    // Integer division truncates, so a stored 205 reads as 20 in en-US.
                    hysteresis = Convert.ToUInt16(this.hysteresis / 10);
                }
                else
                {
                    hysteresis = this.hysteresis;
                }
                return hysteresis;
            }
            // The value given here is in display units. Routing it through SetProperty lets the
            // registered rules and the unit conversion in SetPropertyInternal apply.
            set
            {
                //Store it in LUX value
                SetProperty(HysteresisProperty, value);
            }
        }

        /// <summary>
        /// Gives the minimum value of Work Plane Light Level Off
        /// </summary>
        public static uint MinimumValueOfWorkPlaneLightLevelOff
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gives the maximum value of Work Plane Light Level Off
        /// </summary>
        public static uint MaximumValueOfWorkPlaneLightLevelOff
        {
            get
            {
                // 300 in en-US and 3000 otherwise, the same factor of 10 that separates the two
                // display scales of this value.
                return (I18NManager.CurrentCulture.Name == cultureNameUS ? 300u : 3000u);
            }
        }

        /// <summary>
        /// Gets the communication master device.
        /// </summary>
        public DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                // The master processor id drives a one-entry cache: a fetch happens only when the
                // id differs from the one last fetched.
                uint? masterId = MasterProcessorId;

                // With no master id, the previously cached device is returned unchanged, which may
                // be null.
                if (masterId != null)
                {
                    if (communicationsMasterDeviceId != masterId)
                    {
                        communicationsMasterDevice = Processor.FetchProcessor((uint)masterId);
                        communicationsMasterDeviceId = (uint)masterId;
                    }
                }
                return communicationsMasterDevice;

            }
        }

        /// <summary>
        /// Gives Work Plane Light Level Off
        /// </summary>
        public ushort WorkPlaneLightLevelOff
        {
            get
            {
                //Convert LUX value into FC value
                ushort workPlaneLightLevelOff = 0;
                if (I18NManager.CurrentCulture.Name == cultureNameUS)
                {
                    // Unlike hysteresis, the stored work plane value is kept on the en-US scale,
                    // so it is returned directly.
                    workPlaneLightLevelOff = this.workPlaneLightLevelOff;// Already FC value stored in DB
                }
                else
                {
                    // Other cultures see ten times the stored value, so a stored 30 reads as 300.
                    // Convert.ToUInt16 throws OverflowException if the product exceeds 65535.
                    workPlaneLightLevelOff = Convert.ToUInt16(this.workPlaneLightLevelOff * 10);// Convert LUX value into FC value
                }

                return workPlaneLightLevelOff;
            }
            // The value is in display units. SetPropertyInternal divides it by 10 for non en-US
            // cultures before storing it.
            set
            {
                //Store it accordingly in database
                SetProperty("WorkPlaneLightLevelOff", value);
            }
        }

        /// <summary>
        /// Gets or sets Photo Sensor Reading For Off Voltage
        /// </summary>
        public int PhotoSensorReadingOff
        {
            get
            {
                return photoSensorReadingOff;
            }
            set
            {
                // SetPropertyInternal unboxes this value as int, and change events fire only when
                // it differs from the current reading.
                SetProperty(PhotoSensorReadingOffProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets Photo Sensor Reading For On Voltage
        /// </summary>
        public int PhotoSensorReadingOn
        {
            get
            {
                return photoSensorReadingOn;
            }
            set
            {
                SetProperty(PhotoSensorReadingOnProperty, value);
            }
        }

        /// <summary>
        /// Gives XPJOff
        /// </summary>
        public byte XPJOff
        {
            get
            {
                uint gain;
                byte xpjOff;
                byte xpjOn;
                // Runs the full daylighting calculation on every read. When no solution exists the
                // result is 0, because the calculation leaves its outputs at zero.
                CalculateDaylightingParameters(out gain, out xpjOff, out xpjOn);
                return xpjOff;
            }
        }

        /// <summary>
        /// Gives XPJOn
        /// </summary>
        public byte XPJOn
        {
            get
            {
                uint gain;
                byte xpjOff;
                byte xpjOn;
                // Same recalculation as XPJOff, through the overload that picks group or region
                // photosensor readings by product type.
                CalculateDaylightingParameters(out gain, out xpjOff, out xpjOn);
                return xpjOn;
            }
        }

        /// <summary>
        /// Gives PonLevel
        /// </summary>
        public double PonLevel
        {
            get
            {
                uint gain;
                byte xpjOff;
                byte xpjOn;
                double PonLevel;
                double PoffLevel;
                // Uses the five-output overload, which always takes the region's photosensor
                // readings regardless of product type. It returns 0.0 only when the zero-input
                // check fails, since the levels are set before the gain limit is tested.
                CalculateDaylightingParameters(out gain, out xpjOff, out xpjOn, out PonLevel, out PoffLevel);
                return PonLevel;
            }
        }

        /// <summary>
        /// Gives PoffLevel
        /// </summary>
        public double PoffLevel
        {
            get
            {
                uint gain;
                byte xpjOff;
                byte xpjOn;
                double PonLevel;
                double PoffLevel;
                // Same path as PonLevel; both levels are recalculated on every read.
                CalculateDaylightingParameters(out gain, out xpjOff, out xpjOn, out PonLevel, out PoffLevel);
                return PoffLevel;
            }
        }

        #endregion

        #region CalculateDaylightingParameters for Static and non Static calls

        /// <summary>
        /// Finds out, based on a given set of daylighting parameters, if there can be a valid set of 
        /// daylighting settings.
        /// </summary>
        /// <param name="minimumLightLevel">Minimum light level to show (from area).</param>
        /// <param name="photoSensorReadingOff">Voltage reading from the sensor.</param>
        /// <param name="photoSensorReadingOn"></param>
        /// <param name="workPlaneLightLevelOff">Light level should be reached during the daytime.</param>
        /// <param name="daylightingHysteresis">Measures the overshoot (if the daylighting overshoots). This is also used in calculation of Ponlevel</param>
        /// <param name="gain">Calculated gain of the controller is returned as this value.</param>
        /// <param name="xpjOff">Calculated XPJOff value is returned as this value.</param>
        /// <param name="xpjOn">Calculated XPJOn value is returned as this value.</param>
        /// <returns>True/False based on whether the calculations were successful.</returns>
        public static bool CalculateDaylightingParameters(ushort minimumLightLevel, ushort photoSensorReadingOff, ushort photoSensorReadingOn, ushort workPlaneLightLevelOff, ushort daylightingHysteresis, out uint gain, out byte xpjOff, out byte xpjOn)
        {
            // Thin wrapper over the full overload that discards the two intermediate levels. The
            // boolean result and the three main outputs are identical.
            gain = 0;
            xpjOff = 0;
            xpjOn = 0;
            double ponLevel = 0.0;
            double poffLevel = 0.0;
            return CalculateDaylightingParameters(minimumLightLevel, photoSensorReadingOff, photoSensorReadingOn, workPlaneLightLevelOff, daylightingHysteresis, out gain, out xpjOff, out xpjOn, out ponLevel, out poffLevel);
        }

        /// <summary>
        /// Finds out, based on a given set of daylighting parameters, if there can be a valid set of 
        /// daylighting settings.
        /// </summary>
        /// <param name="minimumLightLevel">Minimum light level to show (from area).</param>
        /// <param name="photoSensorReadingOff">Voltage reading from the sensor.</param>
        /// <param name="photoSensorReadingOn"></param> 
        /// <param name="workPlaneLightLevelOff">Light level should be reached during the daytime.</param>
        /// <param name="daylightingHysteresis">Measures the overshoot (if the daylighting overshoots). This is also used in calculation of Ponlevel</param>
        /// <param name="gain">Calculated gain of the controller is returned as this value.</param>
        /// <param name="xpjOff">Calculated XPJOff value is returned as this value.</param>
        /// <param name="xpjOn">Calculated XPJOn value is returned as this value.</param>
        /// <param name="Ponlevel">Calculated Ponlevel value is returned as this value.</param>
        /// <param name="Pofflevel">Calculated Pofflevel value is returned as this value.</param>
        /// <returns>True/False based on whether the calculations were successful.</returns>
        public static bool CalculateDaylightingParameters(ushort minimumLightLevel, ushort photoSensorReadingOff, ushort photoSensorReadingOn, ushort workPlaneLightLevelOff, ushort daylightingHysteresis, out uint gain, out byte xpjOff, out byte xpjOn, out double Ponlevel, out double Pofflevel)
        {
            gain = 0;
            xpjOff = 0;
            xpjOn = 0;
            Ponlevel = 0.0;
            Pofflevel = 0.0;

            // The gap between the on and off readings is added to the switch-off level below.
            ushort offsetVoltageCalc = (ushort)(photoSensorReadingOn - photoSensorReadingOff);

            //Convert from display value to LUX value
            if (I18NManager.CurrentCulture.Name != cultureNameUS)
            {
                // Non en-US callers pass values on the ten-times scale, and integer division
                // brings all three values to the scale the formula works in. For example, 555
                // becomes 55, and anything under 10 becomes 0.
                minimumLightLevel = Convert.ToUInt16(minimumLightLevel / 10);
                workPlaneLightLevelOff = Convert.ToUInt16(workPlaneLightLevelOff / 10);
                daylightingHysteresis = Convert.ToUInt16(daylightingHysteresis / 10);
            }

            // A zero off reading or a zero work plane level would break the divisions below, so
            // the method logs a warning and returns false with all outputs at zero. In a non en-US
            // culture, any work plane value below 10 reaches this branch after scaling.
            if (photoSensorReadingOff == 0 || workPlaneLightLevelOff == 0)
            {
                //These should never be 0. If they are, we have a problem so notifying.

                ExceptionProcessor.ProcessException(new BelridorException(I18NStringKey.COM_EXCEPTIONS_LOG_OB_DACHECKFORSWITCHEDDAYLIGHTING_EXCEPTION, 
                    photoSensorReadingOff.ToString(), workPlaneLightLevelOff.ToString()), ExceptionSeverity.Warning);

                return false;
            }
            //passFail is set only if the calculated gain is not above the maximum.

          bool passFail = false;


            // The gain is chosen so that the switch-off level maps into the byte range between
            // this default XPJOff and 255.
            byte cXPJOff = DefaultDayLightingCommissioningValues.Instance.DefaultXPJOff; //Gain formula is dependant on XPJOff
            // Pon is divided in double: the int product is converted before the division, so
            // fractions are kept.
            Ponlevel = (double)(minimumLightLevel * photoSensorReadingOff) / workPlaneLightLevelOff;
            // Poff divides in integer arithmetic before the offset is added, so its quotient is
            // truncated. For example, minimum 50, hysteresis 20, off reading 100, on reading 150
            // and work plane 50 give (70 * 100) / 50 = 140, plus an offset of 50, so Poff is 190
            // while Pon is 100.0.
            Pofflevel = (((minimumLightLevel + daylightingHysteresis) * photoSensorReadingOff) / workPlaneLightLevelOff) + offsetVoltageCalc;

            // Continuing the example with an XPJOff default of 55 purely for illustration: (255 -
            // 55) * 32 = 6400, and 6400 / 190 = 33.68, which floors to a gain of 33.
            uint calculatedGain = (uint)Math.Floor((double)(((255 - cXPJOff) * 32) / Pofflevel));
            // Only gains up to MaxGainValue count as a solution. A larger gain returns false and
            // leaves gain and both bytes at 0, while Pon and Poff keep their computed values.
            if (calculatedGain <= MaxGainValue)
            {
                passFail = true;
                gain = calculatedGain;
                // With gain 33 and Poff 190, 255 - 6270 / 32 = 59.06, which floors to 59. Because
                // the gain itself was floored, this result is never below the default XPJOff.
                xpjOff = (byte)Math.Floor(255 - ((gain * Pofflevel) / 32));
                // The on threshold rounds up instead: 255 - 33 * 100 / 32 = 151.875 becomes 152,
                // so here xpjOn lies above xpjOff.
                xpjOn = (byte)Math.Ceiling(255 - ((gain * Ponlevel) / 32));
             return passFail;
            }
         return passFail;

        }

        /// <summary>
        /// Checks if a switched daylighting solution exists considering current instance properties and
        /// provided minimumLightLevel.
        /// </summary>
        /// <param name="minimumLightLevel">Corresponding area minimum light level.</param>
        /// <param name="gain">Calculated gain.</param>
        /// <param name="xpjOff">Calculated xpjOff.</param>
        /// <param name="xpjOn">Calculated xpjOn.</param>
        /// <returns>If a switched daylighting solution exists.</returns>
        public bool CalculateDaylightingParameters(ushort minimumLightLevel, out uint gain, out byte xpjOff, out byte xpjOn)
        {
            // Combines the caller's minimum level, the region's photosensor readings, and this
            // group's display-unit work plane level and hysteresis. The static overload converts
            // those back according to the culture.
            return CalculateDaylightingParameters(minimumLightLevel, ParentDaylightingRegion.PhotoSensorReadingOff, ParentDaylightingRegion.PhotoSensorReadingOn, WorkPlaneLightLevelOff, Hysteresis, out gain, out xpjOff, out xpjOn);
        }
        public bool CalculateDaylightingParameters(out uint gain, out byte xpjOff, out byte xpjOn)
        {

            // The minimum light level comes from the Area that owns the parent region. The cast
            // throws InvalidCastException if that grandparent is not an Area.
            ushort minimumLightLevel = ((Area)ParentDaylightingRegion.BelridorParent).MinimumLightLevelToShow;
            // Quantum and MyRoom products use this group's own photosensor readings, narrowed to
            // ushort; other products use the region's readings.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                return CalculateDaylightingParameters(minimumLightLevel, (ushort)this.PhotoSensorReadingOff, (ushort)this.PhotoSensorReadingOn, this.WorkPlaneLightLevelOff, this.Hysteresis, out gain, out xpjOff, out xpjOn);
            }
            return CalculateDaylightingParameters(minimumLightLevel, ParentDaylightingRegion.PhotoSensorReadingOff, ParentDaylightingRegion.PhotoSensorReadingOn, this.WorkPlaneLightLevelOff, this.Hysteresis, out gain, out xpjOff, out xpjOn);
        }

        /// <summary>
        /// Checks if a switched daylighting solution exists considering current instance properties and
        /// the area minimum light level.
        /// </summary>
        /// <param name="gain">Calculated gain.</param>
        /// <param name="xpjOff">Calculated xpjOff.</param>
        /// <param name="xpjOn">Calculated xpjOn.</param>
        /// <param name="PonLevel">Calculated PonLevel.</param>
        /// <param name="PoffLevel">Calculated PoffLevel.</param>
        /// <returns>If a switched daylighting solution exists.</returns>
        public bool CalculateDaylightingParameters(out uint gain, out byte xpjOff, out byte xpjOn, out double PonLevel, out double PoffLevel)
        {

            ushort minimumLightLevel = ((Area)ParentDaylightingRegion.BelridorParent).MinimumLightLevelToShow;
            // Takes the minimum level from the owning area and the readings from the region, and
            // returns the two intermediate levels that PonLevel and PoffLevel expose.
            return CalculateDaylightingParameters(minimumLightLevel, ParentDaylightingRegion.PhotoSensorReadingOff, ParentDaylightingRegion.PhotoSensorReadingOn, this.WorkPlaneLightLevelOff, this.Hysteresis, out gain, out xpjOff, out xpjOn, out PonLevel, out PoffLevel);
        }

        /// <summary>
        /// Checks if a switched daylighting solution exists considering current instance properties and
        /// provided minimumLightLevel.
        /// </summary>
        /// <param name="minimumLightLevel">Corresponding area minimum light level.</param>
        /// <returns>True/False based on the instance values and provided minimumLightLevel as to whether a switched daylighting solution exists.</returns>
        public bool CheckIfSwitchedDaylightingSolutionExists(ushort minimumLightLevel)
        {
            uint gain;
            byte xpjOff;
            byte xpjOn;
            // Reports only whether a solution exists for the given minimum level, always using the
            // region's readings.
            return CalculateDaylightingParameters(minimumLightLevel, ParentDaylightingRegion.PhotoSensorReadingOff, ParentDaylightingRegion.PhotoSensorReadingOn, this.WorkPlaneLightLevelOff, this.Hysteresis, out gain, out xpjOff, out xpjOn);
        }

        /// <summary>
        /// Checks if a switched daylighting solution exists.
        /// </summary>
        /// <param name="minimumLightLevel">Corresponding area minimum light level.</param>
        /// <param name="photoSensorReadingOff">Photosensor reading at off state(corresponding daylighting region).</param>
        /// <param name="photoSensorReadingOn">Photosensor reading at on state(corresponding daylighting region).</param>
        /// <param name="workPlaneLightLevelOff">Work plae light level off at off state(corresponding daylighting region).</param>
        /// <param name="daylightingHysteresis">Daylighting hysteresis(corresponding daylighting region).</param>
        /// <returns>True/False based on the provided values whether a switched daylighting solution exists.</returns>
        public static bool CheckIfSwitchedDaylightingSolutionExists(ushort minimumLightLevel, ushort photoSensorReadingOff, ushort photoSensorReadingOn, ushort workPlaneLightLevelOff, ushort daylightingHysteresis)
        {
            uint gain;
            byte xpjOff;
            byte xpjOn;
            // Static form for callers without an instance. It shares the zero-input checks and the
            // MaxGainValue limit with every other path.
            return CalculateDaylightingParameters(minimumLightLevel, photoSensorReadingOff, photoSensorReadingOn, workPlaneLightLevelOff, daylightingHysteresis, out gain, out xpjOff, out xpjOn);
        }

        #endregion

        /// <summary>
        /// Gets the association of devices assigned to this control source.
        /// </summary>
        private AssociationList<IDaylightable, GainGroup> Daylightables
        {
            get
            {
                // Groups loaded from the database already get their list in
                // InitializeFromDatabase; newly created groups get it here on first access.
                if (daylightables == null)
                {
                    //load the associated devices.
                    CreateAssignedDaylightablesList();
                }
                return daylightables;
            }
        }

        /// <summary>
        /// Gets/Sets Normalized value of gain group.
        /// </summary>
        public uint NormalizedValue
        {
            get
            {
                return normalizedValue;
            }
            set
            {
                // Assigning the current value does nothing, so no change event is raised and
                // nothing is marked dirty.
                if (normalizedValue != value)
                {
                    normalizedValue = value;
                    RaisePropertyChangeAndMarkDirty("NormalizedValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the gain to be assigned in the parent region.
        /// </summary>
        public uint? Gain
        {
            get
            {
                // In switching daylighting, the gain is always recalculated from the current
                // inputs and is 0 when no solution exists. The stored gain field plays no part in
                // this mode.
                if (((Area)ParentDaylightingRegion.BelridorParent).DaylightingType == DaylightingType.Switching)
                {
                    uint gainValue;
                    byte xpjF;
                    byte xpjN;
                    CalculateDaylightingParameters(out gainValue, out xpjF, out xpjN);
                    return gainValue;
                }
                else
                {
                    switch (ParentDaylightingRegion.DaylightingSetPointGainCalibrationType)
                    {
                        case DaylightingSetPointGainCalibrationType.Region:
                            // Region mode scales the region's master gain by the normalized
                            // percentage with integer division, so a master of 200 and a
                            // normalized value of 75 give 150. .Value throws if the master gain is
                            // null.
                            return ((ParentDaylightingRegion.MasterGain * NormalizedValue) / 100).Value;
                        case DaylightingSetPointGainCalibrationType.GainGroup:
                            // GainGroup mode returns the stored per-group value, which may be null
                            // when loaded from the database.
                            return gain;
                        case DaylightingSetPointGainCalibrationType.SwitchLeg:
                            return null;//In Switch Leg Control daylighting calibration mode gainGroup level has no corresponding calibration.
                        default:
                            // Any other calibration type is rejected with an exception instead of
                            // a value.
                            throw new BelridorInvalidArgumentException(I18NStringKey.COM_EXCEPTIONS_LOG_OB_PROPERTY_NOT_SUPPORTED);
                    }
                }
            }

            internal set
            {
                Area parentArea = (Area)ParentDaylightingRegion.BelridorParent;

                // Only a real change is stored and announced. The getter still derives its result
                // in switching and Region modes, so a stored value shows only in GainGroup mode.
                if (gain != value)
                {
                    gain = value;
                    RaisePropertyChangeAndMarkDirty("Gain");
                }
            }
        }

        /// <summary>
        /// Gets Name of daylighting gain group.
        /// </summary>
        public string DisplayName
        {
            get
            {
                String tempName = Name;
                // The first-group label applies only to sort order 0 in dimming areas. Otherwise,
                // the last group by sort order gets the last-group label, so a lone group in a
                // switching area receives the last-group label.
                if (this.SortOrder == 0 && ((Area)BelridorParent.BelridorParent).DaylightingType == DaylightingType.Dimming)
                {
                    tempName = stringManager.GetString(I18NStringKey.COM_GAINGROUP_FIRSTGAINGROUP_NAME, tempName);
                }
                else if (this.SortOrder == ParentDaylightingRegion.GetChildGainGroups().Count - 1)
                {
                    tempName = stringManager.GetString(I18NStringKey.COM_GAINGROUP_FIRSTGAINGROUP_LASTGAINGROUP_NAME, tempName);
                }
                return tempName;
            }
        }

        /// <summary>
        /// Gets runtime domain object references.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Built on first read and reused afterwards, so every caller shares one runtime
                // wrapper.
                if (runtimeGainGroup == null)
                {
                    runtimeGainGroup = new GainGroupRuntimeDomainObject(this);
                }

                return runtimeGainGroup;
            }
        }

        /// <summary>
        /// Protected method to read Work Plane Light Level Off value from database.
        /// </summary>
        internal ushort WorkPlaneLightLevelOffValue
        {
            get
            {
                // Raw stored value, without the culture conversion applied by
                // WorkPlaneLightLevelOff. The value WriteProperties writes therefore does not
                // depend on the current culture.
                return workPlaneLightLevelOff;
            }
        }

        /// <summary>
        /// Protected method to read Hysteresis value from database.
        /// </summary>
        internal ushort HysteresisValue
        {
            get
            {
                // Raw stored hysteresis on the ten-times scale, independent of culture, for
                // WriteProperties.
                return hysteresis;
            }
        }

        /// <summary>
        /// Assigns the specified device to this control source.
        /// </summary>
        /// <param name="daylightable">The device.</param>
        public void AssignDaylightable(IDaylightable daylightable)
        {
            // Assignment goes through AssignItemCommand, the command type the static constructor's
            // assignment rules are registered for. The cast throws if the load is not a
            // ProjectDomainObjectBase.
            AssignItemCommand command = new AssignItemCommand(this, (ProjectDomainObjectBase)daylightable);
            command.Execute();
        }

        /// <summary>
        /// Removes the specified daylightable from this gain group.
        /// </summary>
        /// <param name="daylightable">The device.</param>
        public void UnassignDaylightable(IDaylightable daylightable)
        {
            // Removal also goes through a command, mirroring AssignDaylightable; the same cast
            // requirement applies.
            UnassignItemCommand command = new UnassignItemCommand(this, (ProjectDomainObjectBase)daylightable);
            command.Execute();
        }

        /// <summary>
        /// Gets the collection of devices assigned to this control source.
        /// </summary>
        /// <returns>A collection of devices assigned to this control source.</returns>
        public ReadOnlyCollection<IDaylightable> GetAssignedDaylightables()
        {
            // Reading this forces the association list to exist before its contents are returned.
            return Daylightables.GetContents();
        }

        /// <summary>
        /// Re-connection is not supported for this type.
        /// </summary>
        public ReConnectResult ReConnect(IConnection targetConnection)
        {
            throw new NotImplementedException("Reconnection is not supported for this type");
        }

        /// <summary>
        /// Internal method to return new GainGroup or object from cache.
        /// </summary>
        /// <param name="id">Gain group id.</param>
        /// <param name="reader">Reads current resultset.</param>
        /// <returns>GainGroup.</returns>
        private static GainGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids pending deletion are reported as absent (null), even if an instance for them is
            // still cached.
            if (DeleteManager.IsContained(ObjectType.GainGroup, id))
            {
                return null;
            }

            // A cached instance wins over any row in the reader, so a repeated load of the same id
            // returns the same object and ignores the newer row.
            GainGroup gainGroup = Cache.GetCache().Get(ObjectType.GainGroup, id) as GainGroup;

            if (gainGroup == null)
            {
                gainGroup = new GainGroup();

                // Without a reader the row is queried by id; with one, the reader's current row is
                // used.
                if (reader == null)
                {
                    gainGroup.DBFetch(id);
                }
                else
                {
                    gainGroup.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(gainGroup);
        }

        /// <summary>
        /// Static method to create a new GainGroup.
        /// </summary>
        /// <param name="name">Name of Gaingroup</param>
        /// <param name="belridorParent">Parent of GainGroup</param>
        /// <returns>GainGroup</returns>
        internal static GainGroup Create(String name, DaylightingRegion belridorParent)
        {
            return new GainGroup(name, belridorParent);
        }

        /// <summary>
        /// Gets the GainGroup for the current row.  If the GainGroup is already
        /// in the cache, it gets it from the cache, otherwise it will be initialized
        /// from the database.
        /// </summary>
        /// <param name="reader">A database reader which contains the GainGroup data.</param>
        /// <returns>The GainGroup.</returns>
        internal static GainGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader's current row supplies the id, and GetGainGroupIdFromReader throws if
            // GainGroupID is null.
            uint gainGroupId = GetGainGroupIdFromReader(reader);
            GainGroup gainGroup = FetchInternal(gainGroupId, reader);

            return gainGroup;
        }

        /// <summary>
        /// Method to fetch an existing GainGroup.
        /// </summary>
        /// <param name="id">Id of the GainGroup</param>
        /// <returns>GainGroup</returns>
        public static GainGroup Fetch(uint id)
        {
            // Passing no reader makes FetchInternal query the database when the id is not cached.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Finds out Gaingroup id from reader
        /// </summary>
        /// <param name="reader">Object of IBelridorDataReader</param>
        /// <returns></returns>
        public static uint GetGainGroupIdFromReader(IBelridorDataReader reader)
        {
            // .Value throws InvalidOperationException when the column holds null.
            return reader.GetUInt32("GainGroupID").Value;
        }

        /// <summary>
        /// Implements initialization in the database (selecting one gaingroup).
        /// </summary>
        /// <param name="id">Id of the gaingroup.</param>
        protected void DBFetch(uint id)
        {
            // Runs sel_GainGroup for a single id. If no row comes back, the instance is left
            // uninitialized and is never added to the cache.
            using (IDBProvider dBProvider = DataAccessManager.NewProjectProvider("sel_GainGroup"))
            {
                dBProvider.Add("@InpGainGroupID", id);
                IBelridorDataReader reader = dBProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Implements initialization in the database (selecting all gaingroup).
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.COM_EXCEPTIONS_LOG_OBJECT_NULL, "reader");
            }

            // The outer loop walks every result set the reader holds and the inner loop every row,
            // so one call can load groups from several result sets.
            do
            {
                while (reader.Read())
                {
                    //put it in cache 
                    GainGroup gainGroup = GainGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    // When the cache requests runtime objects, reading RuntimeDomainObject creates
                    // and keeps the runtime wrapper immediately.
                    if (gainGroup != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        _ = gainGroup.RuntimeDomainObject;
                    }
                }
            } while (reader.NextResult());

        }

        /// <summary>
        /// This method has the common code for 2nd level of intialization.
        /// Calls FetchAssociations in current scope of code execution.
        /// </summary>
        private void CreateAssignedDaylightablesList()
        {
            // Only creates the list and hands it FetchDaylightablesForThisGainGroup as its loader;
            // no query runs in this method.
            daylightables = new AssociationList<IDaylightable, GainGroup>(this, "Daylightables", FetchDaylightablesForThisGainGroup);
        }

        /// <summary>
        /// Fetches the assigned daylightables.
        /// </summary>
        protected void FetchDaylightablesForThisGainGroup()
        {
            bool isDirty = false;//Setting the variable and setting it value based on the state of flag.
            isDirty = IsDirty; //If we dont do this then marking of clean here is causing other things being marked dirty.
            //We need the ID to do this call.
            //If we're not new, then this may already have data in the cache.

            if (!IsNew)
            {
                // A new group has no saved id yet, so only saved groups query their assigned
                // loads.
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DaylightablesInGainGroup"))
                {
                    provider.Add("@GainGroupID", Id);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    while (reader.Read())
                    {
                        // To take care of case where objects were not deleted.
                        // This would cause a FK constraint.
                        if (reader.GetUInt32("DaylightableID").HasValue)
                        {
                            // The id and object type together identify the load, which may be any
                            // daylightable type.
                            uint switchLegID = reader.GetUInt32("DaylightableID").Value;
                            ObjectType objectType = (ObjectType)reader.GetInt32("DaylightableObjectType").Value;

                            IDaylightable daylightable = DomainObjectUtilities.GetDomainObject<IDaylightable>(switchLegID, objectType);

                            // Rows whose object cannot be resolved are skipped without error.
                            if (daylightable != null)
                            {
                                ProjectDomainObjectBase daylightableDomainObject = (ProjectDomainObjectBase)daylightable;
                                // Events are suppressed on the load only around LoadItemInternal,
                                // so loading raises no change notifications on it.
                                daylightableDomainObject.SuppressEvent = true;
                                LoadItemInternal(daylightableDomainObject);
                                daylightableDomainObject.SuppressEvent = false;
                            }
                        }
                    }
                }
            }

            // The dirty flag saved at entry decides this. A group that was already dirty keeps its
            // unsaved state, while a clean group is marked clean again after loading.
            if (!isDirty)
            {
                MarkClean();
            }
        }

        /// <summary>
        /// Initializes this domain object instance from the given database reader.
        /// </summary>
        /// <param name="reader">The database reader.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay off while fields are filled from the row, so loading raises no change
            // notifications.
            SuppressEvent = true;
            id = GetGainGroupIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);

            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The parent is stored as a reference built from the region id, with
            // DaylightingRegion.Fetch as its resolver.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentDaylightingRegionID"), DaylightingRegion.Fetch));

            this.normalizedValue = reader.GetNotNullUInt32("NormalizedValue");
            // Gain may be null in the database; the other numeric columns use not-null readers.
            this.gain = reader.GetUInt32("Gain");

            // Work plane level and hysteresis arrive as raw stored values, each on its own scale
            // as described at its field.
            this.workPlaneLightLevelOff = reader.GetNotNullUInt16("WorkPlaneLightLevelOff");
            this.hysteresis = reader.GetNotNullUInt16(HysteresisProperty);
            this.photoSensorReadingOff = reader.GetNotNullInt32(PhotoSensorReadingOffProperty);
            this.photoSensorReadingOn = reader.GetNotNullInt32(PhotoSensorReadingOnProperty);

            MarkOld();
            SuppressEvent = false;

            // Added to the cache before the association list is built, so from here on
            // FetchInternal returns this instance for the same id.
            Cache.GetCache().Add(this);

            //Should be the last line of initialization, because this call will lead to further initializations.
            CreateAssignedDaylightablesList();
        }
        /// <summary>
        /// Property names shared by SetPropertyInternal, the reader in InitializeFromDatabase and
        /// WriteProperties, so all three use the same keys.
        /// </summary>
        private const string HysteresisProperty = "Hysteresis";
        private const string PhotoSensorReadingOffProperty = "PhotoSensorReadingOff";
        private const string PhotoSensorReadingOnProperty = "PhotoSensorReadingOn";

        /// <summary>
        /// Upper bound on a calculated gain; any larger result means no switched daylighting
        /// solution.
        /// </summary>
        public const uint MaxGainValue = 255;
        public const uint MinGainValue = 1;


        /// <summary>
        /// Implements delete descendants.
        /// </summary>
        protected override void DeleteDescendants()
        {
            //Nothing to do!
        }

        /// <summary>
        /// Implements deletion in the database and also unassigns the
        /// items associated with this GainGroup.
        /// </summary>
        protected override void DeleteInternal()
        {
            // Enumerates a ToList snapshot, because each unassign removes a load from the
            // association being read.
            foreach (IDaylightable load in GetAssignedDaylightables().ToList())
            {
                UnassignDaylightable(load);
            }

            // Base deletion runs only after every load has been unassigned.
            base.DeleteInternal();
        }

        /// <summary>
        /// Compile Processors for daylighting objects.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // RadioRa products map this group's own id directly instead of using the base
            // compilation.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }

        /// <summary>
        /// Disconnects the specified IConnectable object from the daylighting solution.
        /// </summary>
        /// <param name="connectable">The connectable.</param>
        private void DisconnectInternal(IConnectable connectable)
        {
            // Only three connectable kinds are handled. Anything else, including a cast result of
            // null, leaves the group unchanged.
            ProjectDomainObjectBase connectedDomainObject = connectable as ProjectDomainObjectBase;

            SwitchLeg switchLeg = null;
            ReadOnlyCollection<SwitchLegGroup> switchLegGroups = null;
            SwitchLegFixtureAssignment switchLegFixtureAssignment = connectedDomainObject as SwitchLegFixtureAssignment;
            if (switchLegFixtureAssignment != null)
            {
                // A switch leg fixture assignment stands for its parent switch leg.
                switchLeg = switchLegFixtureAssignment.BelridorParent as SwitchLeg;
                switchLegGroups = switchLeg.GetAssociatedSwitchLegGroups();
                // When the leg belongs to switch leg groups, every leg in those groups that is
                // assigned to this gain group is unassigned together. Distinct stops a leg listed
                // in several groups from being unassigned twice, and ToList takes a snapshot
                // before unassigning changes the data.
                if (switchLegGroups.Count > 0)
                {
                    switchLegGroups.SelectMany(swlgrp => swlgrp.GetAssociatedSwitchLegs().Where(swl => swl.GainGroupAssignedTo == this))
                        .Distinct().ToList()
                        .ForEach(swl => swl.GainGroupAssignedTo.UnassignDaylightable(swl));
                }
                else
                {
                    // A leg that belongs to no group is unassigned on its own.
                    UnassignDaylightable(switchLeg);
                }
                return;
            }
            EmitterFixtureAssignment ledFixtureAssignment = connectedDomainObject as EmitterFixtureAssignment;
            if (ledFixtureAssignment != null)
            {
                // An emitter fixture assignment stands for its parent Emitter, and the cast throws
                // if the parent is another type.
                UnassignDaylightable((Emitter)ledFixtureAssignment.BelridorParent);
                return;
            }
            Emitter ledZone = connectedDomainObject as Emitter;
            if (ledZone != null)
            {
                UnassignDaylightable(ledZone);
            }
        }

        /// <summary>
        /// Gets a collection of daylightables associated with this domain object.
        /// </summary>
        public BelridorObservableReadOnlyCollection<IDaylightable> ObservableAssignedDaylightables
        {
            get
            {
                // Observable view of the same association; reading it forces the list to exist
                // first.
                return Daylightables.GetObservableContents();
            }
        }

        /// <summary>
        /// Sets a property on this domain object using the provided name and value.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>The original property value.</returns>
        public override object SetPropertyInternal(String propertyName, object propertyValue)
        {
            // Rules registered for this type and property run with the proposed value before any
            // field changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, (object)propertyValue);

            object originalValue;
            switch (propertyName)
            {
                case "NormalizedValue":
                    // The NormalizedValue setter already ignores unchanged values, so no extra
                    // check is needed here.
                    originalValue = NormalizedValue;
                    NormalizedValue = (uint)propertyValue;
                    break;

                // Added the capability to get the values in FC and LUX depending on culture 
                case "WorkPlaneLightLevelOff":
                    //Convert from FC value to LUX
                    ushort workPlaneValue = 0;
                    if (I18NManager.CurrentCulture.Name == cultureNameUS) // where 'FC' is the display unit
                    {
                        workPlaneValue = (ushort)propertyValue;
                    }
                    else
                    {
                        // Non en-US input is on the ten-times scale and is divided by 10 with
                        // truncation, so 305 is stored as 30; en-US input is stored as given. Both
                        // branches unbox, so the value must be a boxed ushort.
                        workPlaneValue = Convert.ToUInt16((ushort)propertyValue / 10);
                    }

                    //Check if the new value of WorkPlaneLightLevelOff is different from the original value and only then it should raise events
                    originalValue = workPlaneLightLevelOff;
                    // The comparison is in stored units, so after a non en-US 300 is stored, a
                    // later 305 also stores 30 and raises no change.
                    if ((ushort)originalValue != workPlaneValue)
                    {
                        // Update the data members of this class and in database.
                        workPlaneLightLevelOff = workPlaneValue;
                      RaisePropertyChangeAndMarkDirty("WorkPlaneLightLevelOff");
                    }
                    break;


                case "Gain":
                    // originalValue is the getter's result, which in switching or Region mode is
                    // derived rather than the stored field. Convert.ToUInt32 accepts any
                    // convertible number and turns null into 0.
                    originalValue = Gain;
                    Gain = Convert.ToUInt32(propertyValue);
                    break;

                case HysteresisProperty:
                    {
                        ushort hysterisisValue = 0;
                        //Convert FC value to LUX
                        if (I18NManager.CurrentCulture.Name == cultureNameUS) // where 'FC' is the display unit of Hysteresis
                        {
                            // En-US input is multiplied by 10 before storing, so 25 is kept as
                            // 250. Other cultures store the value as given.
                            hysterisisValue = (ushort)(Convert.ToUInt16(propertyValue) * FCToLUXUnitMultiplier);
                        }
                        else
                        {
                            hysterisisValue = Convert.ToUInt16(propertyValue);

                        }
                        //Check if the new value of Hysterisis is different from the original value and only then it should raise events
                        originalValue = hysteresis;
                        // Change events fire only when the stored value actually differs.
                        if ((ushort)originalValue != hysterisisValue)
                        {
                            // Update the data members of this class and in database.
                            hysteresis = hysterisisValue;
                            RaisePropertyChangeAndMarkDirty(HysteresisProperty);
                        }
                    }
                    break;

                case PhotoSensorReadingOffProperty:
                    originalValue = this.photoSensorReadingOff;
                    // Equals compares the boxed current int with the boxed input, so an input of
                    // any other numeric type counts as a change and then fails the int unboxing
                    // cast.
                    if (!originalValue.Equals(propertyValue))
                    {
                        this.photoSensorReadingOff = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty(PhotoSensorReadingOffProperty);
                    }
                    break;

                case PhotoSensorReadingOnProperty:
                     originalValue = this.photoSensorReadingOn;
                    if (!originalValue.Equals(propertyValue))
                    {
                        this.photoSensorReadingOn = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty(PhotoSensorReadingOnProperty);
                    }
                    break;

                default:
                    // Every other property is handled by the base class, which also supplies the
                    // original value.
                    originalValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return originalValue;
        }

        /// <summary>
        /// Assigns the child domain object to this domain object.
        /// </summary>
        /// <param name="child">The child domain object.</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            IDaylightable daylightable = child as IDaylightable;

            // Only loads that report daylighting support are accepted; anything else throws.
            if (daylightable != null && daylightable.SupportsDaylighting())
            {
                Daylightables.AddItem(daylightable);

                // The load receives this group's current Gain, which is derived according to the
                // mode and is null in SwitchLeg calibration.
                daylightable.SetGain(Gain);

                // After the gain, the region's sensors are put on the load's link, Connectables
                // listeners are notified, and reference notes are refreshed for the owning sensor
                // and the load.
                AssignDaylightingSensorOnLink(daylightable);
                UpdateConnectedConnectables();
                UpdateReferenceText(ConnectionOwner, daylightable);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.PRO_OB_LIGHTLEVEL_ASSIGNE_ITEM_VALIDATION_ERROR, typeof(GainGroup).ToString());
            }
        }

        /// <summary>
        /// Sensor1 is assigned whenever the load has a link, and Sensor2 only when the region has
        /// one. A load without a link gets no sensor assignment.
        /// </summary>
        private void AssignDaylightingSensorOnLink(IDaylightable daylightable)
        {
            Link link = daylightable.GetAssociatedLink();
            if (link != null)
            {
                link.AssignSensor(ParentDaylightingRegion.Sensor1);
                if (ParentDaylightingRegion.Sensor2 != null)
                {
                    link.AssignSensor(ParentDaylightingRegion.Sensor2);
                }
            }
        }


        /// <summary>
        /// Load-time counterpart of AssignItemInternal, used by FetchDaylightablesForThisGainGroup.
        /// It only records the load in the association, with no gain push, sensor linking or
        /// notifications.
        /// </summary>
        internal void LoadItemInternal(ProjectDomainObjectBase child)
        {
            IDaylightable daylightable = child as IDaylightable;

            if (daylightable != null && daylightable.SupportsDaylighting())
            {
                Daylightables.LoadItem(daylightable);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.PRO_OB_LIGHTLEVEL_ASSIGNE_ITEM_VALIDATION_ERROR, typeof(GainGroup).ToString());
            }
        }

        /// <summary>
        /// Unassigns the child domain object from this domain object.
        /// </summary>
        /// <param name="child">The child domain object.</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            IDaylightable daylightable = child as IDaylightable;

            if (daylightable != null)
            {
                // ConnectionOwner reads the region's Sensor1 at call time. Capturing it first
                // makes the final note update target the sensor that owned the connection when
                // unassignment began, whatever the region cleanup does.
                var cachedDaylightingSensor1 = ConnectionOwner;

                UnassignDaylightingSensorFromLink(daylightable);

                Daylightables.RemoveItem(daylightable);

                // When the last load leaves, the region's sensors are released as well, unless the
                // region itself is being deleted.
                if (!ParentDaylightingRegion.IsDeleted && !GetAssignedDaylightables().Any())
                {
                    ParentDaylightingRegion.UnassignSensorsWhenNoDaylightableAssigned();
                }

                UpdateConnectedConnectables();

                UpdateReferenceText(cachedDaylightingSensor1, daylightable);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.PRO_OB_LIGHTLEVEL_ASSIGNE_ITEM_VALIDATION_ERROR, typeof(GainGroup).ToString());
            }
        }

        private void UnassignDaylightingSensorFromLink(IDaylightable daylightable)
        {
            var link = daylightable.GetAssociatedLink();

            if (link != null)
            {
                // This holds the other loads on the same link, excluding the one being removed.
                // The query is deferred and runs again for each sensor check.
                var daylightables = DomainObjectUtilities.GetDaylightables(link).Where(d => !d.Equals(daylightable)); ;

                // A sensor comes off the link only when no remaining load on that link is assigned
                // to it. If two loads on one link share Sensor1, removing one leaves the sensor
                // linked.
                if (!daylightables.Any(d => DomainObjectUtilities.IsDaylightableAssignedOnDaylightingSensor(d, ParentDaylightingRegion.Sensor1)))
                {
                    link.UnassignSensor(ParentDaylightingRegion.Sensor1);
                }

                if (ParentDaylightingRegion.Sensor2 != null && !daylightables.Any(d => DomainObjectUtilities.IsDaylightableAssignedOnDaylightingSensor(d, ParentDaylightingRegion.Sensor2)))
                {
                    link.UnassignSensor(ParentDaylightingRegion.Sensor2);
                }
            }
        }

        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written; a deleted group writes nothing else.
            writer.Write("Id", Id);
            if (!IsDeleted)    //deleted items should write null foreign key for whereUsed comp
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Template ids are refreshed from the parent before they are written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)(int)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)(int)BelridorParent.ObjectType);
                ushort value = 1;
                // Design revision is always written as 1.
                writer.Write("DesignRevision", value);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", (int?)SortOrder);

                // componentNumber holds the last value from CalculateComponentNumber, or 65535 if
                // that has not run on this instance.
                writer.Write("ComponentNumberInCommunicationsMaster", componentNumber);

                // The master id is written only when CommunicationsMasterDevice has resolved a
                // device on this instance; otherwise a null id is written.
                if (communicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", communicationsMasterDeviceId);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                }

                writer.Write("Name", Name);
                writer.Write("NormalizedValue", NormalizedValue);
                // Gain is the getter's value, so switching mode persists the freshly calculated
                // gain and SwitchLeg mode writes null.
                writer.Write("Gain", Gain);

                // Written as the raw stored value, independent of the current culture; hysteresis
                // below is handled the same way.
                writer.Write("WorkPlaneLightLevelOff", this.WorkPlaneLightLevelOffValue);

                //Convert to shadelevel value
                writer.Write("XPJOn", Utilities.CalculateProcessorShadeLevelFromByteValue(this.XPJOn));

                //Convert to shadelevel value
                writer.Write("XPJOff", Utilities.CalculateProcessorShadeLevelFromByteValue(this.XPJOff));

                writer.Write(HysteresisProperty, this.HysteresisValue);
                writer.Write(PhotoSensorReadingOffProperty, (int?)this.PhotoSensorReadingOff);
                writer.Write(PhotoSensorReadingOnProperty, (int?)this.PhotoSensorReadingOn);
            }
        }

        /// <summary>
        /// Holds 65535 until CalculateComponentNumber stores a value.
        /// </summary>
        private ushort componentNumber = 65535;

        ///<summary>
        ///Calculates Component Number in communications master
        /// </summary>
        /// <returns>Component Number </returns>
        public ushort CalculateComponentNumber()
        {
            ushort? componentNumber = null;
            // The cast throws if the master device is not a Processor.
            Processor commMasterDevice = (Processor)this.CommunicationsMasterDevice;

            if (commMasterDevice != null)
            {
                // An existing lookup entry for this group under the master is reused. Otherwise
                // the next free number is taken and registered, together with the processor system
                // id when the master belongs to one.
                componentNumber = DeviceLookup.GetComponentNumber(Id, commMasterDevice.Id);
                if (componentNumber == null)
                {
                    componentNumber = DeviceLookup.GetNextComponentNumber(commMasterDevice.Id);

                    if (commMasterDevice.ProcessorSystemAssignedTo != null)
                    {
                        DeviceLookup.Add(Id, this.ObjectType, commMasterDevice.Id, componentNumber.Value, commMasterDevice.ProcessorSystemAssignedTo.Id);
                    }
                    else
                    {
                        DeviceLookup.Add(Id, this.ObjectType, commMasterDevice.Id, componentNumber.Value);
                    }
                }
            }

            if (componentNumber == null)
            {
                // With no master device, or when no number was obtained, 4095 is used.
                componentNumber = 4095;
            }
            // The chosen number is also kept in the field that WriteProperties writes.
            this.componentNumber = (ushort)componentNumber;
            return (ushort)componentNumber;
        }

        ///<summary>
        ///Calculates Component Number in communications master
        /// </summary>
        /// <returns>Component Number </returns>
        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            if (IsDeleted)
            {
                // Deleted groups report 0 and never touch the device lookup.
                return 0;
            }
            return this.CalculateComponentNumber();
        }

        /// <summary>
        /// Connect the source to the destination.
        /// </summary>
        /// <param name="connectionParameters">Connectable to be connected and other parameters involved for the connection.</param>
        public void Connect(IConnectionParameters connectionParameters)
        {
            // The connectable must be a ProjectDomainObjectBase; otherwise reading ObjectType
            // below throws NullReferenceException.
            ProjectDomainObjectBase connectableDomainObject = connectionParameters.Connectable as ProjectDomainObjectBase;

            //Check if daylightable is connected on switch leg or LED zone
            IDaylightable daylightableLoad = null;
            switch (connectableDomainObject.ObjectType)
            {
                //Primarily to link switch leg with gain group
                case ObjectType.FixtureAssignment:
                    // A switch leg fixture assignment connects its parent load, an Emitter
                    // connects itself, and any other type is ignored.
                    daylightableLoad = ((FixtureAssignment)connectionParameters.Connectable).BelridorParent as IDaylightable;
                    break;
                //Primarily to link LED zone with gain group
                case ObjectType.Emitter:
                    daylightableLoad = (Emitter)connectableDomainObject;
                    break;
            }
            if (daylightableLoad != null)
            {
                // Assignment follows the same command path, with the same registered rules, as
                // AssignDaylightable.
                this.AssignDaylightable(daylightableLoad);
            }
        }

        /// <summary>
        /// Disconnect the source from the destination.
        /// </summary>
        /// <param name="item">IConnectable item to be disconnected from gainGroup</param>
        public void Disconnect(IConnectable item)
        {
            this.DisconnectInternal(item);
        }

        /// <summary>
        /// Gets a reference to owner of the connection - i.e DaylightingSensor.
        /// </summary>
        public IConnectionOwner ConnectionOwner
        {
            // The owner is the region's first sensor, read anew on each access.
            get { return ParentDaylightingRegion.Sensor1; }
        }

        /// <summary>
        /// Gets a list of connection types that can support a Gain Group.
        /// </summary>
        public IEnumerable<ConnectionType> ConnectionTypes
        {
            // A new single-entry list is built on each read.
            get { return new List<ConnectionType> { ConnectionType.Daylight }; }
        }

        /// <summary>
        /// Updates\ rearrange connected connectables.
        /// </summary>
        public void UpdateConnectedConnectables()
        {
            // Raises a property change named Connectables; no field changes here.
            OnPropertyChanged("Connectables");
        }

        /// <summary>
        /// Gets a flag to check if more connectable can be assigned to gain group.
        /// </summary>
        public bool AllowMoreConnectable
        {
            // Determined by SensorLinkLimitations as there can be multiple connection types
            get { return true; }
        }

        public int Order
        {
            // Connection order follows the group's sort order.
            get { return SortOrder;}
        }

        internal void UpdateReferenceText()
        {
            // The owner is read once and reused for every load, so its reference note is refreshed
            // once per assigned load.
            var connectionOwner = ConnectionOwner;
            foreach (var load in GetAssignedDaylightables())
            {
                UpdateReferenceText(connectionOwner,load);
            }
        }

        private void UpdateReferenceText(IConnectionOwner connectionOwner, IDaylightable load)
        {
            // A deleted owner or a deleted load is skipped.
            if (connectionOwner != null && !((DomainObjectBase)connectionOwner).IsDeleted)
            {
                AddOrRemoveReferenceNote(connectionOwner.GetAssignedGraphicalObject());
            }

            if (load != null && !load.IsDeleted)
            {
                // Only switch legs and emitters get a note update; other load types are passed
                // over.
                switch (load.ObjectType)
                {
                    case ObjectType.SwitchLeg:
                        // For a switch leg, only the first fixture assignment's graphic is
                        // updated, and a leg without assignments is skipped.
                        var fixtureAssignment =
                            ((SwitchLeg)load).GetFixtureAssignments().FirstOrDefault();
                        if (fixtureAssignment != null)
                            AddOrRemoveReferenceNote(((FixtureAssignment)fixtureAssignment)
                                .GetAssignedGraphicalObject());

                        break;
                    case ObjectType.Emitter:
                        AddOrRemoveReferenceNote(((Emitter)load)
                            .GetAssignedGraphicalObject());

                        break;
                }
            }
        }

        private void AddOrRemoveReferenceNote(GraphicalDomainObjectBase graphicalDomainObject)
        {
            // Owners or loads without an assigned graphic are ignored.
            if (graphicalDomainObject != null)
            {
                graphicalDomainObject.AddOrRemoveReferenceNote();
            }
        }
    }
}
