/*
 * Stores the four venetian blind tilt settings of a shade load on top of the shade values
 * inherited from QSShadeLoadTypeProperties. Each setter changes its field only when the value
 * differs, and then reports the change under its data element name. WriteProperties emits a
 * complete load-type record: fixed values for the lighting, HVAC and Oblania columns, then the shade
 * values twice, once under plain names and once under _PROCESSOR names. It ends with the tilt
 * values in both forms. InitializeFromDatabase reads the inherited values first and then the tilt
 * columns, turning nulls into zero.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class VenetianBlindLoadTypeProperties : QSShadeLoadTypeProperties
    {
        /// <summary>
        /// Tilt settings backing both the plain and the _PROCESSOR tilt columns. Each defaults to
        /// zero and also becomes zero when its database column is null.
        /// </summary>
        private ushort venetianBlindTiltSize;
        private ushort venetianBlindTiltSpeed;
        private ushort venetianBlindTiltJogTime;
        private ushort venetianBlindTiltJogDistance;

        #region .Ctors

        public VenetianBlindLoadTypeProperties(ShadeFixture fixture)
            : base(fixture)
        {
        }

        /// <summary>
        /// Also sets the inherited shadeCommunicationType field directly rather than through the
        /// ShadeCommunicationType property.
        /// </summary>
        public VenetianBlindLoadTypeProperties(ShadeFixture fixture, ShadeCommunicationType shadeCommunicationType)
            : base(fixture)
        {
            this.shadeCommunicationType = shadeCommunicationType;
        }

        #endregion .Ctors

        #region Properties

        public override LoadTypePropertiesType LoadTypePropertiesType
        {
            get
            {
                // Fixed type tag that identifies these properties as a venetian blind load,
                // whichever constructor was used.
                return LoadTypePropertiesType.VenetianBlind;
            }
        }

        #region Load Type Properties

        public ushort VenetianBlindTiltSize
        {
            get
            {
                return venetianBlindTiltSize;
            }
            set
            {
                // Equal values are ignored. For example, setting 40 when the tilt size is already
                // 40 does not call LoadTypePropertyHasChanged.
                if (venetianBlindTiltSize != value)
                {
                    venetianBlindTiltSize = value;
                    LoadTypePropertyHasChanged(StringListDataElementNames.VenetianBlindTiltSize);
                }
            }
        }

        public ushort VenetianBlindTiltSpeed
        {
            get
            {
                return venetianBlindTiltSpeed;
            }
            set
            {
                // Same equality guard as the tilt size, with the change reported under the
                // VenetianBlindTiltSpeed element name.
                if (venetianBlindTiltSpeed != value)
                {
                    venetianBlindTiltSpeed = value;
                    LoadTypePropertyHasChanged(StringListDataElementNames.VenetianBlindTiltSpeed);
                }
            }
        }

        public ushort VenetianBlindTiltJogTime
        {
            get
            {
                return venetianBlindTiltJogTime;
            }
            set
            {
                // Same equality guard, with the change reported under the VenetianBlindTiltJogTime
                // element name.
                if (venetianBlindTiltJogTime != value)
                {
                    venetianBlindTiltJogTime = value;
                    LoadTypePropertyHasChanged(StringListDataElementNames.VenetianBlindTiltJogTime);
                }
            }
        }

        public ushort VenetianBlindTiltJogDistance
        {
            get
            {
                return venetianBlindTiltJogDistance;
            }
            set
            {
                // Same equality guard, with the change reported under the
                // VenetianBlindTiltJogDistance element name.
                if (venetianBlindTiltJogDistance != value)
                {
                    venetianBlindTiltJogDistance = value;
                    LoadTypePropertyHasChanged(StringListDataElementNames.VenetianBlindTiltJogDistance);
                }
            }
        }

        #endregion

        #endregion Properties

        #region Write

        internal override void WriteProperties(IWriter writer)
        {
            //LightingLoadTypeProperties properties
            writer.Write(StringListDataElementNames.DefaultPulseTime, 0u);
            // These lighting columns are always written as zero or false here, whatever the
            // fixture holds, so the record still carries every column.
            writer.Write(StringListDataElementNames.NormalState, (byte)0);
            writer.Write(StringListDataElementNames.ContactClosureOutputType, (byte)0);
            writer.Write(StringListDataElementNames.HardStart, false);
            writer.Write(StringListDataElementNames.InterlockDelay, (byte)0);
            writer.Write(StringListDataElementNames.JogTime, (byte)0);
            writer.Write(StringListDataElementNames.JogToLatchTime, (byte)0);
            writer.Write(StringListDataElementNames.TimeToOff, (byte)0);

            // The remaining lighting columns are written by LightingLoadTypeProperties, using the
            // owning fixture's phase control.
            LightingLoadTypeProperties.WriteProperties(writer, OwnerFixture.GetPhaseControl());

            //HVAC Load Properties
            HeatingVentilationAirConditioningLoadTypeProperties.WriteNullProperties(writer);

            //OblaniaLightLoadProperties
            OblaniaLightingLoadTypeProperties.WriteNullProperties(writer);

            //ShadeProperties
            writer.Write(StringListDataElementNames.JogTypeDistance, (byte)0);

            // The plain ShadeType column holds this object's own shade type.
            writer.Write(StringListDataElementNames.ShadeType, (byte)ShadeType);

            // ShadeType_Processor is written only when the owner is a ShadeFixture. Its value is
            // the hardware shade type derived from the fixture's fabric type, not ShadeType
            // itself.
            if (OwnerFixture is ShadeFixture)
            {
                writer.Write(StringListDataElementNames.ShadeType_Processor,
                    (byte)(ShadeType.HardwareShadeType(((ShadeFixture)OwnerFixture).FabricInfo.FabricType)));
            }

            writer.Write(StringListDataElementNames.TubeRadius, TubeRadius);
            writer.Write(StringListDataElementNames.FabricThickness, FabricThickness);
            writer.Write(StringListDataElementNames.DefaultSpeed, DefaultSpeed);
            writer.Write(StringListDataElementNames.CurrentSpeed, CurrentSpeed);
            writer.Write(StringListDataElementNames.ShadeSize, ShadeSize);
            writer.Write(StringListDataElementNames.ShadeJogTime, ShadeJogTime);
            writer.Write(StringListDataElementNames.ShadeJogDistance, ShadeJogDistance);
            writer.Write(StringListDataElementNames.ShadeCommunicationType, (byte)ShadeCommunicationType);
            writer.WriteDouble(StringListDataElementNames.WindowHeight, WindowHeight);
            writer.WriteDouble(StringListDataElementNames.WindowWidth, WindowWidth);
            writer.Write(StringListDataElementNames.DriveType, (byte)DriveType);
            writer.Write(StringListDataElementNames.MountType, MountType);
            writer.Write(StringListDataElementNames.WindowCount, WindowCount);
            writer.Write(StringListDataElementNames.OtherShadeDetails, OtherShadeDetails);
            writer.Write(StringListDataElementNames.TopTreatment, (short)TopTreatment);
            writer.Write(StringListDataElementNames.SideChannels, (byte)SideChannels);
            writer.Write(StringListDataElementNames.PowerType, (byte)PowerType);
            writer.Write(StringListDataElementNames.DrawSide, (byte)DrawSide);
            writer.Write(StringListDataElementNames.ClosureType, (byte)ClosureType);

            // The _PROCESSOR block repeats most of the shade values under processor names. The jog
            // type distance is again fixed at zero, and the fabric is read from the owning
            // ShadeFixture.
            writer.Write(StringListDataElementNames.JogTypeDistance_PROCESSOR, (byte)0);
            writer.Write(StringListDataElementNames.ShadeType_PROCESSOR, (byte)ShadeType);
            writer.Write(StringListDataElementNames.Fabric_PROCESSOR, (short)((ShadeFixture)OwnerFixture).Fabric);
            writer.Write(StringListDataElementNames.TubeRadius_PROCESSOR, TubeRadius);
            writer.Write(StringListDataElementNames.FabricThickness_PROCESSOR, FabricThickness);
            writer.Write(StringListDataElementNames.DefaultSpeed_PROCESSOR, DefaultSpeed);
            writer.Write(StringListDataElementNames.CurrentSpeed_PROCESSOR, CurrentSpeed);

            writer.Write(StringListDataElementNames.ShadeSize_PROCESSOR, ShadeSize);
            writer.Write(StringListDataElementNames.ShadeJogTime_PROCESSOR, ShadeJogTime);
            writer.Write(StringListDataElementNames.ShadeJogDistance_PROCESSOR, ShadeJogDistance);
            writer.Write(StringListDataElementNames.ShadeCommunicationType_PROCESSOR, (byte)ShadeCommunicationType);
            writer.WriteDouble(StringListDataElementNames.WindowHeight_PROCESSOR, WindowHeight);
            writer.WriteDouble(StringListDataElementNames.WindowWidth_PROCESSOR, WindowWidth);
            writer.Write(StringListDataElementNames.DriveType_PROCESSOR, (byte)DriveType);
            writer.Write(StringListDataElementNames.MountType_PROCESSOR, MountType);
            writer.Write(StringListDataElementNames.WindowCount_PROCESSOR, WindowCount);
            writer.Write(StringListDataElementNames.OtherShadeDetails_PROCESSOR, OtherShadeDetails);
            writer.Write(StringListDataElementNames.TopTreatment_PROCESSOR, (short)TopTreatment);
            writer.Write(StringListDataElementNames.SideChannels_PROCESSOR, (byte)SideChannels);

            //VenetianBlindLoadTypeProperties properties
            writer.Write(StringListDataElementNames.VenetianBlindTiltSize, venetianBlindTiltSize);
            writer.Write(StringListDataElementNames.VenetianBlindTiltSpeed, venetianBlindTiltSpeed);
            writer.Write(StringListDataElementNames.VenetianBlindTiltJogTime, venetianBlindTiltJogTime);
            writer.Write(StringListDataElementNames.VenetianBlindTiltJogDistance, venetianBlindTiltJogDistance);

            // The tilt values come straight from the backing fields in both blocks, so the plain
            // and _PROCESSOR tilt columns always hold the same numbers.
            writer.Write(StringListDataElementNames.VenetianBlindTiltSize_PROCESSOR, venetianBlindTiltSize);
            writer.Write(StringListDataElementNames.VenetianBlindTiltSpeed_PROCESSOR, venetianBlindTiltSpeed);
            writer.Write(StringListDataElementNames.VenetianBlindTiltJogTime_PROCESSOR, venetianBlindTiltJogTime);
            writer.Write(StringListDataElementNames.VenetianBlindTiltJogDistance_PROCESSOR, venetianBlindTiltJogDistance);
        }

        internal static void WriteNullProperties(IWriter writer)
        {
            // Writes zero to the four plain tilt columns only, in the same way as the HVAC and
            // Oblania WriteNullProperties calls above. The _PROCESSOR tilt columns are not written
            // here.
            writer.Write(StringListDataElementNames.VenetianBlindTiltSize, (ushort)0);
            writer.Write(StringListDataElementNames.VenetianBlindTiltSpeed, (ushort)0);
            writer.Write(StringListDataElementNames.VenetianBlindTiltJogTime, (ushort)0);
            writer.Write(StringListDataElementNames.VenetianBlindTiltJogDistance, (ushort)0);
        }

        #endregion Write

        #region Init
        internal override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Base shade values load first. The tilt columns are read afterwards under their
            // Fqs-prefixed names.
            base.InitializeFromDatabase(reader);

            // A null column becomes 0. For example, a row with a null tilt size leaves
            // venetianBlindTiltSize at 0, and a later WriteProperties writes 0 to both tilt size
            // columns. The fields are set directly, so loading reports no change.
            venetianBlindTiltSize = reader.GetUInt16(StringListDataElementNames.FqsVenetianBlindTiltSize) ?? 0;
            venetianBlindTiltSpeed = reader.GetUInt16(StringListDataElementNames.FqsVenetianBlindTiltSpeed) ?? 0;
            venetianBlindTiltJogTime = reader.GetUInt16(StringListDataElementNames.FqsVenetianBlindTiltJogTime) ?? 0;
            venetianBlindTiltJogDistance = reader.GetUInt16(StringListDataElementNames.FqsVenetianBlindTiltJogDistance) ?? 0;
        }

        #endregion

    }
}
