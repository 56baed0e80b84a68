/*
 * Holds the jog, time-to-off, interlock-delay and jog-to-latch settings of a high-voltage
 * three-wire motor load, tied to its owning fixture. Each setter calls LoadTypePropertyHasChanged
 * only on an actual change. WriteProperties fills the whole shared load-type column set with these
 * four values, fixed zeros and the empty values of other load types, and InitializeFromDatabase
 * reads the four back. The merge-check, copy and clone methods compare or transfer the same four
 * values after casting their argument to this type. Two extension methods read the number attached
 * to an InterlockDelay or JogToLatchTime member through EnumValueInformationAttribute.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Reflection;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// An internal class to hold some properties used by HighVoltage3WireMotor load type. HighVoltage3WireMotor load type simply does not allow user to set as of version 5.30.
    /// </summary>
    internal class HighVoltage3WireMotorLoadTypeProperties : LoadTypePropertiesBase
    {
        #region Member Variables
        /// <summary>
        /// Defaults for a newly created load; InitializeFromDatabase overwrites all four.
        /// </summary>
        private byte jogTime = 1;
        private byte timeToOff = 8;
        private InterlockDelay interlockDelay = InterlockDelay.PointFiveSixSeconds;
        private JogToLatchTime jogToLatchTime = JogToLatchTime.OnePointSevenSeconds;
        #endregion

        #region Constructor
        public HighVoltage3WireMotorLoadTypeProperties(Fixture fixture) : base(fixture)
        {
            // Creating these properties forces the fixture's phase control to Forward, which
            // WriteProperties later reads back through GetPhaseControl for the lighting columns.
            fixture.SetPhaseControl(DomainObjects.PhaseControl.Forward);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Always reports the high-voltage three-wire motor type, the one SetLoadTypeProperties
        /// builds this class for, whatever the fixture's settings.
        /// </summary>
        public override LoadTypePropertiesType LoadTypePropertiesType => LoadTypePropertiesType.HighVoltage3WireMotor;

        [I18NInformation(nameof(I18NStringKey.JogTime_Text))]
        public byte JogTime
        {
            get { return jogTime; }
            set
            {
                // Same-value assignments are ignored, so the change notification fires only on a
                // real change; the other three setters follow the same pattern.
                if (jogTime != value)
                {
                    jogTime = value;
                    LoadTypePropertyHasChanged(nameof(JogTime));
                }
            }
        }

        [I18NInformation(nameof(I18NStringKey.TimeToOff_Text))]
        public byte TimeToOff
        {
            get { return timeToOff; }
            set
            {
                if (timeToOff != value)
                {
                    timeToOff = value;
                    LoadTypePropertyHasChanged(nameof(TimeToOff));
                }
            }
        }

        [I18NInformation(nameof(I18NStringKey.InterlockDelayTime_Text))]
        public InterlockDelay InterlockDelay
        {
            get { return interlockDelay; }
            set
            {
                if (interlockDelay != value)
                {
                    interlockDelay = value;
                    LoadTypePropertyHasChanged(nameof(InterlockDelay));
                }
            }
        }

        [I18NInformation(nameof(I18NStringKey.JogToLatchTime_Text))]
        public JogToLatchTime JogToLatchTime
        {
            get { return jogToLatchTime; }
            set
            {
                if (jogToLatchTime != value)
                {
                    jogToLatchTime = value;
                    LoadTypePropertyHasChanged(nameof(JogToLatchTime));
                }
            }
        }
        #endregion

        internal override void WriteProperties(IWriter writer)
        {
            // Write LoadType related null properties
            writer.Write("DefaultPulseTime", (uint)0);
            writer.Write("NormalState", (byte)0);
            writer.Write("ContactClosureOutputType", (byte)0);
            writer.Write("HardStart", false);

            // Enums are stored as their byte values; JogTime and TimeToOff are already bytes and
            // go in unchanged.
            writer.Write("InterlockDelay", (byte)InterlockDelay);
            writer.Write("JogTime", JogTime);
            writer.Write("JogToLatchTime", (byte)JogToLatchTime);
            writer.Write("TimeToOff", TimeToOff);

            // Write default values for properties not shared
            LightingLoadTypeProperties.WriteProperties(writer, OwnerFixture.GetPhaseControl());
            // The remaining column groups belong to other load types and get their empty values so
            // the shared row is complete. The lighting writer just above is the exception: it
            // receives the fixture's actual phase control.
            HeatingVentilationAirConditioningLoadTypeProperties.WriteNullProperties(writer);
            writer.Write("JogTypeDistance", (byte)0);
            QSShadeLoadTypeProperties.WriteNullProperties(writer);
            VenetianBlindLoadTypeProperties.WriteNullProperties(writer);
            OblaniaLightingLoadTypeProperties.WriteNullProperties(writer);
        }

        internal override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are assigned directly, so no change notification is raised during loading.
            // The column names carry an Fhv prefix, and the third is spelled FhvJogToLatchtime, so
            // they must stay exactly as written.
            interlockDelay = (InterlockDelay)reader.GetByte("FhvInterlockDelay");
            jogTime = reader.GetByte("FhvJogTime");
            jogToLatchTime = (JogToLatchTime)reader.GetByte("FhvJogToLatchtime");
            timeToOff = reader.GetByte("FhvTimeToOff");
        }
        internal override bool IsValidForMergingInLoad(LoadTypePropertiesBase loadTypePropertiesBase,out IReadOnlyList<string> mismatchedProperties)
        {
            // The argument is cast directly, so properties of another load type throw
            // InvalidCastException. Each differing value adds its display name, and the result is
            // true only when the list is empty. Example: only TimeToOff differs gives false and a
            // one-item list.
            HighVoltage3WireMotorLoadTypeProperties TempLoadTypeProperties = (HighVoltage3WireMotorLoadTypeProperties)loadTypePropertiesBase;
            List<string> PropertyMismachList = new List<string>();

            if (TempLoadTypeProperties.InterlockDelay != InterlockDelay)
            {
                PropertyMismachList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HighVoltage3WireMotorLoadTypeProperties), nameof(InterlockDelay)));
            }
            if (TempLoadTypeProperties.JogTime != JogTime)
            {
                PropertyMismachList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HighVoltage3WireMotorLoadTypeProperties), nameof(JogTime)));
            }
            if (TempLoadTypeProperties.JogToLatchTime != JogToLatchTime)
            {
                PropertyMismachList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HighVoltage3WireMotorLoadTypeProperties), nameof(JogToLatchTime)));
            }
            if (TempLoadTypeProperties.TimeToOff != TimeToOff)
            {
                PropertyMismachList.Add(DomainUtilityFunctions.GetPropertyDisplayName(typeof(HighVoltage3WireMotorLoadTypeProperties), nameof(TimeToOff)));
            }
            mismatchedProperties = PropertyMismachList;
            return PropertyMismachList.Count == 0;
        }
        #region ClonningMethod
        /// <summary>
        /// Assigns through the target's public setters, so the target raises a change notification
        /// for each value that actually differs.
        /// </summary>
        public override void CopySingleChildProperty(LoadTypePropertiesBase target)
        {
            HighVoltage3WireMotorLoadTypeProperties TempLoadTypeProperties = (HighVoltage3WireMotorLoadTypeProperties)target;
            TempLoadTypeProperties.InterlockDelay = this.InterlockDelay;
            TempLoadTypeProperties.JogTime = this.JogTime;
            TempLoadTypeProperties.JogToLatchTime = this.JogToLatchTime;
            TempLoadTypeProperties.TimeToOff = this.TimeToOff;
        }
        /// <summary>
        /// The reverse of CopySingleChildProperty: values flow from the source into this object
        /// through its own setters.
        /// </summary>
        public override void CopyProperties(LoadTypePropertiesBase sourceObject)
        {
            HighVoltage3WireMotorLoadTypeProperties TempLoadTypeProperties = (HighVoltage3WireMotorLoadTypeProperties)sourceObject;
            this.InterlockDelay = TempLoadTypeProperties.InterlockDelay;
            this.JogTime = TempLoadTypeProperties.JogTime;
            this.JogToLatchTime= TempLoadTypeProperties.JogToLatchTime;
            this.TimeToOff = TempLoadTypeProperties.TimeToOff;
        }
        public override bool IsCloneOf(LoadTypePropertiesBase target)
        {
            HighVoltage3WireMotorLoadTypeProperties TempLoadTypeProperties = (HighVoltage3WireMotorLoadTypeProperties)target;
            // Equality on all four values counts as a clone; phase control and other fixture state
            // are not compared.
            if (TempLoadTypeProperties.InterlockDelay != this.InterlockDelay || TempLoadTypeProperties.JogTime !=this.JogTime || TempLoadTypeProperties.JogToLatchTime !=this.JogToLatchTime || TempLoadTypeProperties.TimeToOff != this.TimeToOff)
            {
                return false;
            }
            return true;
        }
        #endregion
    }

    #region EnumWithValueExtensionClasses    
    public static class HighVoltage3WireMotorLoadTypePropertiesEnumExtensionMethods
    {
        public static float GetEnumValue(this InterlockDelay currentValue)
        {
            // Finds the enum field named by ToString and returns the Value of its first
            // EnumValueInformationAttribute. A member without that attribute makes the [0] index
            // throw. A value that is no named member makes ToString give digits, so GetField
            // returns null and the call throws.
            float value = ((EnumValueInformationAttribute)((Enum)currentValue).GetType().GetField(currentValue.ToString()).GetCustomAttributes(typeof(EnumValueInformationAttribute), false)[0]).Value;
            return value;
        }
        public static float GetEnumValue(this JogToLatchTime currentValue)
        {
            // Same attribute lookup as the InterlockDelay overload, applied to JogToLatchTime.
            float value = ((EnumValueInformationAttribute)((Enum)currentValue).GetType().GetField(currentValue.ToString()).GetCustomAttributes(typeof(EnumValueInformationAttribute), false)[0]).Value;
            return value;
        }
    }
    #endregion
}
