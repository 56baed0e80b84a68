/*
 * Picks the drawing block for one sensor item and returns its placed sub-blocks. GetBaseComponent
 * is the entry point. Generic inputs get the CCI block. An item already placed gets a grayed copy
 * or an off-page reference block. A fresh item on a multi-device station gets an off-page block,
 * and any other item gets its default block. GetBaseComponentName turns the sensor's model
 * appearance, wireless flag and group position into a block key. The two Pico helpers also
 * register text replacements on the decorator as a side effect, so picking a name also fills the
 * button and area labels. The decorator's Tag is read as a GangedSensorConnectionType in several
 * places, so it must hold a boxed value of that enum. GetSubComponents adds arrow and reference
 * text blocks at fixed offsets.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers.GrafikEye
{
    /// <summary>
    /// Represents the logic for composing Sensor Block component
    /// </summary>
    class SensorCompositionLogic : CompositionLogic
    {
        #region Const strings

        /// <summary>
        /// LOSCDT
        /// </summary>
        const string LOSCDT = "SensorBlock LOSCDT";
        /// <summary>
        /// LOSCUS
        /// </summary>
        const string LOSCUS = "SensorBlock LOSCUS";
        /// <summary>
        /// LOSCIR
        /// </summary>
        const string LOSCIR = "SensorBlock LOSCIR";

        /// <summary>
        /// LOSWDT
        /// </summary>
        const string LOSWDT = "SensorBlock LOSWDT";
        /// <summary>
        /// LOSWIR
        /// </summary>
        const string LOSWIR = "SensorBlock LOSWIR";

        /// <summary>
        /// LOS2CDT
        /// </summary>
        const string LOS2CDT = "SensorBlock LOS2CDT";
        /// <summary>
        /// LOS2CIR
        /// </summary>
        const string LOS2CIR = "SensorBlock LOS2CIR";


        /// <summary>
        /// Door Sensor
        /// </summary>
        const string DoorSensor = "Door Sensor";

        /// <summary>
        /// CCI Sensor
        /// </summary>
        const string CCILoadType = "LoadType_CCI";

        /// <summary>
        /// SensorBlock ECIR
        /// </summary>
        const string ECIR = "SensorBlock ECIR";

        /// <summary>
        /// SensorBlock ECDIR
        /// </summary>
        const string ECDIR = "SensorBlock ECDIR";

        /// <summary>
        /// SensorBlock ECD
        /// </summary>
        const string ECD = "SensorBlock ECD";

        /// <summary>
        /// SensorBlock GRXIRPS
        /// </summary>
        const string GRXIRPS = "SensorBlock GRXIRPS";

        /// <summary>
        /// SensorBlock OutdoorPhotocell
        /// </summary>
        const string SensorBlockOutdoorPhotocell = "SensorBlock OutdoorPhotocell";

        /// <summary>
        /// SensorBlock OutdoorPhotocellWithSibling
        /// </summary>
        const string SensorBlockOutdoorPhotocellWithSibling = "SensorBlock OutdoorPhotocellWithSibling";

        /// <summary>
        /// MomentarySwitch
        /// </summary>
        const string MomentarySwitch = "MomentarySwitch";

        /// <summary>
        /// LRF2-OCRB
        /// </summary>
        const string LRF2OCRB = "SensorBlock LRF2OCRB";

        /// <summary>
        /// LRF2-OCR2B
        /// </summary>
        const string LRF2OCR2B = "SensorBlock LRF2OCR2B";

        /// <summary>
        /// LRF2-OWLB
        /// </summary>
        const string LRF2OWLB = "SensorBlock LRF2OWLB";

        /// <summary>
        /// LRF2-DCRB
        /// </summary>
        const string LRF2DCRB = "SensorBlock LRF2DCRB";

        /// <summary>
        /// LRF2-SSW
        /// </summary>
        const string LRF2SSW = "SensorBlock LRF2SSW";

        /// <summary>
        /// LRF2-SSM
        /// </summary>
        const string LRF2SSM = "SensorBlock LRF2SSM";

        /// <summary>
        /// LRF2-SSMFirst
        /// </summary>
        const string LRF2SSMFirst = "SensorBlock LRF2SSMFirst";

        /// <summary>
        /// LRF2-SSMSecond
        /// </summary>
        const string LRF2SSMSecond = "SensorBlock LRF2SSMSecond";

        /// <summary>
        /// LUTCPN6111
        /// </summary>
        const string LUTCPN6111 = "SensorBlock HighBaySurface";

        /// <summary>
        /// LUTCPN6112
        /// </summary>
        const string LUTCPN6112 = "SensorBlock HighBayEnd";

        /// <summary>
        /// LUTCPN6111180
        /// </summary>
        const string TELNERIA180CPN6111 = "SensorBlock HighBaySurface180";

        /// <summary>
        /// LUTCPN6112180
        /// </summary>
        const string TELNERIA180CPN6112 = "SensorBlock HighBayEnd180";

        /// <summary>
        /// LUTCPN6562
        /// </summary>
        const string LUTCPN6562 = "SensorBlock OutdoorSurface360";

        /// <summary>
        /// EcoIR To Page
        /// </summary>
        const string EcoIRToPage = "EcoIR To Page";

        /// <summary>
        /// TextBlockCCBRLoffpage
        /// </summary>
        const string TextBlockCCBRLoffpage = "TextBlockCCBRLoffpage";

        /// <summary>
        /// Block key used when an already-placed or multi-device Pico item with exactly one
        /// connected device is drawn all in one line.
        /// </summary>
        const string TextBlockPICOWallControloffpage = "TextBlockPICOWallControloffpage";

        /// <summary>
        /// Block key suffix for on-page references; the ballast-zone sub-block key below is written
        /// as a literal rather than built from this.
        /// </summary>
        const string OnPage = "OnPage";

        const string TextBlockWired = "TextBlockWired";

        const string TextBlockWireless = "TextBlockWireless";

        /// <summary>
        /// Wider wired text block, drawn as the description text whenever the sensor reports a
        /// valid processor reference text block.
        /// </summary>
        const string TextBlockWiredExtraWidth = "TextBlockWiredExtraWidth";

        const string LeftArrow = "LeftArrow";

        /// <summary>
        /// These model numbers are matched exactly in a switch, so any difference in hyphens or
        /// letter case falls through to the default block.
        /// </summary>
        const string QSR4P3RE01ModelNumber = "QSR4P-3RXX-E01";
        const string QSR4P3RE02ModelNumber = "QSR4P-3RXX-E02";
        const string QSR4P3RE05ModelNumber = "QSR4P-3RXX-E05";
        const string QSR4P3RE06ModelNumber = "QSR4P-3RXX-E06";
        const string QSR4P3RE07ModelNumber = "QSR4P-3RXX-E07";
        const string QSR4P3RE08ModelNumber = "QSR4P-3RXX-E08";
        const string QSR4P3RE09ModelNumber = "QSR4P-3RXX-E09";
        const string QSR4P3RE10ModelNumber = "QSR4P-3RXX-E10";

        const string MRF22BLXXModelNumber = "MRF2-2B-L-XX";
        const string MRF22BRLLXXModelNumber = "MRF2-2BRL-L-XX";
        const string MRF23BLXXModelNumber = "MRF2-3B-L-XX";
        const string MRF23BLXXE01ModelNumber = "MRF2-3B-L-XX-E01";
        const string MRF23BRLLXXModelNumber = "MRF2-3BRL-L-XX";

        const string MRF22BLModelNumber = "MRF2-2B-L";
        const string MRF22BRLLModelNumber = "MRF2-2BRL-L";
        const string MRF23BLModelNumber = "MRF2-3B-L";
        const string MRF23BLE01ModelNumber = "MRF2-3B-L-E01";
        const string MRF23BRLLModelNumber = "MRF2-3BRL-L";

        const string PJ2BGXXIO1ModelNumber = "PJ-2B-GXX-I01";
        const string PJ2BGXXI02ModelNumber = "PJ-2B-GXX-I02";
        const string PJ2BGXXI08ModelNumber = "PJ-2B-GXX-I08";
        const string PJ2BGXXI14ModelNumber = "PJ-2B-GXX-I14";
        const string PJ2BGXXT01ModelNumber = "PJ-2B-GXX-T01";
        const string PJ2BGXXT02ModelNumber = "PJ-2B-GXX-T02";
        const string PJ2BGXXT05ModelNumber = "PJ-2B-GXX-T05";
        const string PJ2BGXXT06ModelNumber = "PJ-2B-GXX-T06";
        const string PJ2BGXXT07ModelNumber = "PJ-2B-GXX-T07";
        const string PJ2BGXXT08ModelNumber = "PJ-2B-GXX-T08";
        const string PJ2BGXXT09ModelNumber = "PJ-2B-GXX-T09";
        const string PJ2BGXXT10ModelNumber = "PJ-2B-GXX-T10";
        const string PJ2BRLGXXI01ModelNumber = "PJ-2BRL-GXX-I01";
        const string PJ2BRLGXXI02ModelNumber = "PJ-2BRL-GXX-I02";
        const string PJ2BRLGXXI08ModelNumber = "PJ-2BRL-GXX-I08";
        const string PJ2BRLGXXT01ModelNumber = "PJ-2BRL-GXX-T01";
        const string PJ3BGXXI01ModelNumber = "PJ-3B-GXX-I01";
        const string PJ3BGXXI02ModelNumber = "PJ-3B-GXX-I02";
        const string PJ3BGXXI08ModelNumber = "PJ-3B-GXX-I08";
        const string PJ3BGXXT01ModelNumber = "PJ-3B-GXX-T01";
        const string PJ3BRLGXXI01ModelNumber = "PJ-3BRL-GXX-I01";
        const string PJ3BRLGXXI02ModelNumber = "PJ-3BRL-GXX-I02";
        const string PJ3BRLGXXI08ModelNumber = "PJ-3BRL-GXX-I08";
        const string PJ3BRLGXXT01ModelNumber = "PJ-3BRL-GXX-T01";
        const string PJ3BRLGXXT02ModelNumber = "PJ-3BRL-GXX-T02";
        const string PJ3BRLGXXT05ModelNumber = "PJ-3BRL-GXX-T05";
        const string PJ3BRLGXXT06ModelNumber = "PJ-3BRL-GXX-T06";
        const string PJ3BRLGXXT07ModelNumber = "PJ-3BRL-GXX-T07";
        const string PJ3BRLGXXT08ModelNumber = "PJ-3BRL-GXX-T08";
        const string PJ3BRLGXXT09ModelNumber = "PJ-3BRL-GXX-T09";
        const string PJ3BRLGXXT10ModelNumber = "PJ-3BRL-GXX-T10";
        const string PJ3BRLGXXT13ModelNumber = "PJ-3BRL-GXX-T13";

        /// <summary>
        /// Second spelling of the same QSR4P range with an extra hyphen; both spellings map to the
        /// same not-ganged wall-mount block.
        /// </summary>
        const string QSR4P3RXXE01ModelNumber = "QSR4P-3R-XX-E01";
        const string QSR4P3RXXE02ModelNumber = "QSR4P-3R-XX-E02";
        const string QSR4P3RXXE05ModelNumber = "QSR4P-3R-XX-E05";
        const string QSR4P3RXXE06ModelNumber = "QSR4P-3R-XX-E06";
        const string QSR4P3RXXE07ModelNumber = "QSR4P-3R-XX-E07";
        const string QSR4P3RXXE08ModelNumber = "QSR4P-3R-XX-E08";
        const string QSR4P3RXXE09ModelNumber = "QSR4P-3R-XX-E09";
        const string QSR4P3RXXE10ModelNumber = "QSR4P-3R-XX-E10";

        /// <summary>
        /// Default wall-mount block, used for any wall-mount model that neither starts with
        /// "PJ2"/"PJN" nor appears in the model switch.
        /// </summary>
        const string IntPICOWallMount = "IntPicoWallMount";
        const string PICOwallMountnotganged = "PicowallMountnotganged";
        const string PICOFinalewallMountnotganged = "PicoFinaleNotGanged";
        const string PICOwallMountnotgangedWired = "PicowallMountnotgangedWired";
        const string PICOWithoutPedestal = "PicoWithoutPedestal";
        const string PicoFinaleWithPedestal = "PicoFinaleWithPedestal";
        const string PicoFinaleWithoutPedestal = "PicoFinaleWithoutPedestal";
        const string PICOWithPedestal = "PicoWithPedestal";
        /// <summary>
        /// Placeholder text inside the Pico blocks, replaced with the string value of a sensor's
        /// model appearance enum.
        /// </summary>
        const string ButtonMarking = "{Button Marking}";

        /// <summary>
        /// Placeholder text replaced with the sensor's area name on both Pico paths.
        /// </summary>
        const string AreaName = "{Area ####}";
        /// <summary>
        /// Off-page block for already-placed Pico items, and for unplaced wireless Pico items, that
        /// are not drawn all in one line.
        /// </summary>
        const string ReferenceBaseName = "SensorReference";
        /// <summary>
        /// Suffix joined with a space to the normal block name, e.g. "SensorBlock LOSCDT" becomes
        /// "SensorBlock LOSCDT Grayed" for a sensor drawn a second time.
        /// </summary>
        const string grayed = "Grayed";
        const string PICOMultipleAssignments = "PICOMultipleAssignments";

        /// <summary>
        /// These four models get the wired variant of the not-ganged wall-mount block.
        /// </summary>
        const string PX2BGXXI01 = "PX-2B-GXX-I01";
        const string PX3BRLGXXI01 = "PX-3BRL-GXX-I01";
        const string PX2BRLGXXI01 = "PX-2BRL-GXX-I01";
        const string PX3BGXXI01 = "PX-3B-GXX-I01";

        /// <summary>
        /// Key for the reference text block added next to sensors with a valid processor reference
        /// text block.
        /// </summary>
        const string RefText = "Ref Text";

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oneLineItem">The sensor one-line item</param>
        public SensorCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {
               
        }

        /// <summary>
        /// Gets the dxf page component of the sensor
        /// </summary>
        /// <param name="model">The Page model</param>
        /// <returns>The sensor component</returns>
        public override IDxfPageComponent GetBaseComponent(IDxfPageModel model)
        {
            // Every later check reads flags from this sensor, so the item must be able to supply
            // an IOneLineSensor.
            IOneLineSensor oneLineSensor = oneLineItem.GetObjectOfType<IOneLineSensor>();

            // Generic inputs are decided first, before any placement or ganging checks, and always
            // use the CCI block; GetSubComponents likewise gives them no sub-blocks.
            if (oneLineSensor.IsGenericInput)
                return base.GetBaseComponent(model, CCILoadType);

            string componentName;
            // An item that is not a SensorDecorator, or one not yet placed, takes the else branch
            // below.
            if (oneLineItem is SensorDecorator sensorDecorator && sensorDecorator.IsAlreadyPlaced)
            {
                // Only eco wall-control IR and Pico-filtered sensors get off-page reference blocks
                // on repeat placement; every other sensor gets a grayed copy of its normal block.
                if (oneLineSensor.IsEcoWallControlIRSensor || oneLineSensor.HasPicoFilterInfo)
                {
                    // Unboxing Tag to this enum requires it to hold a GangedSensorConnectionType;
                    // any other boxed type throws.
                    if ((GangedSensorConnectionType)sensorDecorator.Tag == GangedSensorConnectionType.AllInOneLine)
                    {
                        // Eco IR sensors always get the CCBRL off-page block. A Pico with exactly
                        // one connected device gets the single wall-control block. Zero or several
                        // connected devices both give PICOMultipleAssignments, e.g. Count 0 or 3.
                        componentName = oneLineSensor.IsEcoWallControlIRSensor ? TextBlockCCBRLoffpage : oneLineSensor.DevicesConnectedTo.Count == 1 ? TextBlockPICOWallControloffpage : PICOMultipleAssignments;
                    }
                    else
                    {
                        // When not drawn all in one line, eco IR points to its page block and a
                        // Pico uses the generic sensor reference block.
                        componentName = oneLineSensor.IsEcoWallControlIRSensor ? EcoIRToPage : ReferenceBaseName;
                    }
                }
                else
                {
                    // GetBaseComponentName is called directly here, so on the Pico paths it still
                    // registers button and area text replacements even for the grayed copy.
                    componentName = string.Format("{0} {1}", GetBaseComponentName(), grayed);
                }   
                // The block name chosen in this branch is resolved against the page model by the
                // base class.
                return base.GetBaseComponent(model, componentName);
            }
            else
            {
                if(oneLineSensor.IsEcoWallControlIRSensor || oneLineSensor.HasPicoFilterInfo)
                {
                    // A station holding only this one device needs no off-page handling, so the
                    // default block is used; the lookup assumes the sensor has a control station
                    // device with a parent.
                    if(oneLineSensor.OneLineControlStationDevice.Parent.ControlStationDevices.Count == 1)
                    {
                        // Default path; the name comes from the base class lookup with no explicit
                        // key.
                        return base.GetBaseComponent(model);
                    }
                    // This branch casts oneLineItem directly, so it expects a SensorDecorator
                    // whose Tag holds a GangedSensorConnectionType.
                    if((GangedSensorConnectionType)((SensorDecorator)oneLineItem).Tag == GangedSensorConnectionType.AllInOneLine)
                    {
                        // Same rule as the already-placed case: eco IR gets CCBRL off-page, and a
                        // Pico gets the single block only when exactly one device is connected.
                        componentName = oneLineSensor.IsEcoWallControlIRSensor ? TextBlockCCBRLoffpage : oneLineSensor.DevicesConnectedTo.Count == 1 ? TextBlockPICOWallControloffpage: PICOMultipleAssignments;
                    }
                    else if (oneLineSensor.IsEcoWallControlIRSensor || (oneLineSensor.IsPicoWallMount && !oneLineSensor.IsWireLess))
                    {
                        componentName = EcoIRToPage;
                    }
                    else
                    {
                        componentName = ReferenceBaseName;
                    }
                    return base.GetBaseComponent(model, componentName);
                }
                // Sensors that are neither eco IR nor Pico-filtered always use their default block
                // when not yet placed.
                return base.GetBaseComponent(model);
            }
        }

        /// <summary>
        /// Gets the Sensor base component name
        /// </summary>
        /// <returns>The sensor base component name</returns>
        protected override string GetBaseComponentName()
        {
            // Stays empty only if a Pico helper returns empty, which happens when the sensor's
            // station has no devices.
            string componentName = string.Empty;
            var sensorDecorator = (SensorDecorator)oneLineItem;
            var sensor = oneLineItem.GetObjectOfType<IOneLineSensor>();
            // The sensor group is read only by the mullion-mount branch, to find the sensor's
            // index among the assigned sensors.
            var onelineSensorGroup = oneLineItem.GetObjectOfType<OneLineSensorGroup>();

            // ModelAppearance is held as a boxed enum of one of several kit types; the chain below
            // tests its runtime type in order, and the first match wins.
            object modelAppearanceType = sensor.ModelAppearance;
            // A wired Pico wall mount takes the Pico path even when its SensorType is not Pico.
            if(sensor.SensorType == SensorTypes.Pico || (!sensor.IsWireLess && sensor.IsPicoWallMount))
            {
                if (sensor.IsPicoWallMount)
                {
                    componentName = GetPICOWallMountBaseComponentName(sensorDecorator);
                }
                else
                {
                    componentName = GetPICOBaseComponentName(sensorDecorator);
                }
            }
            else
            {
                if (modelAppearanceType is ModelAppearanceType.CeilingMountOccSensorKits)
                {
                    // Any ceiling occupancy kit not listed falls back to LOSCDT.
                    switch ((ModelAppearanceType.CeilingMountOccSensorKits)modelAppearanceType)
                    {
                        case ModelAppearanceType.CeilingMountOccSensorKits.LRF2_OCR2B:
                            componentName = LRF2OCR2B;
                            break;
                        case ModelAppearanceType.CeilingMountOccSensorKits.LOS_CIR:
                            componentName = LOSCIR;
                            break;
                        case ModelAppearanceType.CeilingMountOccSensorKits.LOS_CUS:
                            componentName = LOSCUS;
                            break;
                        case ModelAppearanceType.CeilingMountOccSensorKits.LRF2_OCRB:
                            componentName = LRF2OCRB;
                            break;
                        case ModelAppearanceType.CeilingMountOccSensorKits.LOS2_CDT:
                            componentName = LOS2CDT;
                            break;
                        case ModelAppearanceType.CeilingMountOccSensorKits.LOS2_CIR:
                            componentName = LOS2CIR;
                            break;
                        default:
                            componentName = LOSCDT;
                            break;
                    }
                }
                else if (modelAppearanceType is ModelAppearanceType.CeilingMountDaylightIRSensorKits)
                {
                    switch ((ModelAppearanceType.CeilingMountDaylightIRSensorKits)modelAppearanceType)
                    {
                        case ModelAppearanceType.CeilingMountDaylightIRSensorKits.ECD_ECDIR:
                            // The combined ECD/ECDIR kit is drawn as ECDIR only when both daylight
                            // and IR are assigned; otherwise it uses the daylight-only block.
                            if (sensor.AreBothDayLightIRAssigned)
                            {
                                componentName = ECDIR;
                            }
                            else
                            {
                                componentName = ECD;
                            }
                            break;
                        case ModelAppearanceType.CeilingMountDaylightIRSensorKits.LRF2_DCRB:
                            componentName = LRF2DCRB;
                            break;
                        case ModelAppearanceType.CeilingMountDaylightIRSensorKits.ECIR:
                            componentName = ECIR;
                            break;
                        case ModelAppearanceType.CeilingMountDaylightIRSensorKits.LRF2_SSW:
                            componentName = LRF2SSW;
                            break;
                        default:
                            // An unlisted ceiling daylight/IR kit defaults to the combined ECDIR
                            // block, not ECD.
                            componentName = ECDIR;
                            break;
                    }
                }
                else if (modelAppearanceType is ModelAppearanceType.WallMountOccSensorKits)
                {
                    // Wall-mount kits other than the two named ones default to LOSWDT.
                    if ((ModelAppearanceType.WallMountOccSensorKits)modelAppearanceType == ModelAppearanceType.WallMountOccSensorKits.LRF2_OWLB)
                    {
                        componentName = LRF2OWLB;
                    }
                    else if ((ModelAppearanceType.WallMountOccSensorKits)modelAppearanceType == ModelAppearanceType.WallMountOccSensorKits.LOS_WIR)
                    {
                        componentName = LOSWIR;
                    }
                    else
                    {
                        componentName = LOSWDT;
                    }

                }
                else if (modelAppearanceType is ModelAppearanceType.MullionMountDaylightSensorKits)
                {
                    //This is for LRF2-SSMB KIT BRD
                    if (onelineSensorGroup.IndexOfAssignedSensor == 0)
                    {
                        // IndexOfAssignedSensor 0 and 1 get the first and second mullion blocks.
                        // Any other value, such as 2 or -1, gets the plain LRF2SSM block.
                        componentName = LRF2SSMFirst;
                    }
                    else if (onelineSensorGroup.IndexOfAssignedSensor == 1)
                    {
                        componentName = LRF2SSMSecond;
                    }
                    else
                    {
                        componentName = LRF2SSM;
                    }

                }
                else if (modelAppearanceType is ModelAppearanceType.SurfaceMountOccSensorKits)
                {
                    switch ((ModelAppearanceType.SurfaceMountOccSensorKits)modelAppearanceType)
                    {
                        case ModelAppearanceType.SurfaceMountOccSensorKits.TELNERIA180_CPN6111:
                            // The clip product family selects the surface block and any other
                            // family the end block, e.g. TELNERIA180_CPN6111 outside the clip family
                            // gives "SensorBlock HighBayEnd180".
                            componentName = sensor.FamilyCategoryType == FamilyCategoryType.SensorBlockClipProductFamily ? TELNERIA180CPN6111 : TELNERIA180CPN6112;
                            break;
                        case ModelAppearanceType.SurfaceMountOccSensorKits.TELNERIA_CPN6111:
                            componentName = sensor.FamilyCategoryType == FamilyCategoryType.SensorBlockClipProductFamily ? LUTCPN6111 : LUTCPN6112;
                            break;
                        case ModelAppearanceType.SurfaceMountOccSensorKits.TELNERIA_CPN6562:
                            componentName = LUTCPN6562;
                            break;
                        default:
                            // An unlisted surface kit uses the end block, the same one a non-clip
                            // TELNERIA_CPN6111 gets.
                            componentName = LUTCPN6112;
                            break;
                    }
                }
                else if (modelAppearanceType is ModelAppearanceType.CCODaylightPackageType)
                {
                    // Door packages are recognized first, so a door sensor never uses a photocell
                    // block, whatever its sibling count.
                    if ((ModelAppearanceType.CCODaylightPackageType)modelAppearanceType == ModelAppearanceType.CCODaylightPackageType.Door)
                    {
                        componentName = DoorSensor;
                    }
                    else if (sensor.SiblingSensorsCount > 1)
                    {
                        componentName = SensorBlockOutdoorPhotocellWithSibling;
                    }
                    else
                    {
                        componentName = SensorBlockOutdoorPhotocell;
                    }
                }
                else if (modelAppearanceType is ModelAppearanceType.MiscSensors)
                {
                    //This is for Bullseye KIT BRD
                    if ((ModelAppearanceType.MiscSensors)modelAppearanceType == ModelAppearanceType.MiscSensors.Bullseye)
                    {
                        componentName = GRXIRPS;
                    }
                    else
                    {
                        // Misc sensors other than Bullseye fall back to LOSCDT.
                        componentName = LOSCDT;
                    }

                }
                else if (sensor.IsWireLess)
                {
                    // Reached only when the appearance matched none of the kit types above, so a
                    // wireless sensor with a known kit appearance keeps its kit block.
                    componentName = LRF2OCR2B;
                }
                else if (modelAppearanceType is ModelAppearanceType.PowerPack && (ModelAppearanceType.PowerPack)modelAppearanceType == ModelAppearanceType.PowerPack.Dry_Contact_Closure)
                {
                    componentName = MomentarySwitch;
                }
                else
                {
                    // Final fallback for wired sensors with an unrecognized or absent appearance
                    // type.
                    componentName = LOSCDT;
                }
            }
            return componentName;
        }

        /// <summary>
        /// Check if it is Pico wall mounted and return component name
        /// </summary>
        /// <param name="sensorDecorator">The SensorDecorator</param>
        /// <returns>The component name</returns>
        private string GetPICOWallMountBaseComponentName(SensorDecorator sensorDecorator)
        {
            string componentName = string.Empty;
            IOneLineSensor sensorInfo = sensorDecorator.GetObjectOfType<IOneLineSensor>();
            // This prefix check runs before the switch. The PJ constants below begin with "PJ-",
            // so they do not match "PJ2" and still reach the switch.
            if(sensorInfo.ModelNumber.StartsWith("PJ2") || sensorInfo.ModelNumber.StartsWith("PJN"))
            {
                componentName = PICOFinalewallMountnotganged;
            }
            else
            {
                // Exact string match on the full model number; anything not listed uses the
                // integrated wall-mount block.
                switch (sensorInfo.ModelNumber)
                {
                    case QSR4P3RE01ModelNumber:
                    case QSR4P3RXXE01ModelNumber:
                    case QSR4P3RE02ModelNumber:
                    case QSR4P3RE05ModelNumber:
                    case QSR4P3RE06ModelNumber:
                    case QSR4P3RE07ModelNumber:
                    case QSR4P3RE08ModelNumber:
                    case QSR4P3RE09ModelNumber:
                    case QSR4P3RE10ModelNumber:
                    case MRF22BLModelNumber:
                    case MRF22BLXXModelNumber:
                    case MRF22BRLLModelNumber:
                    case MRF22BRLLXXModelNumber:
                    case MRF23BLModelNumber:
                    case MRF23BLXXModelNumber:
                    case MRF23BRLLModelNumber:
                    case MRF23BRLLXXModelNumber:
                    case MRF23BLE01ModelNumber:
                    case MRF23BLXXE01ModelNumber:
                    case PJ2BGXXIO1ModelNumber:
                    case PJ2BGXXI02ModelNumber:
                    case PJ2BGXXI08ModelNumber:
                    case PJ2BGXXI14ModelNumber:
                    case PJ2BGXXT01ModelNumber:
                    case PJ2BGXXT02ModelNumber:
                    case PJ2BGXXT05ModelNumber:
                    case PJ2BGXXT06ModelNumber:
                    case PJ2BGXXT07ModelNumber:
                    case PJ2BGXXT08ModelNumber:
                    case PJ2BGXXT09ModelNumber:
                    case PJ2BGXXT10ModelNumber:
                    case PJ2BRLGXXI01ModelNumber:
                    case PJ2BRLGXXI02ModelNumber:
                    case PJ2BRLGXXI08ModelNumber:
                    case PJ2BRLGXXT01ModelNumber:
                    case PJ3BGXXI01ModelNumber:
                    case PJ3BGXXI02ModelNumber:
                    case PJ3BGXXI08ModelNumber:
                    case PJ3BGXXT01ModelNumber:
                    case PJ3BRLGXXI01ModelNumber:
                    case PJ3BRLGXXI02ModelNumber:
                    case PJ3BRLGXXI08ModelNumber:
                    case PJ3BRLGXXT01ModelNumber:
                    case PJ3BRLGXXT02ModelNumber:
                    case PJ3BRLGXXT05ModelNumber:
                    case PJ3BRLGXXT06ModelNumber:
                    case PJ3BRLGXXT07ModelNumber:
                    case PJ3BRLGXXT08ModelNumber:
                    case PJ3BRLGXXT09ModelNumber:
                    case PJ3BRLGXXT10ModelNumber:
                    case PJ3BRLGXXT13ModelNumber:
                    case QSR4P3RXXE02ModelNumber:
                    case QSR4P3RXXE05ModelNumber:
                    case QSR4P3RXXE06ModelNumber:
                    case QSR4P3RXXE07ModelNumber:
                    case QSR4P3RXXE08ModelNumber:
                    case QSR4P3RXXE09ModelNumber:
                    case QSR4P3RXXE10ModelNumber:
                        // All listed QSR4P, MRF2 and PJ models share the not-ganged wall-mount
                        // block.
                        componentName = PICOwallMountnotganged;
                        break;
                    case PX2BGXXI01:
                    case PX3BRLGXXI01:
                    case PX2BRLGXXI01:
                    case PX3BGXXI01:
                        componentName = PICOwallMountnotgangedWired;
                        break;
                    default:
                        componentName = IntPICOWallMount;
                        break;
                }
            }
            
            // Both replacements are registered whatever block was chosen. ModelAppearance must be
            // an enum, because it is cast to System.Enum before its value string is read.
            sensorDecorator.AddTextReplacement(ButtonMarking
                                              , BelridorEnum.GetValueString((System.Enum)sensorInfo.ModelAppearance, null)
                                              , true);

            // Area placeholder takes this sensor's own area name.
            sensorDecorator.AddTextReplacement(AreaName, sensorInfo.AreaName, true);
            return componentName;
        }

        /// <summary>
        /// Check if it is Pico and return component name
        /// </summary>
        /// <param name="sensorDecorator">The SensorDecorator</param>
        /// <returns>The component name</returns>
        static string GetPICOBaseComponentName(SensorDecorator sensorDecorator)
        {
            string componentName = string.Empty;
            var sensor = sensorDecorator.GetObjectOfType<IOneLineSensor>();
            // Gathers the sensor of every device on the same control station, including this one,
            // to count them and to read the first device's appearance.
            var devices = new System.Collections.Generic.List<IOneLineSensor>();
            IOneLineControlStation station = sensor.OneLineControlStationDevice.Parent;
            foreach (var cStationDevice in station.ControlStationDevices)
            {
                devices.Add(cStationDevice.OneLineSensor);
            }
            // With no station devices no block is chosen and the method returns empty, but the
            // model and area replacements below are still added.
            if (devices.Count > 0)
            {
                // The pedestal variant needs both a single device on the station and the station's
                // pedestal flag; any other combination uses the without-pedestal blocks.
                if (devices.Count == 1 && station.UsePicoPedestal)
                { 
                    // The "PJ2"/"PJN" prefixes pick the Finale variant of the pedestal block.
                    if (sensor.ModelNumber.StartsWith("PJ2") || sensor.ModelNumber.StartsWith("PJN"))
                    {
                        componentName = PicoFinaleWithPedestal;
                    }
                    else
                    {
                        componentName = PICOWithPedestal;
                    }
                    // The button marking comes from the first station device; with a single device
                    // this is this sensor.
                    sensorDecorator.AddTextReplacement(ButtonMarking, BelridorEnum.GetValueString((System.Enum)devices[0].ModelAppearance, null), true);
                }
                else
                {
                    if (sensor.ModelNumber.StartsWith("PJ2") || sensor.ModelNumber.StartsWith("PJN"))
                    {
                        componentName = PicoFinaleWithoutPedestal;
                    }
                    else
                    {
                        componentName = PICOWithoutPedestal;
                    }
                    // With several devices the marking still reflects only the first device in
                    // station order, not this sensor.
                    sensorDecorator.AddTextReplacement(ButtonMarking, BelridorEnum.GetValueString((System.Enum)devices[0].ModelAppearance, null), true);
                }
            }
            // The literal "L-PED2" text in the block is replaced by the display model number.
            sensorDecorator.AddTextReplacement("L-PED2", sensor.ModelNumberDisplay, true);
            sensorDecorator.AddTextReplacement(AreaName, sensor.AreaName, true);
            return componentName;
        }

        /// <summary>
        /// Gets Sub Components of the item
        /// </summary>
        /// <param name="model">The dxf page model</param>
        /// <returns>List of sub-components</returns>
        public override System.Collections.ObjectModel.ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            var subComponents = new System.Collections.Generic.List<ComponentLocation>();
            IOneLineSensor sensor = oneLineItem.GetObjectOfType<IOneLineSensor>();
            var sensorDecorator = (SensorDecorator)oneLineItem;
            // Generic inputs return an empty list, matching their CCI base block.
            if (sensor.IsGenericInput) return subComponents.AsReadOnly();
            // The && short-circuits, so Tag is unboxed only for ballast-zone sensors; those not
            // drawn all in one line get an arrow plus a wired on-page label.
            if (sensor.IsBallastZoneSensor && (GangedSensorConnectionType)sensorDecorator.Tag != GangedSensorConnectionType.AllInOneLine)
            {
                // The arrow sits one row margin to the right of the sensor origin.
                IDxfPageComponent component = GetComponentBlockFromKey(LeftArrow, model);
                subComponents.Add(new ComponentLocation()
                {
                    OneLineItemDxfBlockComponent =  component,
                    Location =  new Point(OneLineDrawingConstants.MarginBetweenRows, 0)
                });
                // Label placed at the ballast-sensor text offset, on the same baseline as the
                // arrow.
                component = GetComponentBlockFromKey("TextBlockWiredOnPage", model);
                subComponents.Add(new ComponentLocation()
                {
                    OneLineItemDxfBlockComponent = component,
                    Location = new Point(OneLineDrawingConstants.BallastSensorTextOffset, 0)
                });
            }
            else if (sensor.IsPocessorRefTextBlockValid())
            {
                // The reference branch is reached only when the sensor is not a ballast-zone
                // sensor drawn outside one line; it uses the wide wired text block.
                IDxfPageComponent component = GetComponentBlockFromKey(TextBlockWiredExtraWidth, model);
                Point refTextOffset = OneLineDrawingConstants.CCALinkSensorReferencePosition;
                Point descriptionTextOffset = OneLineDrawingConstants.CCALinkSensorDescriptionReferencePosition;
                // GRX sensors replace both default offsets with their own pair, so the reference
                // and description texts move together.
                if (sensor.FamilyCategoryType == FamilyCategoryType.GRXSensors)
                {
                    refTextOffset = OneLineDrawingConstants.CCALinkGRXSensorReferencePosition;
                    descriptionTextOffset = OneLineDrawingConstants.CCALinkGRXSensorDescriptionReferencePosition;
                }
                subComponents.Add(new ComponentLocation()
                {
                    OneLineItemDxfBlockComponent = component,
                    Location = descriptionTextOffset
                });

                // The Ref Text block is built through the base helper at the chosen reference
                // offset and follows the description block.
                ComponentLocation component1 = AddComponent(model, RefText, refTextOffset);
                subComponents.Add(component1);
            }
            // Returns a read-only view; sensors matching neither branch get an empty collection.
            return subComponents.AsReadOnly();
        }
    }
}
