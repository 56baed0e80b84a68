/*
 * Works out where a processor's symbol sits on a one-line drawing page and fills the text
 * replacement pairs that turn its block's placeholders into labels.
 * FillInsertionPointOfOneLineItem offsets the cell's bottom-left corner by rules that depend on
 * page size and enclosure type, and stores the point and page number in inherited properties.
 * FillTextReplacementContext reads the processor's voltage, power supply, description fields,
 * links, enclosure device type and product settings, and registers one pair per placeholder
 * through AddTextReplacement, with two private helpers supplying link-type and reference text.
 * AddAllDevicePageReferences scans the laid-out pages for a device reference on the processor's
 * network and records that page number as one more pair.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer.OneLineItemDecorators
{
    /// <summary>
    /// Concrete Class Responsible for Decorating Processor Item
    /// </summary>
    public class ProcessorDecorator : PhysicalPositionAwareDecorator
    {
        #region Constants
        private const string Link = "{Link}";
        private const string Link1 = "{Link1}";
        /// <summary>
        /// Text1 and Text2 are filled only when the processor has an associated power supply;
        /// otherwise no pair is added for either.
        /// </summary>
        private const string Text1 = "{Text1}";
        private const string Text2 = "{Text2}";
        private const string ModelNumberOfQP4 = "QP4-1P-PS120";
        /// <summary>
        /// Placeholder for the page on which the processor's Ethernet network appears; only
        /// AddAllDevicePageReferences fills it, and only when it finds a matching device reference.
        /// </summary>
        private const string ToEthernetnetworkonpage = "{pagenumber}";
        private const string PanelLink = "{QS Link2}";
        private const string QSLink = "{QS Link}";
        /// <summary>
        /// Filled on every call with the localized QP3 text in the report culture.
        /// </summary>
        private const string QP3Ref = "{QP3 Ref}";
        /// <summary>
        /// Keys for the first four links' labels, picked by each link's position in the processor's
        /// Links list: index 0 uses Link A, index 1 Link B, and so on.
        /// </summary>
        private const string LinkALinkType = "Link A: Link Type";
        private const string LinkBLinkType = "Link B: Link Type";
        private const string LinkCLinkType = "Link C: Link Type";
        private const string LinkDLinkType = "Link D: Link Type";
        /// <summary>
        /// Offsets added to the cell's bottom-left corner on every page size except D. A cell at
        /// (2, 3) gives (2.61, 3.715), or (2.79, 3.715) for a desktop enclosure.
        /// </summary>
        private const double InsertionPointHorizontalFactor = 0.61;
        private const double InsertionPointVerticalFactor = 0.715;
        #endregion Constants
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ProcessorDecorator class
        /// </summary>
        /// <param name="objToDecorate">OneLineItem that need to be decorated</param>
        /// <param name="pageSizeType">Current PageSize for which the Drawing is getting gerenated<see cref="PageSizeType"/></param>
        public ProcessorDecorator(IOneLineItem objToDecorate, PageSizeType pageSizeType) : base(objToDecorate, pageSizeType)
        {
        }
        #endregion Constructor
        #region Public Methods

        /// <summary>
        /// Fill the InsertionPoint for a OneLineItem based on the existing Position on the Grid
        /// and the Virtual Cell dimension
        /// </summary>
        /// <param name="bottmLeftCornerOfCell">The Bottom Left corner Point for the OneLineItem</param>
        /// <param name="pageNumber">PageNumber on which the Item is being Plotted on Grid</param>
        public override void FillInsertionPointOfOneLineItem(Point bottmLeftCornerOfCell, int pageNumber)
        {
            // Only the enclosure type is read from the processor here, and only on pages that are
            // not D-size.
            IOneLineProcessor objProcessor = this.GetObjectOfType<IOneLineProcessor>();
            Point insertionPoint = new Point(bottmLeftCornerOfCell.X, bottmLeftCornerOfCell.Y);
            // D-size pages use the shared device offset, adding its X and subtracting its Y, while
            // other sizes add this class's own factors to both X and Y.
            if (PageSizeType == PageSizeType.D)
            {
                // A cell whose corner is exactly at the origin gets one extra unit of X shift on
                // top of the shared offset; every other cell gets the offset alone.
                if ((bottmLeftCornerOfCell.X == 0) && (bottmLeftCornerOfCell.Y == 0))
                {
                    insertionPoint.X += OneLineDrawingConstants.DeviceInsertionPoint.X + 1;
                }
                else
                {
                    insertionPoint.X += OneLineDrawingConstants.DeviceInsertionPoint.X;
                }
                insertionPoint.Y -= OneLineDrawingConstants.DeviceInsertionPoint.Y;
            }
            else
            {
                insertionPoint.X += InsertionPointHorizontalFactor;
                if (objProcessor.EnclosureType == EnclosureType.HWQSDesktop)
                {
                    // Desktop enclosures sit a further 0.18 along X beyond the standard horizontal
                    // factor.
                    insertionPoint.X += 0.18;
                }

                insertionPoint.Y += InsertionPointVerticalFactor;
            }

            // The point is built on a copy of the corner and written back only here, so the passed
            // corner value itself is never changed.
            InsertionPoint = insertionPoint;
            PageNumber = pageNumber;
        }
        
        /// <summary>
        /// Add the required replacement context for generation of description for
        /// One Line Item
        /// </summary>
        public override void FillTextReplacementContext()
        {
            IOneLineDeviceReferenceItem objDeviceRef = ObjToDecorate.GetObjectOfType<IOneLineDeviceReferenceItem>();
            IOneLineProcessor objProcessor = this.GetObjectOfType<IOneLineProcessor>();
            // Swaps the literal network caption in the block for the {Page No} token.
            AddTextReplacement("To Ethernet Network on page x", "{Page No}");
            // {inpv1} becomes CKT{#####}, and the pair added next keys on that same text with the
            // voltage, so the circuit placeholder ends up showing the voltage when pairs are
            // applied in the order they were added.
            AddTextReplacement("{inpv1}", "CKT{#####}");
            // {P} shows the processor's device reference index as a plain number.
            AddTextReplacement("{P}", objProcessor.DeviceReferenceIndex.ToString());
            // When Emergency Lighting Interfaces information Added, to display at OneLine.
            if (objProcessor.EnclosureType == EnclosureType.BelridorEmergencyLightingInterface && objProcessor.EmergencyLightingInterfaceSensors.Any())
            {
                // The voltage is wrapped in the emergency-device format only for an emergency
                // lighting interface with at least one sensor; an interface with no sensors shows
                // the plain voltage.
                AddTextReplacement("CKT{#####}", VisualIdManager.GetManager().GetString(I18NStringKey.EMERGENCY_DEVICE_VOLTAGE_FORMAT, objProcessor.Voltage));
            }
            else
            {
                AddTextReplacement("CKT{#####}", objProcessor.Voltage);
            }

            // Added for every processor, whatever its enclosure type.
            AddTextReplacement(QP3Ref, VisualIdManager.GetManager().GetString(I18NStringKey.QP3_TEXT, ReportUtilities.ReportCultureInfo));

            // Without an associated power supply neither Text1 nor Text2 gets a pair.
            if (objProcessor.AssociatedPowerSupply != null)
            {
                // The power supply's base model number is passed into the localized text as its
                // argument.
                AddTextReplacement(Text1, VisualIdManager.GetManager().GetString(I18NStringKey.POWER_SUPPLY_MODEL_NUMBER_TEXT, ReportUtilities.ReportCultureInfo, objProcessor.AssociatedPowerSupply.BelridorModelNumberBase));
                AddTextReplacement(Text2, VisualIdManager.GetManager().GetString(I18NStringKey.FROM_BRIDGE_LIGHTS_TEXT, ReportUtilities.ReportCultureInfo));
            }

            // The lower-case {ref} key holds the PoE text only for enclosures that support power
            // over Ethernet; the {Ref} key below is a separate key set per link.
            if (objProcessor.EnclosureType.IsPowerOverEthernetSupported())
            {
                AddTextReplacement("{ref}", VisualIdManager.GetManager().GetString(I18NStringKey.POWER_OVER_ETHERNET_TEXT, ReportUtilities.ReportCultureInfo));
            }

            // The four parts go to GenerateOneLineDescription in this order: model number, area,
            // display name, description; the combined result fills {Text}.
            List<OneLineItemDescriptionParameter> paramList = new List<OneLineItemDescriptionParameter>()
            { new OneLineItemDescriptionParameter(objProcessor.ModelNumber),
            new OneLineItemDescriptionParameter(objProcessor.AreaName),
            new OneLineItemDescriptionParameter(objProcessor.DisplayName),
            new OneLineItemDescriptionParameter(objProcessor.Description)};
            AddTextReplacement("{Text}", GenerateOneLineDescription(paramList));

            // Each link adds at most one label under its position key or one {Ref} pair; VR
            // extender links and shade power links add nothing at all.
            for (int linkCounter = 0; linkCounter < objProcessor.Links.Count; linkCounter++)
            {
                IOneLineLink link = objProcessor.Links[linkCounter];
                if ((objProcessor.Links[linkCounter].LinkType != LinkType.VRExtender) && !link.IsShadePowerLink)
                {
                    string linkType = GetLinkTypeString(link.LinkType);
                    // The notes text is the default suffix for links that show no device-type
                    // caption; a safety link swaps it for the safety devices text.
                    string notes = VisualIdManager.GetManager().GetString(I18NStringKey.NOTES_STRING, ReportUtilities.ReportCultureInfo);
                    string codeid = string.Empty;
                    string linkNumber = link.LinkNumber;
                    // Maps the link's place in the list to its Link A to D key.
                    switch (objProcessor.Links.IndexOf(link))
                    {
                        case 0: codeid = LinkALinkType; break;
                        case 1: codeid = LinkBLinkType; break;
                        case 2: codeid = LinkCLinkType; break;
                        case 3: codeid = LinkDLinkType; break;
                    }

                    if (link.LinkType == LinkType.SafetyLink)
                    {
                        notes = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SAFETY_DEVICES, ReportUtilities.ReportCultureInfo);
                    }

                    // The suffix is the notes text for every safety link, and for a link with no
                    // devices unless the processor is a Phoenix lighting hub or a HomeWorks wired
                    // processor; otherwise it is the link-type caption. For example, link number 1
                    // on a QS wired link with devices becomes "1 : " followed by the quantum
                    // devices text.
                    if ((link.Devices.Count == 0 && !objProcessor.EnclosureType.IsPhoenixLightingHub() && !objProcessor.IsHomeworksWiredProc())
                        || link.LinkType == LinkType.SafetyLink)
                    {
                        linkNumber = string.Format("{0} : {1}", linkNumber, notes);
                    }
                    else
                    {
                        linkNumber = string.Format("{0} : {1}", linkNumber, linkType);
                    }

                    // QS wired, Ethernet QS and panel-bus QS links with devices get a two-part
                    // description of the label and the QS device count in brackets, then skip the
                    // rest of the loop body; an empty one carries on to the checks below.
                    if (link.LinkType == LinkType.QSWiredLink
                        || link.LinkType == LinkType.LinkEthernetQSLink
                        || link.LinkType == LinkType.PanelBusQSLink)
                    {
                        if (link.Devices.Count > 0)
                        {
                            List<OneLineItemDescriptionParameter> qsLinkParams = new List<OneLineItemDescriptionParameter>()
                            {
                                new OneLineItemDescriptionParameter(linkNumber),
                                new OneLineItemDescriptionParameter(string.Format("({0} {1})", link.QSDevicesOnLink,
                                VisualIdManager.GetManager().GetString(I18NStringKey.HOMEWORKS_DEVICE, ReportUtilities.ReportCultureInfo))),
                            };
                            AddTextReplacement(codeid, GenerateOneLineDescription(qsLinkParams));
                            continue;
                        }
                    }

                    // For an internal-port-to-repeater link, {Ref} gets the QS device count less
                    // one, so 5 QS devices shows 4; no position-keyed label is added for this
                    // link.
                    if (link.LinkType == LinkType.InternalPortToRepeaterLink)
                    {
                        AddTextReplacement(
                            "{Ref}",
                            VisualIdManager.GetManager()
                                .GetString(I18NStringKey.CLIENT_QS_DEVICES_ON_LINK, ReportUtilities.ReportCultureInfo, link.QSDevicesOnLink - 1));
                    }
                    else if (link.LinkType.IsHomeWorksQuantumOrPegasusLink())
                    {
                        // Processors that are neither HomeWorks nor MyRoom wired get reference
                        // text built from the processor's first shade and repeater links rather
                        // than from this link.
                        if (!objProcessor.IsHomeworksWiredProc() && !objProcessor.IsMyRoomWiredProc())
                        {
                            string pegasusHomeWorksQuantumRefTextString = GetPegasusHomeWorksQuantumRefTextString(objProcessor);
                            //Reference Text
                            AddTextReplacement("{Ref}", pegasusHomeWorksQuantumRefTextString);
                        }
                        else if (link.Devices.GetFirstRepeaterOnWiredProc() != null)
                        {
                            // On a wired processor whose link has a repeater, the position-keyed
                            // label becomes the link label plus the repeaters text, and the loop
                            // moves on.
                            List<OneLineItemDescriptionParameter> qsLinkParams = new List<OneLineItemDescriptionParameter>()
                            {
                                new OneLineItemDescriptionParameter(linkNumber),
                                new OneLineItemDescriptionParameter(VisualIdManager.GetManager().GetString(I18NStringKey.REPEATERS_STRING, ReportUtilities.ReportCultureInfo)),
                            };
                            AddTextReplacement(codeid, GenerateOneLineDescription(qsLinkParams));
                            continue;
                        }
                        else
                        {
                            // Otherwise {Ref} counts wired devices and RF shades together: 3
                            // devices and 2 RF shades give 5.
                            AddTextReplacement("{Ref}", VisualIdManager.GetManager().GetString(I18NStringKey.DEVICES_ON_LINK_TEXT, ReportUtilities.ReportCultureInfo, (link.Devices.Count + link.RFShadeCountOnLink)));
                        }
                        
                    }
                    else
                    {
                        // Every remaining link type shows just its label under its position key.
                        AddTextReplacement(codeid, linkNumber, true);
                    }
                }
            }

            // Serial room processors get their text in {NW Text}, with (QS-EO) appended when the
            // project contains a server; the serial-support type adds the supplied text after
            // that. Other enclosure device types add no {NW Text} pair.
            if (objProcessor.EnclosureDeviceType == EnclosureDeviceType.RPSSerial)
            {
                string nwRepeaterText = VisualIdManager.GetManager().GetString(I18NStringKey.SERIAL_ROOM_PROCESSOR, ReportUtilities.ReportCultureInfo);
                if (QuantumLicenseManager.Instance.IsProjectContainsServer)
                {
                    nwRepeaterText += " " + "(QS-EO)";
                }

                AddTextReplacement("{NW Text}", nwRepeaterText, true);
            }
            else if (objProcessor.EnclosureDeviceType == EnclosureDeviceType.RPSSerialSupport)
            {
                string serversup = string.Empty;
                if (QuantumLicenseManager.Instance.IsProjectContainsServer)
                {
                    serversup = " (QS-EO)";
                }

                AddTextReplacement("{NW Text}", VisualIdManager.GetManager().GetString(I18NStringKey.SERIAL_ROOM_PROCESSOR, ReportUtilities.ReportCultureInfo) + serversup + " " + VisualIdManager.GetManager().GetString(I18NStringKey.SERIAL_ROOM_PROCESSOR_SUPPLIED, ReportUtilities.ReportCultureInfo), true);
            }


            // The localized text is followed by two literal asterisks.
            AddTextReplacement("{Feed}", string.Format("{0}**", VisualIdManager.GetManager().GetString(I18NStringKey.LSM_VISUAL_ID_OPERATION_FILE_FROM, ReportUtilities.ReportCultureInfo)));
            // Product types for which IsQuantumOrStandAloneOrMyRoomProduct holds get the QS power
            // injector text; all others get the general power injector text.
            AddTextReplacement("{POE Text}", VisualIdManager.GetManager().GetString(GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() ? I18NStringKey.AVAILABLE_QS_POWER_INJECTORS : I18NStringKey.AVAILABLE_POWER_INJECTORS, ReportUtilities.ReportCultureInfo));
            // DMXref reuses the same safety devices text that safety links use as their notes.
            AddTextReplacement("DMXref", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SAFETY_DEVICES, ReportUtilities.ReportCultureInfo));
            // Both SWLref variants start with the same localized prefix, formatted with an empty
            // argument, and differ only in the text after the space.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
            {
                AddTextReplacement("SWLref", VisualIdManager.GetManager().GetString(I18NStringKey.SWL_REF_QUANTUM_RESI, ReportUtilities.ReportCultureInfo, string.Empty) + " " + VisualIdManager.GetManager().GetString(I18NStringKey.SWL_REF_QUANTUM_RESI_TEXT, ReportUtilities.ReportCultureInfo));
            }
            else
            {
                AddTextReplacement("SWLref", VisualIdManager.GetManager().GetString(I18NStringKey.SWL_REF_QUANTUM_RESI, ReportUtilities.ReportCultureInfo, string.Empty) + " " + VisualIdManager.GetManager().GetString(I18NStringKey.SWL_REF_QS, ReportUtilities.ReportCultureInfo));
            }

            // {xx} shows the switch-leg count as a plain number.
            AddTextReplacement("{xx}", objProcessor.SwitchLegsCount.ToString());
            AddTextReplacement("{POE Number}", objProcessor.POEInjectorModelNumber);
        }


        /// <summary>
        /// To get Link Type String based on the Link type
        /// </summary>
        /// <param name="linkType">Link Type</param>
        /// <returns>String for Link Type</returns>
        private string GetLinkTypeString(LinkType linkType)
        {
            // Returns an empty string for safety, VR and internal-port-to-repeater links and for
            // any type not listed; IP and Ethernet IP links share one caption, as do Ethernet and
            // integration Ethernet links.
            string linkTypeString = string.Empty;
            switch (linkType)
            {
                case LinkType.QSWiredLink:
                case LinkType.LinkEthernetQSLink:
                    linkTypeString = VisualIdManager.GetManager().GetString(I18NStringKey.QUANTUM_DEVICES, ReportUtilities.ReportCultureInfo);
                    break;
                case LinkType.PanelBusQSLink:
                    linkTypeString = VisualIdManager.GetManager().GetString(I18NStringKey.QUANUTM_DEVICES_AND_QUANTUM_PROCESSORSQ, ReportUtilities.ReportCultureInfo);
                    break;
                case LinkType.IPLink:
                    linkTypeString = VisualIdManager.GetManager().GetString(I18NStringKey.IPLINK_TEXT, ReportUtilities.ReportCultureInfo);
                    break;
                case LinkType.EthernetIPLink:
                    linkTypeString = VisualIdManager.GetManager().GetString(I18NStringKey.IPLINK_TEXT, ReportUtilities.ReportCultureInfo);
                    break;
                case LinkType.EthernetLink:
                    linkTypeString = VisualIdManager.GetManager().GetString(I18NStringKey.INTERGRATION_DEVICE_STRING, ReportUtilities.ReportCultureInfo);
                    break;
                case LinkType.IntegrationEthernetLink:
                    linkTypeString = VisualIdManager.GetManager().GetString(I18NStringKey.INTERGRATION_DEVICE_STRING, ReportUtilities.ReportCultureInfo);
                    break;
                case LinkType.PanelBusLink:
                    linkTypeString = VisualIdManager.GetManager().GetString(I18NStringKey.RECOMMENDED_ICS_BRIDGE_VENDOR_REPOSITORY, ReportUtilities.ReportCultureInfo);
                    break;
                case LinkType.SafetyLink:
                    break;
                case LinkType.VRLink:
                    break;
                case LinkType.InternalPortToRepeaterLink:
                    break;
            }
            return linkTypeString;
        }

        /// <summary>
        /// This Method retruns the pegasus Hms/Quantum Link Type Text String.
        /// </summary>
        /// <param name="oneLineProcessor">Processor that we are getting the Pegasus Text from.</param>
        /// <returns>The Pegasus text that you need depending on the link info for this processor.</returns>
        private static string GetPegasusHomeWorksQuantumRefTextString(IOneLineProcessor oneLineProcessor)
        {
            // Stays empty when neither link has anything to report, and the caller adds that empty
            // value as {Ref} all the same.
            string pegasusHomeWorksQuantumRefTextString = string.Empty;

            //See how many shades or RoomViews are on Shade/roomview link
            IOneLineLink shadeLink = oneLineProcessor.Links.FirstOrDefault(link => link.LinkType == LinkType.ShadeLink);
            // Only the first shade link and the first repeater link are looked at; later links of
            // the same type are ignored.
            IOneLineLink repeaterLink = oneLineProcessor.Links.FirstOrDefault(link => link.LinkType == LinkType.RepeaterLink);

            // A shade link with devices takes priority: the text names the shade count, plus the
            // repeater-link device count when that link also has devices. RF shades on the
            // repeater link are not counted in this branch.
            if (shadeLink != null && shadeLink.Devices.Any())
            {
                if (repeaterLink != null && repeaterLink.Devices.Any())
                {
                    pegasusHomeWorksQuantumRefTextString = VisualIdManager.GetManager().GetString(I18NStringKey.DEVICES_ON_LINK_SHADES_ROOMVIEW_TEXT, ReportUtilities.ReportCultureInfo, shadeLink.Devices.Count, repeaterLink.Devices.Count);
                }
                else
                {
                    pegasusHomeWorksQuantumRefTextString = VisualIdManager.GetManager().GetString(I18NStringKey.DEVICES_ON_LINK_SHADES_TEXT, ReportUtilities.ReportCultureInfo, shadeLink.Devices.Count);
                }
            }
            else if ((repeaterLink != null && repeaterLink.Devices.Any()) ||
                    (repeaterLink != null && repeaterLink.RFShadeCountOnLink > 0))
            {
                // Without shade devices, a repeater link with devices or RF shades shows their
                // sum, so 2 devices and 3 RF shades show 5.
                pegasusHomeWorksQuantumRefTextString = VisualIdManager.GetManager().GetString(I18NStringKey.DEVICES_ON_LINK_ROOMVIEW_TEXT, ReportUtilities.ReportCultureInfo, repeaterLink.Devices.Count + repeaterLink.RFShadeCountOnLink);
            }

            return pegasusHomeWorksQuantumRefTextString;
        }


        /// <summary>
        /// Add the Decorators References to the Processor.
        /// </summary>
        /// <param name="pageCollection">Current Page whose Devices need to be scanned for this processor</param>
        /// <param name="pageSizeType"> page size type <see cref="PageSizeType"/></param>
        public override void AddAllDevicePageReferences(IList<IPage> pageCollection, PageSizeType pageSizeType)
        {
            // Pages are scanned in the order given, and the method returns at the first device
            // reference on the processor's network, so the earliest such page fills {pagenumber};
            // with no network or no match, no pair is added.
            var objProcessor = ObjToDecorate.GetObjectOfType<IOneLineProcessor>();
            foreach (IPage item in pageCollection)
            {
                // D pages are walked by section, column and row and compare the network objects
                // with ==; other sizes go through AllGridContents and compare network IDs.
                if (pageSizeType == PageSizeType.D)
                {
                    foreach (var sectionPair in item.Sections)
                    {
                        foreach (var column in sectionPair.Value.Columns)
                        {
                            // Only rows 0 to 7 of each column are read, and a row with no content
                            // returns null and is skipped.
                            for (int rowCounter = 0; rowCounter < 8; rowCounter++)
                            {
                                var cellContent = column.GetColumnContent(rowCounter);
                                if (cellContent != null)
                                {
                                    foreach (var currentItem in cellContent)
                                    {
                                        if (currentItem.OneLineItemType == OneLineItemType.DeviceReferenceItem)
                                        {
                                            var objDeviceRef = currentItem.GetObjectOfType<IOneLineDeviceReferenceItem>();
                                            if (objProcessor.AssociatedNetwork != null && objDeviceRef.AssociatedNetwork == objProcessor.AssociatedNetwork)
                                            {
                                                AddTextReplacement(
                                                    ToEthernetnetworkonpage,
                                                    item.PageNumber.ToString());
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (var oneLineItem in item.AllGridContents)
                    {
                        if (oneLineItem != null)
                        {
                            foreach (var currentItem in oneLineItem.Items)
                            {
                                if (currentItem.OneLineItemType == OneLineItemType.DeviceReferenceItem)
                                {
                                    var objDeviceRef = currentItem.GetObjectOfType<IOneLineDeviceReferenceItem>();
                                    if (objProcessor.AssociatedNetwork != null && objDeviceRef.AssociatedNetwork.ID == objProcessor.AssociatedNetwork.ID)
                                    {
                                        AddTextReplacement(
                                            ToEthernetnetworkonpage,
                                            item.PageNumber.ToString());
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion Public Methods
    }
}
