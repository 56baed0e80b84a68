/*
 * Builds an engraving order XML document from the current project and writes it to a
 * product-specific .egr file in a given folder. CreateEGRFile first fills the shared
 * EngravingManager.ProjectNode with contact, billing, shipping, job site and application fields.
 * It then walks the leaf areas under the root area; for each leaf holding devices or sensors it
 * creates area and room nodes and hands off to GenrateControlStationAndEnclosureNode. That method
 * fans out to wallplate, device, button kit and engraving position nodes, and every text line or
 * icon ends up in one EngravingPosingNode built by the eleven-argument
 * InitializeEngravingDetailInformation overload. Icon codes become glyph characters through the
 * static code map, and fonts, alignments, mirror strings and ordered flags are chosen per keypad
 * kind before ProjectNode.Save produces the document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Icons;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;
using EngravingManager = Belridor.Gulliver.Infrastructure.Utilities.EngravingManager;

namespace Belridor.Gulliver.ModelViews.ModelViews
{
    [BelridorLogging]
    public static partial class EGRManager
    {
        /// <summary>
        /// Logger taken from BelridorLogging&lt;LogT&gt;.Log on each access; CreateEGRFile uses it
        /// for the messages written before and after each leaf area's control station and enclosure
        /// generation.
        /// </summary>
        private static ILogger Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Default text font, used for wallplate physical engraving slots and for ordinary keypad
        /// buttons that are neither Palladiom nor 4-button engravable; Palladiom text gets its font
        /// name from PalladiomEngravingFontHelper instead.
        /// </summary>
        private const string FONT_NAME = "Arial";
        /// <summary>
        /// Fixed point size for ordinary keypad buttons only; wallplate slots, Palladiom buttons
        /// and 4-button engravable devices take their size from the engraving style model view
        /// instead.
        /// </summary>
        private const float FONT_SIZE = 10f;
        /// <summary>
        /// Style string written into every text info node and every icon info node, whichever font
        /// was chosen for them.
        /// </summary>
        private const string FONT_STYLE = "Regular";
        /// <summary>
        /// Icon font chosen in the eight-argument detail path for every icon code that
        /// EngravingIconTypes.In4BPicoNewIconGroup does not recognize; Palladiom buttons bypass
        /// this and use the helper's icon font name.
        /// </summary>
        private const string ICON_FONT_NAME = "5070705A Belridor Icons";
        /// <summary>
        /// Icon font chosen in place of ICON_FONT_NAME when the position's icon code falls in the
        /// In4BPicoNewIconGroup group.
        /// </summary>
        private const string PICO4B_ICON_FONT_NAME = "5070725 Pico Icons";
        /// <summary>
        /// Variant string written alongside FONT_STYLE into every text and icon info node.
        /// </summary>
        private const string FONT_VARIANT = "None";
        private const int ROTATION = 0;

        /// <summary>
        /// Sort Icon Code values are compared with Values in Rows(i-c300960t4) resource file.
        ///
        /// If any change is required to this dictionary content, 
        /// please ensure the Rows(i-c300960t4) resource file and font glyph in Belridor Icons font is uptodate to avoid any compatibility issues.
        /// </summary>
        private static Dictionary<int, string> IconCodeToBelridorFontCharacterMap = new Dictionary<int, string>
        {
            //Icon codes used for 6 buttons and 10 buttons grafik-t keypad engraving and Palladiom kepad raise/lower button engraving
            {1,"1"},
            {2,"2"},
            {3,"3"},
            {4,"4"},
            {5,"5"},
            {6,"6"},
            {7,"7"},
            {8,"8"},
            {9,"9"},
            {10,"0"},            
            {11,"q"},
            {12,"w"},
            {13,"e"},
            {14,"r"},
            {15,"t"},
            {16,"y"},
            {17,"a"},
            {18,"s"},
            {19,"d"},
            {20,"f"},
            {21,"g"},
            {22,"h"},
            {23,"o"},
            {24,"P"},
            {25,"Q"},
            {26,"O"},
            {27,"j"},
            {28,"k"},
            {29,"l"},
            {30,"z"},
            {31,"x"},
            {32,"c"},
            {33,","},
            {34,"."},
            {35,"/"},
            {36,"\\"},
            {37,"["},
            {38,"]"},
            {39,"="},
            {40,"+"},
            {41,"-"},
            {42,"%"},
            {43,"&"},
            {44,"("},
            {45,")"},
            {46,"b"},
            {47,"v"},
            {48,"n"},
            {49,"m"},
            {50,"{"},
            {51,"}"},
            {52,"!"},
            {53,"@"},
            {54,"#"},
            {55,"$"},
            {56,"F"},
            {57,"G"},
            {58,"H"},
            {59,"J"},
            {60,"K"},
            {61,"L"},
            {62,":"},
            {63,";"},
            {64,"U"},
            {65,"'"},
            {73,"u"},
            {100,"f"},
            {101,"Z"},
            {102,"h"},
            {103,"i"},
            {104,"U"},
            {105,"V"},
            {106,"s"},
            {107,"t"},
            {108,"u"},
            {109,"v"},
            {110,"w"},
            {111,"x"},
            {112,"y"},
            {113,"a"},
            {114,"z"},
            {115,"M"},
            {116,"N"},
            {117,"p"},
            {118,"o"},
            {119,"n"},
            {120,"b"},
            {121,"c"},
            {122,"q"},
            {123,"B"},
            {124,"1"},
            {125,"j"},
            {126,"C"},
            {127,"D"},
            {128,"m"},
            {129,"r"},
            {130,"C"},
            {131,"D"},
            {132,"C"},
            {133,"D"},
            {134,"E"},
            {135,"F"},
            {136,"G"},
            {137,"H"},
            {138,"I"},
            {139,"J"},
            {140,"K"},
            {141,"L"},
            {142,"O"},
            {143,"P"},
            {144,"Q"},
            {145,"R"},
            {200,"a"},
            {201,"b"},
            {202,"c"},
            {203,"d"},
            {204,"e"},
            {205,"h"},
            {206,"i"},
            {207,"j"},
            {208,"k"},
            {209,"m"},
            {210,"n"},
            {211,"o"},
            {212,"p"},
            {213,"q"},
            {214,"r"},
            {215,"s"},
            {216,"u"},
            {217,"v"},
            {218,"w"},
            {219,"x"},
            {220,"y"},
            {221,"z"},
            {222,"B"},
            {223,"C"},
            {224,"D"},
            {225,"F"},
            {226,"G"},
            {227,"H"},
            {228,"I"},
            {229,"J"},
            {230,"K"},
            {231,"K"},
            {232,"L"},
            {233,"N"},
            {234,"P"},
            {235,"Q"},
            {236,"S"},
            {237,"R"},
            {238,"T"},
            {239,"U"},
            {240,"V"},
            {241,"W"},
            {242,"t"},
            {243,"E"},
            {244,"M"},
            {245,"O"},
            {246,"f"},
            {301,"a"},
            {302,"b"},
            {303,"c"},
            {304,"d"},
            {305,"e"},
            {306,"f"},
            {307,"h"},
            {308,"i"},
            {309,"j"},
            {310,"k"},
            {311,"l"},
            {312,"m"},
            {313,"n"},
            {314,"o"},
            {315,"p"},
            {316,"q"},
            {317,"r"},
            {318,"s"},
            {319,"t"},
            {320,"u"},
            {321,"v"},
            {322,"w"},
            {323,"x"},
            {324,"y"},
            {325,"z"},
            {326,"3"},
            {327,"2"},
            {357,"i"},
            {358,"p"},
            {361,"s"},
            {359,"q"},
            {360,"r"},
            {328,"4"},
            {329,"B"},
            {330,"C"},
            {331,"D"},
            {332,"E"},
            {333,"n"},
            {334,"m"},
            {335,"N"},
            {336,"u"},
            {337,"P"},
            {338,"O"},
            {339,"Q"},
            {340,"R"},
            {341,"U"},
            {342,"T"},
            {343,"S"},
            {344,"n"},
            {345,"m"},
            {346,"k"},
            {347,"l"},
            {348,"b"},
            {349,"c"},
            {350,"d"},
            {351,"v"},
            {352,"e"},
            {353,"w"},
            {354,"f"},
            {355,"h"},
            {356,"j"},
            {363,"K"},
            {364,"J"},
            {365,"t"},
            {366,"M"},
            {362,"I"},
            {367,"F"},
            {368,"G"},
            {369,"X"},
            {370,"Y"},
            {378,"Y"},
            {371,"W"},
            {372,"V"},
            {373,"L"},
            //For RowsWBHybridEngraving.egr
            {374,"Z"},
            {377,"b"},
            //For RowsWBHybridEngraving.egr
            {375,"a"},
            {376,"H"}
        };
        /// <summary>
        /// To add new icons
        /// 1) If you are adding a new icon, ensure the same is added in the Sort file("BelridorIconsMap.txt" present in Support location).
        /// 2) 'Icon Code' column of the Sort file(as in 1) has to be authored in the constants file "EngravingIconTypes.cs" present in "Belridor.Gulliver.DomainObjects.Icons" project.
        /// 3) Add new IconCode AND Glyph String Mapping in IconCodeToBelridorFontCharacterMap dictionary in EGRManager.
        /// </summary>

        /// <summary>
        /// Creates the EGR File with the engraving details
        /// </summary>
        /// <param name="folderPath"></param>
        public static string CreateEGRFile(string folderPath)
        {
            // The folder is created only outside test mode; in test mode a missing folder is left
            // alone, and the file itself is not written either, so the returned path need not
            // exist.
            if (!Directory.Exists(folderPath))
            {
                if (!CoreInfrastructureUtilities.IsInTestMode)
                {
                    Directory.CreateDirectory(folderPath);
                }
            }

            string egrFilePath;
            // The file name depends only on the configured product type; every product type not
            // listed falls to the default arm and gets RA2_Export.egr.
            string fileName = GulliverConfiguration.Instance.ProductType switch
            {
                ProductType.RadiantAdvanced => "RA3_Export.egr",
                ProductType.HighWaterMark => "HW_Export.egr",
                ProductType.RadiantDesigner => "Designer_Export.egr",
                ProductType.QuantumDesigner => "QDesign_Export.egr",
                _ => "RA2_Export.egr",
            };

            // XmlDocument.Save later writes to this exact path, so an existing file with the same
            // name in the folder is overwritten.
            egrFilePath = Path.Combine(folderPath, fileName);

            AreaModelView rootArea;
            // Processor-system hierarchies keep their areas under the first processor system;
            // element 0 is read, so that collection must hold at least one entry when this branch
            // runs.
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                rootArea = ProjectModelView.GetInstance.ProcessorSystemsCollection[0].RootAreaModelView;
            }
            else
            {
                rootArea = ProjectModelView.GetInstance.DomainModelView.RootAreaModelView;
            }

            // Only leaf areas are walked; each non-empty leaf becomes a room node and its parent
            // becomes an area node.
            var leafAreas = rootArea.GetAllLeafAreas(false);


            // Parent areas already emitted, so an AreaNode is created once even when several
            // sibling leaves have devices; Contains makes this a linear scan per leaf, which is
            // fine for project-sized lists.
            List<AreaModelView> uniqueAreas = new();

            // Project-level fields are assigned once, before the area walk starts; this call
            // writes ProjectNode properties and reads the root area's redeemed credit total.
            InitializeEngravingOrderInformationForxmlGeneration(rootArea);
            //For Switched/Back Box, the device needs to be organized in areas
            foreach (var area in leafAreas)
            {
                // Leaves with neither devices nor sensors are skipped entirely, so a parent whose
                // leaves are all empty never gets an area node either.
                if (area.DeviceModelViewCollection.Count > 0 || area.SensorModelViewCollection.Count > 0)
                {
                    if (!uniqueAreas.Contains(area.ParentAreaModelView))
                    {
                        uniqueAreas.Add(area.ParentAreaModelView);
                        // Area nodes are identified by the parent's full path without the root
                        // area; the IsRoot flag is passed through, which is true when a leaf sits
                        // directly under the root.
                        EngravingManager.AreaNode.Create(area.ParentAreaModelView.FullPathWithoutRootArea,
                            area.ParentAreaModelView.Id, area.ParentAreaModelView.IsRoot);
                    }
                    // The room node is tied to its area by the same path string used when the area
                    // node was created, so both calls must use FullPathWithoutRootArea.
                    EngravingManager.RoomNode.Create(area.Name, area.ParentAreaModelView.FullPathWithoutRootArea);
                    Log.LogInformation("EGRManager | CreateEGRFile. Creating ControlStation And Enclosure Node");
                    // Devices and sensors of this leaf are emitted here; stations and enclosures
                    // are deduplicated inside that call, so a station appears once per room
                    // however many devices it has.
                    GenrateControlStationAndEnclosureNode(area);
                    Log.LogInformation("EGRManager | CreateEGRFile. Created ControlStation And Enclosure Node");
                }
            }

            // Save assembles the document from the nodes created above; it runs even in test mode,
            // so the XML can be built and inspected without touching disk.
            XmlDocument egrDocument = EngravingManager.ProjectNode.Save();

            if (!CoreInfrastructureUtilities.IsInTestMode)
            {
                egrDocument.Save(egrFilePath);
            }

            // The path is returned whether or not a file was actually written.
            return egrFilePath;
        }

        /// <summary>
        /// Emits nodes for one leaf area: supported control station devices produce a control
        /// station node and wallplate once per station plus a device node each; other supported
        /// devices are treated as enclosure devices, producing one node per enclosure plus a device
        /// node each; sensors follow, each with a sensor node and a device node.
        /// </summary>
        private static void GenrateControlStationAndEnclosureNode(AreaModelView areaModelView)
        {
            // Stations and enclosures already emitted for this area; the lists start empty on
            // every call, so deduplication is per leaf area.
            List<ControlStationModelView> processedCS = new List<ControlStationModelView>();
            List<EnclosureModelView> processedEC = new List<EnclosureModelView>();
            // Only devices passing IsDeviceSuppoterdForEGR are visited, in collection order; the
            // first supported device of each station is the one handed to GenrateWallplateNode, so
            // its gang position and mirror value shape the wallplate.
            foreach (var device in areaModelView.DeviceModelViewCollection.Where(device => IsDeviceSuppoterdForEGR(device)))
            {

                if (device is ControlStationDeviceModelView csdModelView)
                {

                    // The explicit cast requires a control station device's parent to be a
                    // ControlStationModelView; any other parent type throws InvalidCastException
                    // here.
                    ControlStationModelView controlStationModelView = (ControlStationModelView)csdModelView.ParentModelView;
                    if (!processedCS.Contains(controlStationModelView))
                    {
                        processedCS.Add(controlStationModelView);
                        // BoxSize is formatted with the invariant culture so the written number
                        // does not change with the user's locale; the area's MultiplierCount is
                        // carried into the station node.
                        EngravingManager.ControlStationNode controlStation = EngravingManager.ControlStationNode.Create(controlStationModelView.Name,
                            controlStationModelView.BoxNumber.ToString(),
                            controlStationModelView.BoxSize.ToString(CultureInfo.InvariantCulture),
                            areaModelView.ParentAreaModelView.FullPathWithoutRootArea,
                            areaModelView.Name,
                            controlStationModelView.Id,
                            areaModelView.MultiplierCount);

                        // Runs once per station, right after its node exists, because
                        // WallplateNode.Create needs that station node as its parent.
                        GenrateWallplateNode(csdModelView, controlStationModelView, controlStation);
                    }
                    // Runs for every supported device of the station, the first one included,
                    // after the station node has been created.
                    GenrateControlStationDeviceNode(areaModelView, csdModelView);
                }
                else
                {
                    // Every supported device that is not a control station device lands here and
                    // is handled as an enclosure device.
                    EnclosureDeviceModelView enclosureDeviceModelView = device as EnclosureDeviceModelView;
                    if (!processedEC.Contains((EnclosureModelView)enclosureDeviceModelView.ParentModelView))
                    {
                        processedEC.Add((EnclosureModelView)enclosureDeviceModelView.ParentModelView);
                        EngravingManager.NonControlStationNode.Create(enclosureDeviceModelView.ParentModelView.Name,
                           areaModelView.ParentAreaModelView.FullPathWithoutRootArea, areaModelView.Name, enclosureDeviceModelView.ParentModelView.Id);
                    }
                    // Enclosure devices always get gang position 1 and a literal true flag; the
                    // argument after the id carries the device's own IsEngravingSupported value; it is neither
                    // a control station device nor ordered.
                    EngravingManager.DeviceNode.Create(enclosureDeviceModelView.Name,
                         enclosureDeviceModelView.ModelNumber,
                         1,
                         enclosureDeviceModelView.BelridorModelNumber,
                         true,
                         areaModelView.ParentAreaModelView.FullPathWithoutRootArea,
                         areaModelView.Name,
                         enclosureDeviceModelView.ParentModelView.Name,
                         enclosureDeviceModelView.Id,
                         enclosureDeviceModelView.IsEngravingSupported,
                         false,
                         false);
                }
            }

            // Sensors are emitted after all devices and are not filtered by
            // IsDeviceSuppoterdForEGR; each one gets a SensorNode and a DeviceNode whose device
            // name and parent name are both the sensor's name.
            foreach (var sensorSupportDevice in areaModelView.SensorModelViewCollection)
            {
                EngravingManager.SensorNode.Create(sensorSupportDevice.Name, areaModelView.ParentAreaModelView.FullPathWithoutRootArea, areaModelView.Name, sensorSupportDevice.Id);
                // BelridorModelNumber fills both model number slots; of the four trailing booleans
                // only the last is true, unlike the enclosure call above.
                EngravingManager.DeviceNode.Create(sensorSupportDevice.Name,
                    sensorSupportDevice.BelridorModelNumber,
                    1,
                    sensorSupportDevice.BelridorModelNumber,
                    true,
                    areaModelView.ParentAreaModelView.FullPathWithoutRootArea,
                    areaModelView.Name,
                    sensorSupportDevice.Name,
                    sensorSupportDevice.Id, false, false, false, true);
            }
        }

        /// <summary>
        /// Decides whether a station gets a wallplate node. Example: an empty model number on a
        /// non-Grafik family device returns false at once; a Palladiom keypad returns false when
        /// the station has one device using HardwareOrSvgWithWallplateLabel, or EngravingEgr with a
        /// Palladiom model, or when every control station device in the station uses
        /// HardwareOrSvgNoWallplateLabel. Every other case returns true.
        /// </summary>
        private static bool IsFaceplateNodeSupported(ControlStationDeviceModelView csdModelView, string modelNumber, ControlStationModelView controlStationModelView)
        {
            bool isSupported = true;
            // A Grafik family device passes even with an empty model number, since
            // GenrateWallplateNode has already tried the grafik-eye number and an empty result is
            // accepted for that family.
            if (string.IsNullOrWhiteSpace(modelNumber) && csdModelView.ControlStationDeviceInfo.DeviceFamilyType != DeviceFamily.Grafik)
            {
                isSupported = false;
            }
            else if (csdModelView.IsPalladiomKeypad)
            {
                // Validate one device in a group and does not support RL buttons
                if (
                    (
                        controlStationModelView.DeviceGroupHasOneDevice &&
                        (
                            csdModelView.EngravingOrderStyle == EngravingOrderStyle.HardwareOrSvgWithWallplateLabel ||
                            (
                                csdModelView.EngravingOrderStyle == EngravingOrderStyle.EngravingEgr && 
                                csdModelView.ModelInfo.IsPalladiomKeypad()
                            )
                        )
                    ) ||
                    controlStationModelView.DeviceModelViewCollection.OfType<ControlStationDeviceModelView>().All(
                        device =>
                            device.EngravingOrderStyle == EngravingOrderStyle.HardwareOrSvgNoWallplateLabel)
                )
                {
                    isSupported = false;
                }
            }

            return isSupported; 
        }

        /// <summary>
        /// Filters devices before any node is created. HWI keypads pass only with Designer or
        /// InsertArchitectural faceplates; legacy GRX devices and keypads where IsAlisseKeypad is
        /// true never pass; everything else goes to the expression in the final branch.
        /// </summary>
        private static bool IsDeviceSuppoterdForEGR(DeviceModelViewBase device)
        {
            bool result = false;

            if (device.ModelInfo.IsHWIKeypad())
            {
                result = device.ModelInfo.ControlStationDeviceInfo.FaceplateStyle == FaceplateStyle.Designer ||
                         device.ModelInfo.ControlStationDeviceInfo.FaceplateStyle == FaceplateStyle.InsertArchitectural;
            }
            else if (device.ModelInfo.IsGRXLegacyDevice() || device.IsAlisseKeypad)
            {
                result = false;
            }
            else
            {
                // This change is currently only applicable for RA2Select, Caseta, Legacy Keypad.
                result = !device.IsHomeownerKeypad && device is ControlStationDeviceModelView ? 
                    device.IsGrafikTHybridKeypad || !device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsGrafikT() : 
                    true;
            }

            return result;
        }

        /// <summary>
        /// Emits one DeviceNode per control station device, choosing the model number slot, ordered
        /// flag and AddButtonKitNode by keypad kind, then adds button kit nodes when the device
        /// supports a faceplate.
        /// </summary>
        private static void GenrateControlStationDeviceNode(AreaModelView areaModelView, ControlStationDeviceModelView csdModelView)
        {
            ControlStationModelView parentControlStation = (ControlStationModelView)csdModelView.ParentModelView;
            EngravingManager.DeviceNode controlStationDevice;
            // Faceplate and button kit generation require a device that is not a custom QS keypad,
            // not a hybrid keypad and has engraving support; the flag also goes into every
            // DeviceNode call except the DALI control mount branch, which passes false.
            bool devideSupportsFaceplate = !csdModelView.IsCustomQSKeypad &&
                                           !csdModelView.IsGrafikTHybridKeypad && csdModelView.IsEngravingSupported;
            if (csdModelView.IsPalladiomKeypad)
            {
                // For Palladiom the fourth argument changes with the style: EngravingEgr passes
                // the button kit model number and clears AddButtonKitNode,
                // HardwareOrSvgNoWallplateLabel passes BelridorModelNumber with the ordered flag,
                // and any other style passes BelridorModelNumber without an ordered flag.
                if (csdModelView.EngravingOrderStyle == EngravingOrderStyle.EngravingEgr)
                {
                    controlStationDevice = EngravingManager.DeviceNode.Create(csdModelView.Name,
                        csdModelView.ModelNumber, csdModelView.GangPosition, csdModelView.ButtonKitModelNumber, false,
                        areaModelView.ParentAreaModelView.FullPathWithoutRootArea, areaModelView.Name,
                        parentControlStation.Name, csdModelView.Id, devideSupportsFaceplate, true,
                        GerOrderedTagValueForButtonKitAndDevice(csdModelView));
                    // AddButtonKitNode is set after Create, so it overrides whatever default the
                    // node starts with; the two HardwareOrSvg branches leave that default
                    // untouched.
                    controlStationDevice.AddButtonKitNode = false;
                }
                else if (csdModelView.EngravingOrderStyle == EngravingOrderStyle.HardwareOrSvgNoWallplateLabel)
                {
                    controlStationDevice = EngravingManager.DeviceNode.Create(csdModelView.Name, csdModelView.ModelNumber, csdModelView.GangPosition, csdModelView.BelridorModelNumber, false,
                        areaModelView.ParentAreaModelView.FullPathWithoutRootArea, areaModelView.Name, parentControlStation.Name, csdModelView.Id, devideSupportsFaceplate, true,
                        GerOrderedTagValueForButtonKitAndDevice(csdModelView));
                }
                else
                {
                    controlStationDevice = EngravingManager.DeviceNode.Create(csdModelView.Name, csdModelView.ModelNumber, csdModelView.GangPosition, csdModelView.BelridorModelNumber, false,
                        areaModelView.ParentAreaModelView.FullPathWithoutRootArea, areaModelView.Name, parentControlStation.Name, csdModelView.Id, devideSupportsFaceplate, true, false);
                }
            }
            else if(csdModelView.DeviceClassType == DeviceClass.DaliControlMount)
            {
                // DALI control mounts never take a faceplate, and the last two flags are passed as
                // false as well, so no button kit nodes follow for them.
                controlStationDevice = EngravingManager.DeviceNode.Create(csdModelView.Name, csdModelView.ModelNumber, csdModelView.GangPosition, csdModelView.BelridorModelNumber, false,
                        areaModelView.ParentAreaModelView.FullPathWithoutRootArea, areaModelView.Name, parentControlStation.Name, csdModelView.Id, false, true, false, false);
            }
            else if (csdModelView.Is4BPico && csdModelView.ModelInfo.Is4ButtonEngravable)
            {
                // Engravable 4-button Picos pass the ordered flag and clear AddButtonKitNode;
                // their buttons still go through GenrateButtonKitNode below when
                // devideSupportsFaceplate is true.
                controlStationDevice = EngravingManager.DeviceNode.Create(csdModelView.Name, csdModelView.ModelNumber, csdModelView.GangPosition, csdModelView.BelridorModelNumber, false,
                                                 areaModelView.ParentAreaModelView.FullPathWithoutRootArea, areaModelView.Name, parentControlStation.Name, csdModelView.Id,
                                                 devideSupportsFaceplate, true, GerOrderedTagValueForButtonKitAndDevice(csdModelView));
                controlStationDevice.AddButtonKitNode = false;
            }
            else
            {
                // For grafikUQ- Quantum Esthetic and Grafik-UQ_MP hashedModelNumber is removed. This decission was taken cause for grafikT concept hashed link(new updated) belong to different type
                // and old working link cannot be used. All these Hash link are vector link.
                string hashedModelNumber = csdModelView.IsRFDartKeypad && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS() ? string.Empty : csdModelView.ModelNumber;
                // The fourth argument is empty for RF dart keypads in products where
                // IsQuantumOrStandAloneQS holds, and the plain model number in every other case.
                controlStationDevice = EngravingManager.DeviceNode.Create(csdModelView.Name, csdModelView.ModelNumber, csdModelView.GangPosition, hashedModelNumber, false,
                areaModelView.ParentAreaModelView.FullPathWithoutRootArea, areaModelView.Name, parentControlStation.Name, csdModelView.Id, devideSupportsFaceplate, true, false);
                // AddButtonKitNode is true except for 4-button engravable models, which reach this
                // branch when Is4BPico is false.
                controlStationDevice.AddButtonKitNode = !csdModelView.ModelInfo.Is4ButtonEngravable;
            }

            // Generate ButtonKit node
            if (devideSupportsFaceplate)
            {
                // Generate QS Grafik-T Keypad(with Multiple Button Kit) Node
                if (csdModelView.ControlStationDeviceInfo.ControlStationDeviceType.IsMultipleButtonKitSupported())
                {
                    // Multi button-kit device types emit one kit per child group that is valid and
                    // has ButtonKitInfo; groups failing either check are skipped without any node.
                    foreach (var childButtonGroup in csdModelView.ChildButtonGroupModelViewCollection)
                    {
                        if (childButtonGroup.IsValid && childButtonGroup.ButtonKitInfo != null)
                        {
                            GenrateButtonKitNode(csdModelView, controlStationDevice, childButtonGroup);
                        }
                    }
                }
                // Generate other Control Station Device with ButtonKit Node
                else if (csdModelView.ChildButtonGroupModelViewCollection.Count > 0 && csdModelView.ChildButtonGroupModelViewCollection[0].IsValid)
                {
                    // Single-kit devices need at least one child group and a valid first group;
                    // the ordered flag is recomputed from the device rather than read back from
                    // the DeviceNode.
                    GenrateButtonKitNode(csdModelView, controlStationDevice, GerOrderedTagValueForButtonKitAndDevice(csdModelView));
                }
            }
        }

        /// <summary>
        /// Generate Wallplate node
        /// </summary>
        /// <param name="csdModelView"></param>
        /// <param name="controlStationModelView"></param>
        private static void GenrateWallplateNode(ControlStationDeviceModelView csdModelView,
            ControlStationModelView controlStationModelView, EngravingManager.ControlStationNode controlStation)
        {
            // The pattern is non-greedy, so each parenthesised segment is removed on its own; for
            // example "AB(C)D(E)" becomes "ABD" rather than "AB".
            Regex regex = new Regex(@"\(.*?\)");
            string modelNumber = regex.Replace(controlStationModelView.BelridorModelNumber, string.Empty);

            // For CB Grafik - CSD Mount Type will be default. The CSD will not have graphik-eye so its difficult to hardcode
            // in different place hence for CB Grafik.
            if (string.IsNullOrWhiteSpace(modelNumber) && csdModelView.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.Grafik)
            {
                // Only when stripping leaves nothing does a Grafik family device fall back to the
                // grafik-eye number; that fallback may itself be empty, which
                // IsFaceplateNodeSupported accepts for this family.
                modelNumber = controlStationModelView.BelridorModelNumberForGrafikEyeFamilyIrrespectiveOfColorAndEngraving;
            }

            // Returning here writes no wallplate node and no wallplate engraving for the station,
            // while its device nodes are still emitted by the caller.
            if (!IsFaceplateNodeSupported(csdModelView, modelNumber, controlStationModelView))
            {
                return;
            }

            // logic to the Hybrid faceplate to be considered as split as needed.
            bool isSplit = controlStationModelView.DeviceModelViewCollection.Any(device => device.IsGrafikTHybridKeypad) ||
                           controlStationModelView.FaceplateEngravingsData.Count() > 0;

            // Split is true when any device in the station is a hybrid keypad or faceplate
            // engraving data exists; the ordered flag needs the faceplate ordered for engraving
            // and no custom faceplate. The gang position is formatted with the invariant culture.
            EngravingManager.WallplateNode wallplateNode = EngravingManager.WallplateNode.Create(controlStation,
                csdModelView.GangPosition.ToString(CultureInfo.InvariantCulture), modelNumber, false,
                isSplit, controlStationModelView.IsFaceplateOrderedForEngraving && !controlStationModelView.IsControlStationHavingCustomFaceplate);

            // Generate Physical Engraving above button if physical engraving slot engraving data is present
            // It will be having highest priority
            if (controlStationModelView.EngravingPositionModelViewCollection.Count() > 0)
            {
                // Station-level engraving positions take priority; when at least one exists, the
                // hybrid keypad button text below is never read for the wallplate.
                foreach (var engravingPosition in controlStationModelView.EngravingPositionModelViewCollection)
                {
                    var fontAlignment = engravingPosition.EngravingStyleModelView.FontAlignment;

                   
                    // Slots numbered below FaceplateEngravingSlotNumberAfterTopPositions are
                    // forced to centered, but only when the station supports engraving below
                    // buttons; every other slot keeps the alignment from its style.
                    if(engravingPosition.EngravingSlotNumber < ControlStation.FaceplateEngravingSlotNumberAfterTopPositions && controlStationModelView.IsFaceplateEngravingBelowButtonSupported)
                    {
                        fontAlignment = EngravingJustifications.Center;
                    }

                    // Wallplate slots use their style's font size with FONT_NAME, and the mirror
                    // value always comes from the first device passed in, not from whichever
                    // device the slot belongs to.
                    InitializeEngravingDetailInformation(engravingPosition.UserEngravedText, engravingPosition, wallplateNode,
                        engravingPosition.EngravingSlotNumber, fontAlignment, (float)engravingPosition.EngravingStyleModelView.FontSize, FONT_NAME, GetMirrorTagValue(csdModelView));
                }
            }
            //For Palladiom, if Physical engraving information is not available, read below button's engraving information if Wallplate flag is set true in SCP.
            else if (controlStationModelView.DeviceModelViewCollection.Any(device => device.IsGrafikTHybridKeypad))
            {
                // Fallback for hybrid stations: each device's button engravings are copied onto
                // the wallplate. The foreach performs a cast, so every device in the collection
                // must be a ControlStationDeviceModelView or InvalidCastException is thrown.
                foreach (ControlStationDeviceModelView csdModel in controlStationModelView.DeviceModelViewCollection)
                {
                    // Generate Standard Keypad Engraving if the still Engraving information is not suppplied.
                    if (csdModel.ChildButtonGroupModelViewCollection.Count() > 0)
                    {
                        foreach (ButtonGroupModelView buttonGroupModelView in csdModel.ChildButtonGroupModelViewCollection)
                        {
                            // Raise/lower is decided once per group and only changes the icon font
                            // lookup, not the text font.
                            bool isRaiseLower = IsRaiseLower(csdModel, buttonGroupModelView);
                            foreach (KeypadButtonModelView keypadButtonModelView in buttonGroupModelView.KeypadButtonModelViewCollection)
                            {
                                // Only the first engraving position of each button is used;
                                // buttons without one contribute nothing to the wallplate.
                                EngravingPositionModelView engravingPositionModelView = keypadButtonModelView.FirstEngravingPositionModelView;
                                if (engravingPositionModelView != null)
                                {
                                    // Number of buttons in the group with valid engraving options;
                                    // it feeds the font helper, so the same font size can resolve
                                    // to different font names in groups with different counts.
                                    int engravingTextCount = buttonGroupModelView.KeypadButtonModelViewCollection.Count(b => b.IsButtonEngravingOptionsValid);
                                    // Two lookups with the same colour, size, count and option but
                                    // different last two arguments give separate text and icon
                                    // font names.
                                    string engravingFontName = PalladiomEngravingFontHelper.Instance.GetEngravingFont(csdModel.ColorFinish, engravingPositionModelView.EngravingStyleModelView.FontSize, engravingTextCount, keypadButtonModelView.ButtonEngravingOption, false, true);
                                    string iconEngravingFontName = PalladiomEngravingFontHelper.Instance.GetEngravingFont(csdModel.ColorFinish, engravingPositionModelView.EngravingStyleModelView.FontSize, engravingTextCount, keypadButtonModelView.ButtonEngravingOption, isRaiseLower, false);

                                    string iconText = string.Empty;
                                    List<string> engravingTextList = new List<string>();
                                    if (engravingPositionModelView.IconCharacter.HasValue)
                                    {
                                        // The icon code is cast to int to key the map; for example
                                        // code 10 yields "0", and a code with no entry makes the
                                        // indexer throw KeyNotFoundException.
                                        iconText = IconCodeToBelridorFontCharacterMap[(int)engravingPositionModelView.IconCharacter.Value];
                                    }

                                    // Window.HorizontalAlignment does not support stretch because of which we need to add a new enum.
                                    HorizontalAlignment iconEngravingAlignment = EGRManagerUtility.GetIconEngravingAlignment(engravingPositionModelView.EngravingStyleModelView.FontAlignment, keypadButtonModelView.ButtonEngravingOption);
                                    // Text Alignment for wallplate engraving.
                                    HorizontalAlignment textAlignment = EGRManagerUtility.GetTextAlignment(engravingPositionModelView.EngravingStyleModelView.FontAlignment);

                                    // Only the two-line options fill the text list; for any other
                                    // option the list stays empty and only an icon, if present, is
                                    // emitted for this position.
                                    if (keypadButtonModelView.ButtonEngravingOption == ButtonEngravingOption.Text1Text2 || keypadButtonModelView.ButtonEngravingOption == ButtonEngravingOption.Text1IconText2)
                                    {
                                        engravingTextList = new List<string> { keypadButtonModelView.UserEngravedText, keypadButtonModelView.EngravingText2 };
                                    }

                                    // The eleven-argument overload is called directly, so the
                                    // helper's font names and the computed alignments are used
                                    // instead of the default icon font choice of the
                                    // eight-argument path.
                                    InitializeEngravingDetailInformation(engravingTextList, engravingPositionModelView, wallplateNode, engravingPositionModelView.EngravingSlotNumber,
                                        (float)engravingPositionModelView.EngravingStyleModelView.FontSize, engravingFontName, GetMirrorTagValue(csdModelView), iconEngravingFontName, iconText, iconEngravingAlignment, textAlignment);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one button in the group is a raise/lower button on a Palladiom
        /// keypad; for any other keypad, or an empty group, the result is false.
        /// </summary>
        private static bool IsRaiseLower(ControlStationDeviceModelView csdModelView, ButtonGroupModelView buttonGroupModelView)
        {
            bool isRaiseLower = false;
            foreach (KeypadButtonModelView keypadButthonModelView in buttonGroupModelView.KeypadButtonModelViewCollection)
            {
                if (csdModelView.IsPalladiomKeypad && keypadButthonModelView.IsSeeTouchRaiseLowerButton)
                {
                    isRaiseLower = true;
                    break;
                }
            }
            return isRaiseLower;

        }

        /// <summary>
        /// Gets the Mirror Tag Value
        /// </summary>
        /// <param name="csdModelView"></param>
        /// <returns></returns>
        private static string GetMirrorTagValue(ControlStationDeviceModelView csdModelView)
        {
            // bool.FalseString yields "False"; Palladiom keypads return
            // IsGlassFaceplate.ToString(), so "True" or "False", and every other device always
            // gets "False".
            string mirrorString = bool.FalseString;
            if (csdModelView.IsPalladiomKeypad)
            {
                //For Palladiom Keypad Glass Faceplate - Mirror Tag Value is TRUE
                mirrorString = csdModelView.IsGlassFaceplate.ToString();
            }

            return mirrorString;
        }

        /// <summary>
        /// Returns Order to Engraving Inforamtion for ButtonKit and Dervive device
        /// </summary>
        /// <param name="csdModelView"></param>
        private static bool GerOrderedTagValueForButtonKitAndDevice(ControlStationDeviceModelView csdModelView)
        {
            // This will set the ordered field value to false for painted/custom color devices which supports standard personalization
            if(csdModelView.IsDeviceOrderedForEngraving.HasValue)
            {
                // A null or false IsDeviceOrderedForEngraving gives false; true gives the negation
                // of standard personalization support, so an ordered device whose class supports
                // standard personalization still reports false.
                if (csdModelView.IsDeviceOrderedForEngraving.Value)
                {
                    return !csdModelView.DeviceClassType.IsStandardPersonalizationSupported();
                }
            }
            return false;
        }

        /// <summary>
        /// Generate ButtonKit node for Control Station Device which supports Multiple ButtonKit.

        /// </summary>
        /// <param name="csdModelView"></param>
        /// <param name="controlStationDevice"></param>
        private static void GenrateButtonKitNode(ControlStationDeviceModelView csdModelView, EngravingManager.DeviceNode controlStationDevice, ButtonGroupModelView buttonGroupModelView)
        {
            // The kit number is computed from the faceplate system info, the group's kit info, its
            // engraved state and the device's button color.
            string hashButtonKitDesign = FaceplateCalculator.GetButtonKitModelNumber(csdModelView.ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo, buttonGroupModelView.ButtonKitInfo, buttonGroupModelView.IsEngraved, csdModelView.ButtonColor);
            // resolution of Button kit goes inside the Device so Ordered (Button kit engraving is considered) flag needs to be set true to perform the calculation. 
            EngravingManager.ButtonKitNode buttonKitNode = EngravingManager.ButtonKitNode.Create(controlStationDevice, buttonGroupModelView.ButtonGroup.ButtonGroupNumber.ToString(), hashButtonKitDesign, true, true,
                buttonGroupModelView.IsOrderedForEngraving && !csdModelView.DeviceClassType.IsStandardPersonalizationSupported(), csdModelView.DeviceClassType, csdModelView.PersonalizationId);
            // isQSG is true on this path, so button numbers inside these kits are reduced modulo 5
            // before being written.
            AddButtonInfoToButtonKit(csdModelView, buttonKitNode, buttonGroupModelView, true);
        }
        /// <summary>
        /// Generate ButtonKit node for Control Station Device which does NOT support Multiple ButtonKit (SeeTouch/Palladiom)

        /// </summary>
        /// <param name="csdModelView"></param>
        /// <param name="controlStationDevice"></param>
        /// <param name="isOrdered"></param>
        private static void GenrateButtonKitNode(ControlStationDeviceModelView csdModelView, EngravingManager.DeviceNode controlStationDevice, bool isOrdered)
        {
            // Stays null for post-defined Palladiom keypads until the loop below creates one kit
            // per child group.
            EngravingManager.ButtonKitNode buttonKitNode = null;
            ControlStationDevice deviceDomainObject = csdModelView.DomainObject as ControlStationDevice;
            // The device-level kit number serves the single kit; post-defined Palladiom keypads
            // overwrite it with each group's own number inside the loop.
            string buttonKitModelNumber = deviceDomainObject.GetButtonKitNumber();
            if (!csdModelView.IsPostDefinedPalladiomKeypad)
            {
                // One kit, numbered by gang position, receives the buttons of every child group in
                // the loop below.
                buttonKitNode = EngravingManager.ButtonKitNode.Create(controlStationDevice, csdModelView.GangPosition.ToString(), buttonKitModelNumber, true, true, isOrdered,
                    deviceDomainObject.DeviceClassType, csdModelView.PersonalizationId);
            }
            
            foreach (ButtonGroupModelView childButtonGroup in csdModelView.ChildButtonGroupModelViewCollection)
            {
                if (csdModelView.IsPostDefinedPalladiomKeypad)
                {
                    // MultipleButtonkits in Palladiom
                    buttonKitModelNumber = childButtonGroup.ButtonKitModelNumber;
                    // With more than one group each kit is numbered by the group's ButtonNumber();
                    // with a single group the gang position is used, matching the numbering of the
                    // single-kit case.
                    uint buttonNumber = csdModelView.ChildButtonGroupModelViewCollection.Count > 1 ? childButtonGroup.ButtonNumber() : csdModelView.GangPosition;
                    buttonKitNode = EngravingManager.ButtonKitNode.Create(controlStationDevice, buttonNumber.ToString(), buttonKitModelNumber, true, true, isOrdered,
                    deviceDomainObject.DeviceClassType, csdModelView.PersonalizationId);
                }

                // Uses the non-QSG overload, so button numbers keep their raw values, and each
                // group's buttons go into the kit current at that point.
                AddButtonInfoToButtonKit(csdModelView, buttonKitNode, childButtonGroup);
            }
        }

        /// <summary>
        /// Add button Information such as Engraving text to Button Kit.
        /// </summary>
        /// <param name="csdModelView"></param>
        /// <param name="buttonKitNode"></param>
        /// <param name="buttonGroupModelView"></param>
        private static void AddButtonInfoToButtonKit(ControlStationDeviceModelView csdModelView, EngravingManager.ButtonKitNode buttonKitNode, ButtonGroupModelView buttonGroupModelView)
        {
            // Delegates with isQSG false; the multi button-kit path calls the four-argument
            // overload with true directly.
            AddButtonInfoToButtonKit(csdModelView, buttonKitNode, buttonGroupModelView, false);
        }


        /// <summary>
        /// Add button Information such as Engraving text to Button Kit.
        /// </summary>
        /// <param name="csdModelView"></param>
        /// <param name="buttonKitNode"></param>
        /// <param name="buttonGroupModelView"></param>
        private static void AddButtonInfoToButtonKit(ControlStationDeviceModelView csdModelView, EngravingManager.ButtonKitNode buttonKitNode, ButtonGroupModelView buttonGroupModelView, bool isQSG)
        {
            // Icon codes and alignments already placed in this group, in button order; it is
            // handed to GetValidChevronChar when a chevron comes up, and non-chevron icons are
            // appended to it here.
            List<KeyValuePair<char, HorizontalAlignment>> usedIconAndAlignment = new();
            bool isRaiseLower = IsRaiseLower(csdModelView, buttonGroupModelView);
            foreach (var keypadButtonModelView in buttonGroupModelView.KeypadButtonModelViewCollection)
            {
                // Raise/lower buttons on Palladiom keypads are skipped entirely; every button of
                // any other device is emitted.
                if (!csdModelView.IsPalladiomKeypad || !keypadButtonModelView.IsSeeTouchRaiseLowerButton)
                {
                    EngravingPositionModelView engravingPositionModelView = null;
                    EngravingJustifications fontAlignment = EngravingJustifications.Center;
                    // A button with no engraving position takes its alignment from the device's
                    // style, and engravingPositionModelView stays null for the branches below.
                    if (keypadButtonModelView.EngravingPositionModelViewCollection.Count > 0)
                    {
                        engravingPositionModelView = keypadButtonModelView.EngravingPositionModelViewCollection[0];
                        fontAlignment = engravingPositionModelView.EngravingStyleModelView.FontAlignment;
                    }
                    else
                    {
                        fontAlignment = csdModelView.EngravingStyleModelView.FontAlignment;
                    }

                    string engravingText = keypadButtonModelView.UserEngravedText;
                    uint buttonNumber = keypadButtonModelView.ButtonNumber;
                    if (isQSG)
                    {
                        // Worked example: buttons 1 to 4 keep their number, button 5 becomes 0,
                        // button 7 becomes 2 and button 10 becomes 0.
                        buttonNumber = buttonNumber % 5;
                    }

                    // 4-button engravable models use the position's own font type name, with the
                    // icons font type replaced by a localized name from the I18N manager; this
                    // branch reads the position directly, so every such button needs an engraving
                    // position.
                    if (csdModelView.ModelInfo.Is4ButtonEngravable)
                    {
                        // For 4B Pico
                        string engravingFontType = engravingPositionModelView.EngravingStyleModelView.FontType.ToString();
                        if (engravingPositionModelView.EngravingStyleModelView.FontType == EngravingFont.BelridorIcons)
                        {
                            engravingFontType = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.BelridorModelsIcons);
                        }
                        // Same eight-argument path as ordinary buttons, but with the style's font
                        // size and font type instead of FONT_SIZE and FONT_NAME.
                        InitializeEngravingDetailInformation(engravingText, engravingPositionModelView, buttonKitNode, buttonNumber, fontAlignment,
                           (float)engravingPositionModelView.EngravingStyleModelView.FontSize, engravingFontType, GetMirrorTagValue(csdModelView));
                    }
                    else if (csdModelView.IsPalladiomKeypad)
                    {
                        // For Palladiom
                        EngravingStyleModelView esModelview = null;
                        // The style comes from the button's position when there is one, otherwise
                        // from the ancestor control station device's style.
                        if(engravingPositionModelView != null)
                        {
                            esModelview = engravingPositionModelView.EngravingStyleModelView;
                        }
                        else
                        {
                            esModelview = (keypadButtonModelView.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView).EngravingStyleModelView;
                        }
                        List<string> engravingTextList = new List<string>();
                        int engravingTextCount = buttonGroupModelView.KeypadButtonModelViewCollection.Count(b => b.IsButtonEngravingOptionsValid);
                        string engravingFontName = PalladiomEngravingFontHelper.Instance.GetEngravingFont(csdModelView.ColorFinish, esModelview.FontSize, engravingTextCount, keypadButtonModelView.ButtonEngravingOption, false, true);
                        string iconEngravingFontName = PalladiomEngravingFontHelper.Instance.GetEngravingFont(csdModelView.ColorFinish, esModelview.FontSize, engravingTextCount, keypadButtonModelView.ButtonEngravingOption, isRaiseLower, false);

                        HorizontalAlignment textAlignment = EGRManagerUtility.GetTextAlignment(fontAlignment);
                        // Left is only a placeholder for buttons without an icon, since no icon
                        // node is written when the position has no icon code.
                        HorizontalAlignment iconEngravingAlignment = HorizontalAlignment.Left;
                        string iconText = string.Empty;
                        if (engravingPositionModelView != null)
                        {
                            if (engravingPositionModelView.IconCharacter.HasValue)
                            {
                                // The alignment is computed by the helper only for buttons that
                                // carry an icon code.
                                iconEngravingAlignment = EGRManagerUtility.GetIconEngravingHorizontalAlignmentForPalladiom(engravingPositionModelView);

                                // For chevron, we need to get the Char. This conversion takes place for different size adnd alignment of chevrons.
                                if (EGRManagerUtility.IsRaiseLowerChevron(engravingPositionModelView.IconCharacter.Value))
                                {
                                    // Chevron codes are resolved by GetValidChevronChar from the
                                    // code, its alignment and the icons already used in this
                                    // group, instead of through the code map.
                                    iconText = EGRManagerUtility.GetValidChevronChar(
                                        new KeyValuePair<char, HorizontalAlignment>(engravingPositionModelView.IconCharacter.Value, iconEngravingAlignment),
                                        usedIconAndAlignment);
                                }
                                else
                                {
                                    iconText = IconCodeToBelridorFontCharacterMap[(int)engravingPositionModelView.IconCharacter.Value];
                                    // Recording the pair lets chevrons later in this group take
                                    // this icon and its alignment into account.
                                    usedIconAndAlignment.Add(new KeyValuePair<char, HorizontalAlignment>(engravingPositionModelView.IconCharacter.Value, iconEngravingAlignment));
                                }
                            }
                        }

                        // Only the two-line options fill the text list; any other option leaves it
                        // empty, and only an icon can be written for the button.
                        if (keypadButtonModelView.ButtonEngravingOption == ButtonEngravingOption.Text1Text2 || keypadButtonModelView.ButtonEngravingOption == ButtonEngravingOption.Text1IconText2)
                        {
                            // If Text content position is Top, only Text1 data is sent.
                            // If Text content position is Bottom, text1 and text2 data is sent.
                            if (engravingPositionModelView.ContentPosition == EngravingContentPosition.Top && string.IsNullOrEmpty(keypadButtonModelView.EngravingText2))
                            {
                                // Example: Top with an empty EngravingText2 sends one line;
                                // Top with a second line, or any other content position, sends
                                // both lines in order.
                                engravingTextList = new List<string> { keypadButtonModelView.UserEngravedText };
                            }
                            else
                            {
                                engravingTextList = new List<string> { keypadButtonModelView.UserEngravedText, keypadButtonModelView.EngravingText2 };
                            }
                        }

                        // Palladiom buttons always go through the eleven-argument overload, so the
                        // helper's icon font name replaces ICON_FONT_NAME and
                        // PICO4B_ICON_FONT_NAME.
                        InitializeEngravingDetailInformation(engravingTextList, engravingPositionModelView, buttonKitNode, buttonNumber,
                            (float)esModelview.FontSize, engravingFontName, GetMirrorTagValue(csdModelView), iconEngravingFontName, iconText, iconEngravingAlignment, textAlignment);
                    }
                    else
                    {
                        // For normal Physical engraving slots
                        InitializeEngravingDetailInformation(engravingText, engravingPositionModelView, buttonKitNode, buttonNumber, fontAlignment,
                            FONT_SIZE, FONT_NAME, GetMirrorTagValue(csdModelView));
                    }
                }
            }
        }


        /// <summary>
        /// Sets the Engraving detail information with default button and default alignment
        /// </summary>
        /// <param name="engravingTextCollection"></param>
        /// <param name="engravingPosition"></param>
        /// <param name="parentNode"></param>
        /// <param name="position"></param>
        /// <param name="fontAlignment"></param>
        /// <param name="fontSize"></param>
        /// <param name="fontType"></param>
        private static void InitializeEngravingDetailInformation(string engravingTextCollection, EngravingPositionModelView engravingPosition,
            EngravingManager.BaseObjectNode parentNode, uint position, EngravingJustifications fontAlignment, float fontSize, string fontType, string mirror)
        {
            // Wraps one string in a one-element list, so exactly one text info node is produced
            // even when the text is null or empty.
            InitializeEngravingDetailInformation(new List<string> { engravingTextCollection }, engravingPosition, parentNode, position, fontAlignment, fontSize, fontType, mirror);
        }




        /// <summary>
        /// Sets the Engraving detail information with default button and default alignment
        /// </summary>
        /// <param name="engravingTextCollection"></param>
        /// <param name="engravingPosition"></param>
        /// <param name="parentNode"></param>
        /// <param name="position"></param>
        /// <param name="fontAlignment"></param>
        /// <param name="fontSize"></param>
        /// <param name="fontType"></param>
        private static void InitializeEngravingDetailInformation(List<string> engravingTextCollection, EngravingPositionModelView engravingPosition,
            EngravingManager.BaseObjectNode parentNode, uint position, EngravingJustifications fontAlignment, float fontSize, string fontType, string mirror)
        {
            // Derives the icon font, glyph and both alignments from the position and justification
            // alone, then hands them to the eleven-argument overload.
            string iconFontName = string.Empty;
            string iconText = string.Empty;
            HorizontalAlignment textHorizontalAlignment = EGRManagerUtility.GetTextAlignment(fontAlignment);
            HorizontalAlignment iconHorizontalAlignment = HorizontalAlignment.Left;

            // The icon is placed opposite the text: Right-aligned text gives a Left icon
            // alignment, and every other text alignment gives Right.
            if (textHorizontalAlignment != HorizontalAlignment.Right)
            {
                iconHorizontalAlignment = HorizontalAlignment.Right;
            }

            // With a null position or no icon code, iconFontName and iconText stay empty and the
            // later overload writes no icon node.
            if (engravingPosition != null)
            {
                if (engravingPosition.IconCharacter.HasValue)
                {
                    if (EngravingIconTypes.In4BPicoNewIconGroup(engravingPosition.IconCharacter.Value))
                    {
                        iconFontName = PICO4B_ICON_FONT_NAME;
                    }
                    else
                    {
                        iconFontName = ICON_FONT_NAME;
                    }

                    // Worked example: code 10 gives "0" and code 36 gives a backslash; a code with
                    // no entry in the map throws KeyNotFoundException.
                    iconText = IconCodeToBelridorFontCharacterMap[(int)engravingPosition.IconCharacter.Value];

                }
            }

            InitializeEngravingDetailInformation(engravingTextCollection, engravingPosition, parentNode, position, fontSize, fontType, mirror, iconFontName, iconText, iconHorizontalAlignment, textHorizontalAlignment);
        }

        /// <summary>
        /// Sets the Engraving detail Information with text or icon
        /// </summary>
        /// <param name="engravingPosition"></param>
        /// <param name="parentNode"></param>
        /// <param name="position"></param>
        /// <param name="style"></param>
        /// <param name="fontAlignment"></param>
        /// <param name="fontSize"></param>
        /// <param name="fontType"></param>
        private static void InitializeEngravingDetailInformation(List<string> engravingTextCollection, EngravingPositionModelView engravingPosition, EngravingManager.BaseObjectNode parentNode,
            uint position, float fontSize, string fontType, string mirror, string iconFontName, string iconText, HorizontalAlignment iconHorizontalAlignment, HorizontalAlignment textHorizontalAlignment)
        {
            // Collects the text nodes and at most one icon node for a single engraving position,
            // then attaches both collections to parentNode at the given position.
            EngravingManager.NodeObjectCollection<EngravingManager.EngravingTextInformationNode> engravingTextInformationCollection
                = new EngravingManager.NodeObjectCollection<EngravingManager.EngravingTextInformationNode>();

            EngravingManager.NodeObjectCollection<EngravingManager.EngravingIconInformationNode> engravingIconInformationCollection
                = new EngravingManager.NodeObjectCollection<EngravingManager.EngravingIconInformationNode>();


            // Each text line gets a zero-based index in list order, so two-line Palladiom text is
            // written as index 0 and 1; an empty list yields no text nodes at all.
            long index = 0;
            foreach (var engravingText in engravingTextCollection)
            {
                EngravingManager.EngravingTextInfoArgs engravingTextInformation = new EngravingManager.EngravingTextInfoArgs(engravingText, fontType, FONT_STYLE, string.Empty, FONT_VARIANT, fontSize, index++);

                // Every text line shares the same horizontal and vertical alignment, a vertical
                // orientation string, a 0 and the mirror value.
                EngravingManager.EngravingAlignmentArgs engravingAlignment = new EngravingManager.EngravingAlignmentArgs(textHorizontalAlignment, GetTextVerticalAlignment(engravingPosition), Orientation.Vertical.ToString(), 0, mirror);
                engravingTextInformationCollection.Add(EngravingManager.EngravingTextInformationNode.Create(engravingTextInformation, engravingAlignment));
            }

            // The icon node depends only on the position having an icon code; iconText and
            // iconFontName are written as given, empty or not.
            if (engravingPosition != null)
            {
                if (engravingPosition.IconCharacter.HasValue)
                {
                    // Placement alignment is Center unless the position is flagged
                    // IsPalladiomKeypadEngraving; the icon info always receives
                    // iconHorizontalAlignment as a string, so placement and info alignment can
                    // differ for other devices.
                    HorizontalAlignment iconAlignment = HorizontalAlignment.Center;
                    if (engravingPosition.IsPalladiomKeypadEngraving)
                    {
                        // take the alignment from settings.
                        iconAlignment = iconHorizontalAlignment;
                    }

                    // The icon size starts at the text size and is replaced by the device type's
                    // GetIconFontSize when the ancestor device, its model info and its device info
                    // are all present; otherwise the text size is kept.
                    float iconFontSize = fontSize;
                    var csd = engravingPosition.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
                    if (csd != null && csd.ModelInfo != null && csd.ModelInfo.ControlStationDeviceInfo != null)
                    {
                        iconFontSize = csd.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType.GetIconFontSize(fontSize);
                    }
                    EngravingManager.EngravingIconInfoArgs engravingIconInformation = new EngravingManager.EngravingIconInfoArgs(iconText, iconFontName, FONT_STYLE, string.Empty, FONT_VARIANT, iconFontSize, iconHorizontalAlignment.ToString());

                    EngravingManager.EngravingAlignmentArgs engravingAlignment = new EngravingManager.EngravingAlignmentArgs(iconAlignment, GetIconVerticalAlignment(engravingPosition), Orientation.Vertical.ToString(), 0, mirror);
                    engravingIconInformationCollection.Add(EngravingManager.EngravingIconInformationNode.Create(engravingIconInformation, engravingAlignment));
                }
            }

            // Both collections go into a single EngravingPosingNode at the position cast to int,
            // with the two literal 1 arguments fixed for every call.
            EngravingManager.EngravingPosingNode.Create(parentNode, (int)position, 1, 1, engravingTextInformationCollection, engravingIconInformationCollection);
        }

        /// <summary>
        /// Get Vertical Alignment for Text in Physical Engraving Position or Keypad button.
        /// </summary>
        /// <param name="engravingPosition"></param>
        private static EngravingManager.PhysicalEngravingVerticalAlignment GetTextVerticalAlignment(EngravingPositionModelView engravingPosition)
        {
            // Bottom is returned for a null position, a position with no control station device
            // ancestor, and every device that is neither Palladiom nor an engravable 4-button
            // Pico.
            var returnValue = EngravingManager.PhysicalEngravingVerticalAlignment.Bottom;
            if (engravingPosition == null)
            {
                return returnValue;
            }

            var controlStationDeviceMv = engravingPosition.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
            if (controlStationDeviceMv == null)
            {
                return returnValue;
            }

            if (controlStationDeviceMv.IsPalladiomKeypad)
            {
                // Palladiom text follows the mapping from the position's content position to a
                // vertical alignment.
                returnValue = engravingPosition.ContentPosition.GetVerticalAlignmentFromContentPosition();
            }
            else if (controlStationDeviceMv.Is4BPico && controlStationDeviceMv.ModelInfo.Is4ButtonEngravable)
            {
                returnValue = EngravingManager.PhysicalEngravingVerticalAlignment.Middle;
            }

            return returnValue;
        }

        /// <summary>
        /// Get Vertical Alignment for Icon in Physical Engraving Position or Keypad button.
        /// </summary>
        /// <param name="engravingPosition"></param>
        private static EngravingManager.PhysicalEngravingVerticalAlignment GetIconVerticalAlignment(EngravingPositionModelView engravingPosition)
        {
            // Mirrors GetTextVerticalAlignment, except that icon-only Palladiom buttons are
            // centered and two family-based cases follow the 4-button Pico case.
            var returnValue = EngravingManager.PhysicalEngravingVerticalAlignment.Bottom;
            if (engravingPosition == null)
            {
                return returnValue;
            }

            var controlStationDeviceMv = engravingPosition.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;
            if (controlStationDeviceMv == null)
            {
                return returnValue;
            }

            if (controlStationDeviceMv.IsPalladiomKeypad)
            {
                // Example: an IconOnly Palladiom button gives Middle, while a Text1IconText2
                // button follows its content position like its text does.
                returnValue = engravingPosition.ButtonEngravingOption == ButtonEngravingOption.IconOnly ? EngravingManager.PhysicalEngravingVerticalAlignment.Middle : engravingPosition.ContentPosition.GetVerticalAlignmentFromContentPosition();
            }
            else if (controlStationDeviceMv.Is4BPico && controlStationDeviceMv.ModelInfo.Is4ButtonEngravable)
            {
                returnValue = EngravingManager.PhysicalEngravingVerticalAlignment.Middle;
            }
            else if (controlStationDeviceMv.ModelInfo != null && controlStationDeviceMv.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.Pico)
            {
                // Pico family devices that are not engravable 4-button Picos also get Middle; the
                // family check reads only the first entry of FamilyCategoryInfoList.
                returnValue = EngravingManager.PhysicalEngravingVerticalAlignment.Middle;
            }
            else if (controlStationDeviceMv.ModelInfo != null && controlStationDeviceMv.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.LED)
            {
                // LED family icons are aligned to Top; later families in the list are never
                // consulted.
                returnValue = EngravingManager.PhysicalEngravingVerticalAlignment.Top;                
            }

            return returnValue;
        }

        /// <summary>
        /// Initializes the Engraving Order information.
        /// </summary>
        private static void InitializeEngravingOrderInformationForxmlGeneration(AreaModelView rootArea)
        {
            //Initialize Billing info
            if (ProjectModelView.GetInstance.EngravingOrderContactInfo != null)
            {
                // Without engraving order contact info none of the contact, billing or shipping
                // fields of ProjectNode are assigned, while the application, database and job site
                // fields below still are.
                BillingInformation billingInformation = ProjectModelView.GetInstance.EngravingOrderContactInfo.BillingInformation;
                ShippingInformation shippingInformation = ProjectModelView.GetInstance.EngravingOrderContactInfo.ShippingInfo;
                // The contact info object carries the designer contact fields itself, while
                // billing and shipping details come from its sub-objects.
                ContactInformation contactInformation = ProjectModelView.GetInstance.EngravingOrderContactInfo;

                //Design Contact Information
                EngravingManager.ProjectNode.CompanyName = contactInformation.Company;
                EngravingManager.ProjectNode.SystemDesignerName = contactInformation.ContactName;
                EngravingManager.ProjectNode.Email = contactInformation.EmailAddress;
                EngravingManager.ProjectNode.OfficePhone = contactInformation.PhoneNumber;
                EngravingManager.ProjectNode.Cellular = contactInformation.CellNumber;

                // Billing Information 
                EngravingManager.ProjectNode.AccountNumber = billingInformation.AccountNumber;

                EngravingManager.ProjectNode.PoNumber = billingInformation.PurchaseOrder;

                // Shipping Information
                EngravingManager.ProjectNode.DefaultShipTO = shippingInformation.IsUsingDefaultShippingAddress.ToString();
                //Start of Bug #397403. Gulliver.XML and egr file are populating same address even after selecting different shipping address
                EngravingManager.ProjectNode.ClientCompanyName = shippingInformation.CompanyName;
                EngravingManager.ProjectNode.ClientAddress1 = shippingInformation.AddressLine1;
                EngravingManager.ProjectNode.ClientAddress2 = shippingInformation.AddressLine2;

                //Need to handle here to avoid Null-Ref Exception.
                if (shippingInformation.City != null)
                {
                    // City, state and country are assigned only when present, so a missing one
                    // leaves that ProjectNode field unassigned; state and country contribute their
                    // Description text.
                    EngravingManager.ProjectNode.ClientCity = shippingInformation.City;
                }

                if (shippingInformation.State is not null)
                {
                    EngravingManager.ProjectNode.ClientState = shippingInformation.State.Description;
                }

                // The zip code is assigned without a check, even when it is null.
                EngravingManager.ProjectNode.ClientZipCode = shippingInformation.ZipPostalCode;

                if (shippingInformation.Country is not null)
                {
                    EngravingManager.ProjectNode.ClientCountry = shippingInformation.Country.Description;
                }

                //End of Bug #397403. Gulliver.XML and egr file are populating same address even after selecting different shipping address
                EngravingManager.ProjectNode.ShippingMethod = shippingInformation.ShippingMethod.ToString();
            }

            //Application and Database
            EngravingManager.ProjectNode.ApplicationName = GulliverConfiguration.Instance.ProductType.GetValueString();
            // The version is read from the entry assembly only outside test mode, so test output
            // carries no application version.
            if (!CoreInfrastructureUtilities.IsInTestMode)
            {
                EngravingManager.ProjectNode.ApplicationVersion = GulliverCoreConfiguration.Instance.GetEntryAssembly().GetName().Version.ToString();
            }
            // The project GUID in its default string format identifies the project database in the
            // file.
            EngravingManager.ProjectNode.DatabaseId = ProjectModelView.GetInstance.Guid.ToString();

            //We should make this constant instead of deriving it from assembly.
            //Assembly version cannot be used because customer can use any assembly version for their device. In our TCL, our assembly is 140.6.365
            //Schema version changes when schema gets updated (like EnclosureInformation tag added to EGR file which notify AE that its EGR file, not Legacy).
            //Below is the schema version (hexadecimal version of julian day)
            EngravingManager.ProjectNode.SchemaVersion = "5303389F";

            //Job Site Info
            LocationCityInfo locationCityInfo = ProjectModelView.GetInstance.LocationCityInfo;
            // Job site city, state and country are read through nested location infos without null
            // checks, so the project must have a location city whose state and country are set.
            EngravingManager.ProjectNode.JobLocationCity = locationCityInfo.Description;
            EngravingManager.ProjectNode.JobLocationState = locationCityInfo.LocationStateInfo.Description;
            EngravingManager.ProjectNode.JobLocationZipCode = string.Empty; // No zip code support for Job Site Location
            EngravingManager.ProjectNode.JobLocationCountry = locationCityInfo.LocationStateInfo.LocationCountryInfo.Description;
            EngravingManager.ProjectNode.Name = ProjectModelView.GetInstance.Name;


            // Total credits redeemed on engraving button kits under the root area, formatted with
            // the invariant culture so the number does not vary with locale.
            EngravingManager.ProjectNode.TotalCreditsRedeemed = rootArea.CreditsRedeemedOnEngravingDescendantButtonKits.ToString(CultureInfo.InvariantCulture);
        }

    }
}
