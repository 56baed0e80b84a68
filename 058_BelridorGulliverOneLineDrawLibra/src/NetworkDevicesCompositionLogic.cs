/*
 * Builds the network block of the one-line report for the selected network type and returns it as
 * a page component. GetBaseComponent first adds the cloud's model, header and description
 * placeholders. It then calls FilterSubComponentsAndAddTextReplacement, whose Add helpers read
 * licence, server, desktop and processor state from QuantumLicenseManager, append more
 * placeholders to the same list and collect sub-drawing names into
 * dxfConfiguration.RequiredSubComponents. With that list and those placeholders set, the block is
 * loaded, its base point is moved to bottom centre, and FillBlockAttributes turns the block's
 * named points into offsets from that base point for the decorator.
 */
using Belridor.Gulliver.DomainObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Text;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Report;
using Belridor.Gulliver.Infrastructure;
using WW.Cad.Model.Tables;


namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// This logic is responsible for generating the dictionaries for network devices block.
    /// </summary>
    class NetworkDevicesCompositionLogic : ControlIntentCompositionLogic
    {

        /// <summary>
        /// Placeholder tokens in the cloud drawing, replaced with the network header, the model
        /// number and the description text chosen in GetBaseComponent.
        /// </summary>
        private const string cloudHeader = "{CLH}";

        private const string modelNumber = "{model}";

        private const string cloudDescription = "{CLD}";

        /// <summary>
        /// Shared drawing helper used both to move the block base point and to read the block's
        /// named point data.
        /// </summary>
        IDxfDraw drawUtility = DxfDrawFactory.GetInstance();

        /// <summary>
        /// Default only; the constructor always overwrites it with the network type passed in.
        /// </summary>
        private NetworkType networkType = NetworkType.QuantumNetwrk;

        public NetworkDevicesCompositionLogic(IControlIntentItemDecorator controlIntentDecorator, NetworkType networkType, IDxfConfigurationProvider dxfConfigurationProvider)
            : base(controlIntentDecorator, dxfConfigurationProvider)
        {
            this.networkType = networkType;
        }
        /// <summary>
        /// Maps the network type to a block name and base page: ControlIntentNetwork gives
        /// "LGR-EO", CrestronNetwork gives "Limelight_Cloud", and every other type, including
        /// QuantumNetwrk and the PMS types, falls to "QS Cloud" with the "ControlIntentSource"
        /// page.
        /// </summary>
        protected override ReportBlockInfo GetBaseComponentName()
        {
            string blockName = string.Empty;
            string basePageNameName= string.Empty;
            switch (this.networkType)
            {
                case NetworkType.ControlIntentNetwork:
                    blockName = "LGR-EO";
                    basePageNameName = "ControlIntentSource";
                    break;
                case NetworkType.CrestronNetwork:
                    blockName = "Limelight_Cloud";
                    basePageNameName = "America_Limelight";
                    break;
                // MyRoom and QSOfflineNetworkWithPC are listed only for readability; they reach
                // the same branch as default.
                case NetworkType.MyRoom:
                case NetworkType.QSOfflineNetworkWithPC:
                default:
                    blockName = "QS Cloud"; //name of mentioned in OC cloud symbol
                    basePageNameName = "ControlIntentSource";
                    break;
            }
            // Stores the result in the inherited blockInfo field as well as returning it, so each
            // call refreshes that shared field.
            blockInfo = new ReportBlockInfo(blockName, basePageNameName);
            blockInfo.ReportBlockType = ReportBlockType.Part;
            return blockInfo;
        }
        public override IDxfPageComponent GetBaseComponent(IDxfPageModel model)
        {
            // Collects every text replacement for the block, both the cloud texts and those the
            // sub-component helpers add below. The leading integer repeats across helpers (many
            // use 0), so it is not unique within the list.
            List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder = new List<OneLineTextReplacementPlaceHolder>();
            // CrestronNetwork has no case here, so for that type no cloud text placeholders are
            // added.
            switch (this.networkType)
            {
                case NetworkType.ControlIntentNetwork:
                    // Control Intent cloud texts all come from localised strings in the report
                    // culture, uppercased before replacement.
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, NetworkDevicesCompositionLogic.modelNumber, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_LGR_EO_NETWORK_CLOUD_MODEL, ReportUtilities.ReportCultureInfo).ToUpper()));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(1, NetworkDevicesCompositionLogic.cloudHeader, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_LGR_EO_NETWORK_CLOUD_HEADER, ReportUtilities.ReportCultureInfo).ToUpper()));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(2, NetworkDevicesCompositionLogic.cloudDescription, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_LGR_EO_NETWORK_CLOUD_DESC, ReportUtilities.ReportCultureInfo).ToUpper()));
                    break;
                case NetworkType.QuantumNetwrk:
                    // The Quantum cloud uses the literal model "QS-LO", and its header and
                    // description strings receive the current system name as a format argument.
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, NetworkDevicesCompositionLogic.modelNumber, "QS-LO"));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(1, NetworkDevicesCompositionLogic.cloudHeader, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_QUANTUM_NETWORK_HEADER, ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName).ToUpper()));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(2, NetworkDevicesCompositionLogic.cloudDescription, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_QUANTUM_NETWORK_DESCRIPTION, ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName).ToUpper()));
                    break;
                case NetworkType.MyRoom:
                    // MyRoom, both PMS types and the offline type all show model "QS-EO". Only
                    // MyRoom also passes the system name into its strings.
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, NetworkDevicesCompositionLogic.modelNumber, "QS-EO"));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(1, NetworkDevicesCompositionLogic.cloudHeader, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_LGR_MYROOM_NETWORK_HEADER, ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName).ToUpper()));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(2, NetworkDevicesCompositionLogic.cloudDescription, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_LGR_MYROOM_NETWORK_DESCRIPTION, ReportUtilities.ReportCultureInfo, DomainObjectUtilities.CurrentSystemName).ToUpper()));
                    break;
                case NetworkType.PMSNetworkWithPC:
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, NetworkDevicesCompositionLogic.modelNumber, "QS-EO"));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(1, NetworkDevicesCompositionLogic.cloudHeader, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_LGR_PMS_NETWORK_HEADER, ReportUtilities.ReportCultureInfo).ToUpper()));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(2, NetworkDevicesCompositionLogic.cloudDescription, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_LGR_PMS_NETWORK_DESCRIPTION, ReportUtilities.ReportCultureInfo).ToUpper()));
                    break;
                case NetworkType.PMSNetworkWithoutPC:
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, NetworkDevicesCompositionLogic.modelNumber, "QS-EO"));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(1, NetworkDevicesCompositionLogic.cloudHeader, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_LGR_PMSWITHOUTPC_NETWORK_HEADER, ReportUtilities.ReportCultureInfo).ToUpper()));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(2, NetworkDevicesCompositionLogic.cloudDescription, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_LGR_PMSWITHOUTPC_NETWORK_DESCRIPTION, ReportUtilities.ReportCultureInfo).ToUpper()));
                    break;
                case NetworkType.QSOfflineNetworkWithPC:
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, NetworkDevicesCompositionLogic.modelNumber, "QS-EO"));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(1, NetworkDevicesCompositionLogic.cloudHeader, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_LGR_QS_OFFLINE_NETWORK_HEADER, ReportUtilities.ReportCultureInfo).ToUpper()));
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(2, NetworkDevicesCompositionLogic.cloudDescription, VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_REPORT_LGR_QS_OFFLINE_NETWORK_DESCRIPTION, ReportUtilities.ReportCultureInfo).ToUpper()));
                    break;
            }


            // Must run before GetComponentBlock: it appends the sub-drawing placeholders to this
            // same list and sets dxfConfiguration.RequiredSubComponents, which is in place before
            // the block is requested.
            FilterSubComponentsAndAddTextReplacement(textReplacementPlaceHolder);

            // GetBaseComponentName is called again here, which also resets blockInfo for this
            // build.
            var baseComponent = GetComponentBlock(model, GetBaseComponentName(), textReplacementPlaceHolder, false);
            // The base point is moved before FillBlockAttributes reads BasePoint, so the offsets
            // computed there are measured from the bottom centre of the symbol.
            drawUtility.ChangeBlockBasePoint(baseComponent, DxfBlockBasepointPositon.BottomCenter);
            FillBlockAttributes(baseComponent);
            return baseComponent;
        }

        /// <summary>
        /// Reads the block's named points and stores each as an offset from the block base point,
        /// then hands the dictionary to the decorator. A null or non-DxfBlock component leaves the
        /// dictionary empty. A decorator that is not a NetworkDeviceDecorator never receives it.
        /// </summary>
        private void FillBlockAttributes(IDxfPageComponent baseComponent)
        {
            Dictionary<string, System.Windows.Point> productAssuredAttributes = new Dictionary<string, System.Windows.Point>();
            if (baseComponent != null && baseComponent.Component is DxfBlock)
            {
                var basePoint = (baseComponent.Component as DxfBlock).BasePoint;
                System.Collections.Generic.IDictionary<string, System.Windows.Point> productLogoAttributes = drawUtility.ReadBlockPointData(baseComponent);
                foreach (string key in productLogoAttributes.Keys)
                {
                    // Keeps the first point seen for a key, so a repeated key cannot make Add
                    // throw.
                    if (!productAssuredAttributes.ContainsKey(key))
                    {
                        /* CAD coordinates system and translation manager co-ordinate system are different
                           So we need to find the difference and use it to update the network device block. 
                           The auto cad block base point is at bottom center of the symbol. But while translating the X,Y coordinates, 
                           we get the top left corner as the origin of CAD. This is happening only for NetworkDevicesBlocks. If Needed this can be moved to DXF PartBlockRebuilder 
                           so that in the future other networks with alignment blocks can be used without change. */
                        productAssuredAttributes.Add(key, new System.Windows.Point(productLogoAttributes[key].X - basePoint.X, productLogoAttributes[key].Y - basePoint.Y));
                    }
                }
            }

            // Only NetworkDeviceDecorator accepts the anchor points. For any other decorator the
            // computed offsets are discarded.
            if (controlIntentItemDecorator is Belridor.Gulliver.OneLineDrawLibrary.NetworkDeviceDecorator)
            {
                ((Belridor.Gulliver.OneLineDrawLibrary.NetworkDeviceDecorator)controlIntentItemDecorator).FillBlockAttributes(productAssuredAttributes);
            }
        }

        /// <summary>
        /// This method is used for filtering the required configurations based on the network type and add the place holders for modifying the tag values
        /// </summary>
        /// <param name="textReplacementPlaceHolder"></param>
        private void FilterSubComponentsAndAddTextReplacement(List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder)
        {
            // Names of the sub-drawings to show. Each helper adds at most one name, and only when
            // its condition holds, so an empty list hides all optional parts.
            List<string> requiredSubComponents = new List<string>();
            switch (this.networkType)
            {
                // Control Intent shows the PMS server and MyRoom-processor BACnet
                // (isQuantumNetwork false), plus the PMS, door-lock and HotSoS licence references.
                case NetworkType.ControlIntentNetwork:
                    {
                        AddServer(requiredSubComponents, textReplacementPlaceHolder, false);
                        AddBacNetReference(requiredSubComponents, textReplacementPlaceHolder, false);
                        AddPMSLicense(requiredSubComponents, textReplacementPlaceHolder);
                        AddDoorLockLicense(requiredSubComponents, textReplacementPlaceHolder);
                        AddHotSoSLicense(requiredSubComponents, textReplacementPlaceHolder);
                    }
                    break;
                // All Quantum-family types share one set: commercial server,
                // Quantum/Phoenix-processor BACnet, the PC, the GreenGlance licence and mobile
                // control.
                case NetworkType.QuantumNetwrk:
                case NetworkType.MyRoom:
                case NetworkType.PMSNetworkWithPC:
                case NetworkType.PMSNetworkWithoutPC:
                case NetworkType.QSOfflineNetworkWithPC:
                    {
                        AddServer(requiredSubComponents, textReplacementPlaceHolder, true);
                        AddBacNetReference(requiredSubComponents, textReplacementPlaceHolder, true);
                        AddDesktopOrPC(requiredSubComponents, textReplacementPlaceHolder);
                        AddGreenGlanceLicense(requiredSubComponents, textReplacementPlaceHolder);
                        AddMobileControlLicense(requiredSubComponents, textReplacementPlaceHolder);
                    }
                    break;
            }
            // A copy of the list replaces the configuration's list. For CrestronNetwork, or any
            // unlisted type, it is set to an empty list.
            dxfConfiguration.RequiredSubComponents = new List<string>(requiredSubComponents);
        }

        /// <summary>
        /// Method to add Desktop in qs network case
        /// </summary>
        /// <param name="subComponents"></param>
        /// <param name="textReplacementPlaceHolder"></param>
        private void AddDesktopOrPC(List<string> subComponents, List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder)
        {
            // Counts all PC desktops for the quantity text, while only the first one supplies the
            // model and description.
            int numberOfComputers = QuantumLicenseManager.Instance.GetAllPCDesktops().Count();
            EnclosureDevice enclosure = QuantumLicenseManager.Instance.GetAllPCDesktops().FirstOrDefault();// getting the first desktop as all the enclosures shall be of same model. We need but just 1 for our reference
            if (enclosure != null)
            {
                var desktop = (enclosure.BelridorParent as Enclosure);
                string partNumber = desktop.BelridorModelNumber;
                string description = desktop.Description;
                // Defaults to standalone when the hardware solution is not a DesktopModelSolution.
                // In that case the enclosure's own model number and description are used.
                bool isStandalonePC = true;
                if (desktop.HardwareModelSolution is DesktopModelSolution)
                {
                    var desktopInfo = (desktop.HardwareModelSolution as DesktopModelSolution);
                    partNumber = desktopInfo.ModelNumber;
                    description = desktopInfo.Description;
                    isStandalonePC = desktopInfo.DesktopType == DesktopType.Standalone;
                }
                // Builds "part (label count)". For example, part number P, a localised quantity
                // label L and two desktops give "P (L 2)", uppercased below.
                string modelNumberAndSystemMasters = string.Format("{0} ({1} {2})", partNumber,
                   BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BELRIDOR_I18N_QUANTITY_INFO,ReportUtilities.ReportCultureInfo),
                    numberOfComputers);

                // The note string shown above the model line depends on whether the desktop is
                // standalone.
                I18NStringKey noteStringKey;
                if (isStandalonePC)
                {
                    noteStringKey = I18NStringKey.PRODUCT_DESCRIPTION_SIGNOFF;
                }
                else
                {
                    noteStringKey = I18NStringKey.NETWORK_PC_WITH_NO_SIGNOFF;
                }

                // Order matters for GenerateFormattedText: the note line comes first, and the
                // model and quantity line is last, so it is always appended.
                List<OneLineItemDescriptionParameter> parameters = new List<OneLineItemDescriptionParameter>()
                {
                    new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(noteStringKey, ReportUtilities.ReportCultureInfo).ToUpper()),
                    new OneLineItemDescriptionParameter(modelNumberAndSystemMasters.ToUpper())
                };

                textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, "{PC_Text}", GenerateFormattedText(parameters)));
                // Standalone desktops show the "Desktop" sub-drawing. Any other desktop type shows
                // "Laptop".
                if (isStandalonePC)
                    subComponents.Add("Desktop");
                else
                    subComponents.Add("Laptop");


            }

        }

        /// <summary>
        /// Method to add GreenGlance license in qs network case
        /// </summary>
        /// <param name="subComponents"></param>
        /// <param name="textReplacementPlaceHolder"></param>
        private void AddGreenGlanceLicense(List<string> subComponents, List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder)
        {
            // Bit-flag test. Any set bit of the GreenGlance flag in the selected licences turns on
            // the GreenGlance texts and sub-drawing.
            if((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.GreenGlance) != 0)
            {
                textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, "{GreenGlance_Text}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_CONFIGURATION_NEEDED, ReportUtilities.ReportCultureInfo).ToUpper()));
                textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, "{GreenGlance_Text1}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_CONFIGURATION_EXPLANATION, ReportUtilities.ReportCultureInfo).ToUpper()));
                subComponents.Add("GreenGlancePCAndDisplay");
            }
        }

        /// <summary>
        /// Method to add MobileControl in qs network case
        /// </summary>
        /// <param name="subComponents"></param>
        /// <param name="textReplacementPlaceHolder"></param>
        private void AddMobileControlLicense(List<string> subComponents, List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder)
        {
            // Identifiers passed to the mobile-control placeholders. The count placeholder below
            // uses 4.
            const int xmlTextPlaceholderIdentifier = 1;
            const int iPadTextPlaceholderIdentifier = 2;
            const int iPadText1PlaceholderIdentifier = 3;

            // Mobile control is shown when the mobile-control licence flag is fully set, or when
            // the ViveVue network is shown in the report, even without that licence.
            if ((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.MobileControl) == RentaTiawareLicenseType.MobileControl ||
                NetworkInformationProvider.IsViveVueNetworkShownInReport())
            {
                textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, "{Wifi}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_PROGRAMING_NEEDED, ReportUtilities.ReportCultureInfo).ToUpper()));
                // PMS with PC uses PMS-specific paragraph and item texts, clears {iPad_Text1} and
                // adds no licence count placeholder.
                if (this.networkType == NetworkType.PMSNetworkWithPC)
                {
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(xmlTextPlaceholderIdentifier, "{Para}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_PMS_IPAD_EXPLANATION, ReportUtilities.ReportCultureInfo).ToUpper()));

                    var parameters = new List<OneLineItemDescriptionParameter>()
                    {
                        new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_PMS_IPAD_ITEM_FIRST, ReportUtilities.ReportCultureInfo).ToUpper()),
                        new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_PMS_IPAD_ITEM_SECOND, ReportUtilities.ReportCultureInfo).ToUpper()),
                    };
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(iPadTextPlaceholderIdentifier, "{iPad_Text}", GenerateFormattedText(parameters)));

                    // An empty replacement clears the {iPad_Text1} token, so its placeholder text
                    // does not appear in the drawing.
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(iPadText1PlaceholderIdentifier, "{iPad_Text1}", string.Empty));
                }
                else
                {
                    // All other network types share the general paragraph and a four-item list for
                    // {iPad_Text}.
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(xmlTextPlaceholderIdentifier, "{Para}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_IPAD_EXPLANATION, ReportUtilities.ReportCultureInfo).ToUpper()));

                    var parameters = new List<OneLineItemDescriptionParameter>()
                    {
                        new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_QSDEVICE_IPAD_ITEM_FIRST, ReportUtilities.ReportCultureInfo).ToUpper()),
                        new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_QSDEVICE_IPAD_ITEM_SECOND, ReportUtilities.ReportCultureInfo).ToUpper()),
                        new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_IPAD_ITEM_FIRST, ReportUtilities.ReportCultureInfo).ToUpper()),
                        new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_IPAD_ITEM_THIRD, ReportUtilities.ReportCultureInfo).ToUpper()),
                    };
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(iPadTextPlaceholderIdentifier, "{iPad_Text}", GenerateFormattedText(parameters)));
                    // PMS without PC gets a two-line {iPad_Text1}. Every other type in this branch
                    // gets only the single second-item line.
                    if (this.networkType == NetworkType.PMSNetworkWithoutPC)
                    {
                        var textParameters = new List<OneLineItemDescriptionParameter>()
                        {
                            new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_PMS_IPAD_WITHOUT_PC_ITEM_FIRST, ReportUtilities.ReportCultureInfo).ToUpper()),
                            new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_IPAD_ITEM_SECOND, ReportUtilities.ReportCultureInfo).ToUpper())
                        };
                        textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(iPadText1PlaceholderIdentifier, "{iPad_Text1}", GenerateFormattedText(textParameters)));
                    }
                    else
                    {
                        textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(iPadText1PlaceholderIdentifier, "{iPad_Text1}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_IPAD_ITEM_SECOND, ReportUtilities.ReportCultureInfo).ToUpper()));
                    }
                    const int iPadCountTextPlaceholderIdentifier = 4;
                    // Replaces the "XX" token with the number of mobile-control user licences.
                    // This only happens outside the PMS-with-PC branch.
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(iPadCountTextPlaceholderIdentifier, "XX", QuantumLicenseManager.Instance.MobileControlUserLicenses.ToString()));
                }
                // The "iPad" sub-drawing is shown whenever the outer condition holds, in both
                // branches.
                subComponents.Add("iPad");
            }
        }

        /// <summary>
        /// Method to add PMS License in qs network case
        /// </summary>
        /// <param name="subComponents"></param>
        /// <param name="textReplacementPlaceHolder"></param>
        private void AddPMSLicense(List<string> subComponents, List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder)
        {
            // When the PMS licence is present, adds the PMS requirement text and shows the
            // "PMSRef" sub-drawing.
            if (QuantumLicenseManager.Instance.IsPMSLicensePresent)
            {
                textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, "{PMS Text}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_PMS_REQUIRED, ReportUtilities.ReportCultureInfo).ToUpper()));
                subComponents.Add("PMSRef");
            }
        }

        /// <summary>
        /// Method to add DoorLockLicense in qs network case
        /// </summary>
        /// <param name="subComponents"></param>
        /// <param name="textReplacementPlaceHolder"></param>
        private void AddDoorLockLicense(List<string> subComponents, List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder)
        {
            // Requires the door-lock licence to be enabled and a specific lock type to be
            // selected. None suppresses the whole reference.
            if (QuantumLicenseManager.Instance.IsDoorLockLicenseEnabled
                && QuantumLicenseManager.Instance.SelectedDoorLockLicenseType != RentaTiawareLicenseType.None
                )
            {
                switch (QuantumLicenseManager.Instance.SelectedDoorLockLicenseType)
                {
                    case RentaTiawareLicenseType.DoorLockVinguard:
                        {
                            textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, "{Doorlock Text}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_DOORLOCKS_VINGUARD, ReportUtilities.ReportCultureInfo).ToUpper()));
                        }
                        break;
                    case RentaTiawareLicenseType.DoorLock_Salto:
                        {
                            textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, "{Doorlock Text}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_DOORLOCKS_SALTO, ReportUtilities.ReportCultureInfo).ToUpper()));
                            break;
                        }
                    case RentaTiawareLicenseType.DoorLockAllegion:
                        {
                            textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, "{Doorlock Text}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_DOORLOCKS_ALLEGION, ReportUtilities.ReportCultureInfo).ToUpper()));
                            break;
                        }
                    // Any other selected licence type adds no {Doorlock Text} replacement, yet
                    // "Doorlock Ref" is still shown below.
                    default:
                        break;
                }


                subComponents.Add("Doorlock Ref");
            }
        }

        /// <summary>
        /// Method to add HotSoS License in qs network case
        /// </summary>
        /// <param name="subComponents"></param>
        /// <param name="textReplacementPlaceHolder"></param>
        private void AddHotSoSLicense(List<string> subComponents, List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder)
        {
            // Full bit-flag match on the HotSoS licence enables its text and the "HotSoS Ref"
            // sub-drawing.
            if ((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.HotSOS) == RentaTiawareLicenseType.HotSOS)
            {
                textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, "{HotSoS Text}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_HOTSOS, ReportUtilities.ReportCultureInfo).ToUpper()));
                subComponents.Add("HotSoS Ref");
            }
        }

        /// <summary>
        /// Method to add server in qs or CI network case
        /// </summary>
        /// <param name="subComponents"></param>
        /// <param name="textReplacementPlaceHolder"></param>
        /// <param name="isQuantumNetwork"></param>
        private void AddServer(List<string> subComponents, List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder, bool isQuantumNetwork)
        {
            // Describes only the first server found. With no server, nothing is added and the
            // server sub-drawing stays hidden.
            EnclosureDevice enclosure = null;

            if (isQuantumNetwork)
            {
                enclosure = QuantumLicenseManager.Instance.GetAllCommercialServers().FirstOrDefault();
            }
            else
            {
                // The Control Intent case takes its server from the PMS server list, not the
                // commercial one.
                enclosure = QuantumLicenseManager.Instance.GetAllPMSServers().FirstOrDefault();// getting the first CI server
            }

            if (enclosure != null)
            {
                string modelNumber = string.Empty;
                bool isHS = false;
                string cutSheetInformation = string.Empty;
                var encl = (enclosure.BelridorParent as Enclosure);
                // Two sources of server data. A hardware model solution gives model, cut sheet and
                // hidden type directly. Otherwise the model comes from the base model number, with
                // an optional lookup by model id.
                if (encl.HardwareModelSolution != null)
                {
                    modelNumber = encl.HardwareModelSolution.ModelNumber;
                    var serverInfo = encl.HardwareModelSolution as ServerModelSolution;
                    if (serverInfo != null)
                    {
                        cutSheetInformation = serverInfo.CutSheetInfo;
                        isHS = serverInfo.ServerType == ServerType.Hidaway;
                    }
                }
                else
                {
                    // If the lookup returns null, the cut sheet stays empty and the server counts
                    // as not hidden.
                    modelNumber = encl.ModelInfo.BelridorModelNumberBase;
                    var serverInfo = DesktopServerCalculator.Instance.GetPMSServerInfo(encl.ModelInfo.Id);
                    if (serverInfo != null)
                    {
                        cutSheetInformation = serverInfo.CutSheetInfo;
                        isHS = serverInfo.PMSServerType == PMSServerType.HidawayKeyBoxServer;
                    }
                }
                // Control Intent always uses the PC string. isHS still chooses the mounting text
                // below for both network kinds.
                I18NStringKey serverString = I18NStringKey.CMD_ONE_LINE_PART_GRID_QL_PC;
                if (isQuantumNetwork)
                {
                    serverString = isHS ? I18NStringKey.CMD_ONE_LINE_PART_GRID_QS_SERVER_HIDDEN : I18NStringKey.CMD_ONE_LINE_PART_GRID_QS_SERVER;
                }

                List <OneLineItemDescriptionParameter> parameters = new List <OneLineItemDescriptionParameter>();
                parameters.Add(new OneLineItemDescriptionParameter(modelNumber.ToUpper()));
                // cutSheetInformation is passed as a format argument to the chosen server string.
                parameters.Add(new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(serverString, ReportUtilities.ReportCultureInfo, cutSheetInformation).ToUpper()));

                // The model line comes first and the localised server line last, joined by
                // GenerateFormattedText.
                textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, "{Server_Text}", GenerateFormattedText(parameters)));
                if (isHS)
                {
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(1, "{Server_Text2}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_HIDDEN_SERVER_MOUNTING, ReportUtilities.ReportCultureInfo).ToUpper()));
                }
                else
                {
                    textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(1, "{Server_Text2}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_SERVER_MOUNTING, ReportUtilities.ReportCultureInfo).ToUpper()));
                }
                textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(2, "{Server_Text1}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_SERVER_ITEM, ReportUtilities.ReportCultureInfo).ToUpper()));

                // The sub-drawing name follows the network kind, matching the "QS Cloud" or
                // "LGR-EO" cloud block.
                if (isQuantumNetwork)
                {
                    subComponents.Add("Server QS Cloud");
                }
                else
                {
                    subComponents.Add("Server LGR-EO");
                }
            }
        }

        /// <summary>
        /// Method to add bac net reference if bac net enabled in qs network case
        /// </summary>
        /// <param name="subComponents"></param>
        /// <param name="textReplacementPlaceHolder"></param>
        /// <param name="isQuantumNetwork"></param>
        private void AddBacNetReference(List<string> subComponents, List<OneLineTextReplacementPlaceHolder> textReplacementPlaceHolder, bool isQuantumNetwork)
        {
            bool enableBACNet = false;
            // Quantum-family networks check Quantum or Phoenix processors. Control Intent checks
            // MyRoom processors. Either way, a single BACnet-enabled processor is enough.
            if (isQuantumNetwork)
            {
                enableBACNet = (QuantumLicenseManager.Instance.GetAllProcessors().Any(proc => proc.EnclosureType.IsQuantumOrPhoenixProc() && (proc.IsBACnetEnabled == true)));
            }
            else
            {
                enableBACNet = (QuantumLicenseManager.Instance.GetAllProcessors().Any(proc => proc.EnclosureType.IsMyRoomProcessor() && (proc.IsBACnetEnabled == true)));
            }

            if (enableBACNet)
            {
                // Adds the BACnet text and shows the "BacNet" sub-drawing only when a matching
                // processor has BACnet enabled.
                textReplacementPlaceHolder.Add(new OneLineTextReplacementPlaceHolder(0, "{BacNET Text}", VisualIdManager.GetManager().GetString(I18NStringKey.CMD_ONE_LINE_PART_GRID_BACNET, ReportUtilities.ReportCultureInfo).ToUpper()));
                subComponents.Add("BacNet");
            }

        }

        /// <summary>
        /// Joins parameter values with Environment.NewLine. Every value except the last is skipped
        /// when null or empty, and the last is always appended. Example: "A", "", "C" gives "A",
        /// newline, "C". An empty sequence gives an empty string.
        /// </summary>
        public string GenerateFormattedText(IEnumerable<OneLineItemDescriptionParameter> parameters)
        {
            var formattedDescription = new StringBuilder();
            if (parameters.Any())
            {
                // Take(Count() - 1) drops the last item here so that it can be appended without a
                // trailing newline.
                parameters.Take(parameters.Count() - 1).Where(parameter => !string.IsNullOrEmpty(parameter.Value)).ToList().ForEach(parameter =>
                {
                    formattedDescription.Append(parameter.Value).Append(Environment.NewLine);
                });
                formattedDescription.Append(parameters.Last().Value);
            }

            return formattedDescription.ToString();
        }
    }
}
