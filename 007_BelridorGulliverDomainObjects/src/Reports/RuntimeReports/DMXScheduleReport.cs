/*
 * Builds the DMX schedule as an untyped DataTable. Execute reads the view option from the
 * template, adds the columns and then fills the rows, in that order, because rows are written by
 * column name. In link view, each valid link in every domain adds input rows for the zone controls
 * of its DMX control-station device, and each DMX-type link also adds output rows for the
 * switch-leg controllers of its DMX output device. In area view, a column-option preference chosen
 * by the user decides, for each area, whether input rows (zones with a DMX channel zone control),
 * output rows (switch legs of devices with DMX link nodes) or both are added. The viewOption and
 * columnOption fields carry these choices across the methods of one run.
 */
using System.Data;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using PreferenceEnumerations = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.CoreInfrastructure;
using System.IO;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    /// <summary>
    /// Report Class for the DMX Schedule Report
    /// </summary>
    internal class DMXScheduleReport : DomainObjectReportBase
    {
        /// <summary>
        /// If no template parameter sets this, it keeps the enum's default value, and any value
        /// other than LinkView leads to the area view.
        /// </summary>
        PreferenceEnumerations.DMXScheduleReportViewOptions viewOption;
        /// <summary>
        /// Read from the user preference only in the area view; the link view never uses it.
        /// </summary>
        PreferenceEnumerations.DMXScheduleReportColumnOptions columnOption;
        
        /// <summary>
        /// InitializeReturnDataTable adds the columns and the row writers fill them using these
        /// same constants, so a rename must change both; a DataRow indexer given an unknown column
        /// name throws.
        /// </summary>
        private const string areaIdColumnName = "AreaId";
        private const string areaNameColumnName = "AreaName";
        private const string processorIdColumnName = "ProcessorID";
        private const string processorNameColumnName = "ProcessorName";
        private const string channelNumberColumnName = "ChannelNumber";
        private const string zoneColumnName = "Zone";
        private const string controlTypeColumnName = "ControlType";
        private const string zoneNameColumnName = "ZoneName";

        private const string dmxInputLinkIdColumnName = "DMXInputLinkId";
        private const string dmxInputLinkNameColumnName = "DMXInputLinkName";

        /// <summary>
        /// Joins an area's report name to a processor or zone name in link view; for example,
        /// "Floor1" and "P1" give "Floor1\P1".
        /// </summary>
        private const string PathSeperator = "\\";

        //Preference that stores the values pertaining to which value of column options is chosen.
        private const string dmxReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInDMXScheduleReport";
        private const string dmxReportColumnsOptionPreferenceName = "ShowDMXScheduleReportColumnsOptions";

        #region Report creation

        /// <summary>
        /// Executes the report i.e., gets the DMX schedule
        /// </summary>
        /// <param name="reportTemplate">the report template</param>
        /// <returns>a DataTable representing the report</returns>
        internal override System.Data.DataTable Execute(ReportTemplate reportTemplate)
        {
            DataTable returnDataTable = new DataTable();

            // Must run before the fill step, because GetDMXScheduleReport branches on viewOption.
            ParseParameters(reportTemplate);
            
            // Columns are added before any row is created, because NewRow builds each row from the
            // columns the table has at that moment.
            this.InitializeReturnDataTable(returnDataTable, reportTemplate);

            this.GetDMXScheduleReport(returnDataTable);
            
            return returnDataTable;
        }

        /// <summary>
        /// Only parameters of the DMX view-option type that have a value are used. Enum.Parse
        /// throws if the string is not a member name or number, and if several such parameters are
        /// set, the last one wins.
        /// </summary>
        protected override void ParseParameters(ReportTemplate reportTemplate)
        {
            foreach (ReportTemplateParameterValue parameterValue in reportTemplate.GetReportTemplateParameterValues())
            {
                if (parameterValue.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.DMXScheduleReportViewOption &&
                parameterValue.HasValueBeenSet())
                {
                    viewOption = (PreferenceEnumerations.DMXScheduleReportViewOptions)System.Enum.Parse(typeof(PreferenceEnumerations.DMXScheduleReportViewOptions), parameterValue.GetValueAsString());
                }
           }
         }
        #endregion
        
        #region Report Data generation

        /// <summary>
        /// Gets the DMX Schedule Report
        /// </summary>
        /// <param name="returnDataTable">the return DataTable</param>
        private void GetDMXScheduleReport(System.Data.DataTable returnDataTable)
        {
            string noLink = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.NoLinkAttachedToLinkNodeKey, ReportUtilities.ReportCultureInfo); 

            if (viewOption == PreferenceEnumerations.DMXScheduleReportViewOptions.LinkView)
            {
                // Flattens the links of every domain into one sequence, keeping only those that
                // IsValidForDMXReport accepts.
                foreach (Link link in Project.Fetch().GetDomains().SelectMany(domain => domain.GetLinks().Where(ln => ReportUtilities.IsValidForDMXReport(ln))))
                {
                    #region Process DMX Input Link
                    // The owner link node's parent must be a Processor, or this cast throws.
                    Processor processor = (Processor)link.GetOwnerLinkNode().BelridorParent;
                    // Only the first assigned node whose parent is a DMX control-station device
                    // supplies input rows, so a second such device on the same link is not listed.
                    LinkNode activeLinkNode = link.GetAssignedLinkNodes().FirstOrDefault(node => node.BelridorParent is DMXControlStationDevice);
                    if (activeLinkNode != null)
                    {
                        DMXControlStationDevice dmxDevice = (DMXControlStationDevice)activeLinkNode.BelridorParent;
                        foreach (DMXChannelZoneControlUI dmxChannelZoneControlUI in dmxDevice.ChildZoneControlUIs)
                        {
                            // Zone controls that have no assigned zone give no row.
                            if (dmxChannelZoneControlUI.AssignedZone == null)
                            {
                                continue;
                            }
                            // The area is taken as the processor's grandparent; the area id column
                            // below reads the same grandparent.
                            Area area = (Area)processor.BelridorParent.BelridorParent;
                            string areaName = area.Name;
                            DataRow returnDataRow = returnDataTable.NewRow();

                            returnDataRow[processorIdColumnName] = processor.Id;
                            returnDataRow[processorNameColumnName] = area.ReportName + PathSeperator + processor.Name;

                            returnDataRow[channelNumberColumnName] = dmxChannelZoneControlUI.ControlNumber;
                            returnDataRow[zoneColumnName] = area.ReportName + PathSeperator + dmxChannelZoneControlUI.AssignedZone.Name;
                            returnDataRow[controlTypeColumnName] = BelridorEnum.GetValueString(dmxChannelZoneControlUI.AssignedZone.ControlType, ReportUtilities.ReportCultureInfo);
                            returnDataRow[areaIdColumnName] = processor.BelridorParent.BelridorParent.Id;

                            // A single-room multiplier area gets a localized multiplier suffix
                            // added to its name.
                            if (area.IsSingleRoomMultiplierArea)
                            {
                                areaName = areaName + " " + VisualIdManager.GetManager().GetString(I18NStringKey.RoomMultiplierApostrophe_Details, area.MultiplierCount);
                            }
                            returnDataRow[areaNameColumnName] = areaName;

                            // The id is cast to uint to match the column type set in
                            // InitializeReturnDataTable.
                            returnDataRow[dmxInputLinkIdColumnName] = (uint)activeLinkNode.LinkAssignedTo.Id;
                            returnDataRow[dmxInputLinkNameColumnName] = GetLinkNumber(activeLinkNode.LinkAssignedTo);

                            returnDataTable.Rows.Add(returnDataRow);
                        }
                    }
                    #endregion

                    #region Process Output DMX Link
                    // Output rows depend only on the link type, so this step runs whether or not
                    // the input section above found a control-station device.
                    if (link.LinkInfo.LinkType == LinkType.LINKTYPE_DMX)
                    {
                        // Takes the first device on the link whose model is a DMX output device.
                        EnclosureDevice dmxDevice = link.DevicesOnLink.FirstOrDefault(d => d.ModelInfo.IsDMXOutputDevice()) as EnclosureDevice;
                        if (dmxDevice != null)
                        {
                            foreach (ChannelSwitchLegController channelSwitchLeg in dmxDevice.ChildSwitchLegControllers.Where(swlc => swlc.AssignedSwitchLeg != null))
                            {
                                SetDataForDMXOutputLink(returnDataTable, processor, dmxDevice, channelSwitchLeg);
                            }
                        }
                    }
                    #endregion
                }
            }
            else //Area View
            {
                // The preference value is cast straight to the column-option flags; it is read
                // once for each area-view run.
                columnOption = (PreferenceEnumerations.DMXScheduleReportColumnOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                                                                                                                             dmxReportColumnsOptionPreferenceGroup,
                                                                                                                             dmxReportColumnsOptionPreferenceName,
                                                                                                                             Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.User);
                foreach (Area area in RootArea.GetAllTemplatesAndNonTemplatedAreas())
                {
                    ZoneControlUI zoneControlUI = null;
                    // Input rows are added when the DMXInputLink flag is set or the DMXOutputLink
                    // flag is clear. For example, with only DMXOutputLink set this section is
                    // skipped, and with neither flag set both sections run.
                    if ((columnOption & PreferenceEnumerations.DMXScheduleReportColumnOptions.DMXInputLink) == PreferenceEnumerations.DMXScheduleReportColumnOptions.DMXInputLink ||
                        (columnOption & PreferenceEnumerations.DMXScheduleReportColumnOptions.DMXOutputLink) != PreferenceEnumerations.DMXScheduleReportColumnOptions.DMXOutputLink)
                    {
                        // The Where predicate sets the captured zoneControlUI for each zone it
                        // tests. Because the filter runs lazily, the body sees the value set for
                        // the current zone. Only the first DMX channel zone control of a zone adds
                        // a row.
                        foreach (Zone zone in area.GetZones().Where(zone => ((zoneControlUI = zone.GetAllAssignedZoneControlUIs().FirstOrDefault(zcUI => zcUI is DMXChannelZoneControlUI)) != null)))
                        {
                            DataRow returnDataRow = GetAreaName(returnDataTable, area);
                            returnDataRow[zoneNameColumnName] = zone.Name;
                            returnDataRow[channelNumberColumnName] = zoneControlUI.ControlNumber;
                            returnDataRow[controlTypeColumnName] = BelridorEnum.GetValueString(zoneControlUI.AssignedZone.ControlType, ReportUtilities.ReportCultureInfo);

                            // Uses the first link node of the control-station device whose
                            // assigned link passes IsValidForDMXReport; a zone with none adds no
                            // row.
                            LinkNode dmxLinkNode = ((DMXControlStationDevice)zoneControlUI.BelridorParent).GetLinkNodes().FirstOrDefault(linkNode => ReportUtilities.IsValidForDMXReport(linkNode.LinkAssignedTo));
                            if (dmxLinkNode == null)
                            {
                                continue;
                            }
                            Link link = dmxLinkNode.LinkAssignedTo;
                            // The label joins the owner device's path without its item name and
                            // the link number with Path.PathSeparator, which is ';' on Windows and
                            // ':' elsewhere, then adds the localized input-link label after a
                            // space.
                            returnDataRow[dmxInputLinkNameColumnName] = string.Format("{0} {1}", string.Join(Path.PathSeparator.ToString(), ((DomainDeviceBase)link.GetAssignedLinkNodes().First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner).BelridorParent).Path.PathWithoutItemName, GetLinkNumber(link)), VisualIdManager.GetManager().GetString(I18NStringKey.DMXInputLink_Label));
                       returnDataTable.Rows.Add(returnDataRow);
                        }
                    }

                    // This mirrors the input test, so output rows are added when DMXOutputLink is
                    // set or DMXInputLink is clear.
                    if ((columnOption & PreferenceEnumerations.DMXScheduleReportColumnOptions.DMXOutputLink) == PreferenceEnumerations.DMXScheduleReportColumnOptions.DMXOutputLink ||
                        (columnOption & PreferenceEnumerations.DMXScheduleReportColumnOptions.DMXInputLink) != PreferenceEnumerations.DMXScheduleReportColumnOptions.DMXInputLink)
                    {
                        // Keeps enclosure devices that have at least one DMX-type observable link
                        // node.
                        foreach (EnclosureDevice dmxDevice in area.GetAllEnclosureDevices().Where(l => l.ObservableLinkNodes.Any(ln => ln.LinkType == LinkType.LINKTYPE_DMX)))
                        {
                            foreach (ChannelSwitchLegController channelSwitchLeg in dmxDevice.ChildSwitchLegControllers.Where(swlc => swlc.AssignedSwitchLeg != null))
                            {
                                AddRowToTableForAreaView(returnDataTable, area, dmxDevice, channelSwitchLeg);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Area-view output row: area id and path from GetAreaName, the zone name, channels,
        /// control type and an output-link label. The processor, zone and link-id columns are left
        /// as DBNull in this view.
        /// </summary>
        private void AddRowToTableForAreaView(DataTable returnDataTable, Area area, EnclosureDevice device, ChannelSwitchLegController switchLeg)
        {
            DataRow returnDataRow = GetAreaName(returnDataTable, area);
            returnDataRow[zoneNameColumnName] = switchLeg.AssociatedZone.Name;

            string channelNumber = GetChannelNumber(switchLeg);

            returnDataRow[channelNumberColumnName] = channelNumber;
            // The link comes from the device's first observable link node, whatever its link type.
            Link link = device.ObservableLinkNodes.FirstOrDefault().LinkAssignedTo;
            returnDataRow[controlTypeColumnName] = BelridorEnum.GetValueString(switchLeg.AssociatedZone.ControlType, ReportUtilities.ReportCultureInfo);
            returnDataRow[dmxInputLinkNameColumnName] = string.Format("{0} {1}", string.Join(Path.PathSeparator.ToString(), ((DomainDeviceBase)link.GetAssignedLinkNodes().First(linkNode => linkNode.LinkNodeInfo.IsLinkOwner).BelridorParent).Path.PathWithoutItemName, GetLinkNumber(link)), VisualIdManager.GetManager().GetString(I18NStringKey.DMXOutputLink_Label));

            returnDataTable.Rows.Add(returnDataRow);
        }
        /// <summary>
        /// Joins the A channel with B and C, each only if it has a value. For example, A=5, B=6 and
        /// no C give "5,6". A missing A channel becomes an empty string, so A missing and B=6 give
        /// ",6".
        /// </summary>
        private static string GetChannelNumber(ChannelSwitchLegController switchLeg)
        {
            string channelNumber = switchLeg.AChannel.ToString();
            if (switchLeg.BChannel.HasValue)
            {
                channelNumber = string.Join(",", channelNumber, switchLeg.BChannel);
            }
            if (switchLeg.CChannel.HasValue)
            {
                channelNumber = string.Join(",", channelNumber, switchLeg.CChannel);
            }
            return channelNumber;
        }

        /// <summary>
        /// Link-view output row. The area is found by ancestor lookup rather than as the
        /// grandparent, and the link id and name come from the device's first observable link node
        /// rather than from the link being iterated.
        /// </summary>
        private void SetDataForDMXOutputLink(DataTable returnDataTable, Processor processor, EnclosureDevice device, ChannelSwitchLegController switchLeg)
        {
            Area area = (Area)processor.GetAncestorObject(ObjectType.Area);
            string areaName = area.Name;
            DataRow returnDataRow = returnDataTable.NewRow();
            returnDataRow[processorIdColumnName] = processor.Id;
            returnDataRow[processorNameColumnName] = area.ReportName + PathSeperator + processor.Name;

            string channelNumber = GetChannelNumber(switchLeg);

            returnDataRow[channelNumberColumnName] = channelNumber;
            returnDataRow[zoneColumnName] = area.ReportName + PathSeperator + switchLeg.AssociatedZone.Name;
            returnDataRow[controlTypeColumnName] = BelridorEnum.GetValueString(switchLeg.AssociatedZone.ControlType, ReportUtilities.ReportCultureInfo);
            returnDataRow[areaIdColumnName] = area.Id;
            if (area.IsSingleRoomMultiplierArea)
            {
                areaName = areaName + " " + VisualIdManager.GetManager().GetString(I18NStringKey.RoomMultiplierApostrophe_Details, area.MultiplierCount);
            }
            returnDataRow[areaNameColumnName] = areaName;

            // Cast to uint to match the DMXInputLinkId column type.
            returnDataRow[dmxInputLinkIdColumnName] = (uint)device.ObservableLinkNodes.FirstOrDefault().LinkAssignedTo.Id; 
            returnDataRow[dmxInputLinkNameColumnName] = GetLinkNumber(device.ObservableLinkNodes.FirstOrDefault().LinkAssignedTo);
            returnDataTable.Rows.Add(returnDataRow);
        }

        /// <summary>
        /// Creates a new row holding only the area id and name, and does not add it to the table.
        /// The name is the area's full path plus any multiplier suffix, whereas link view uses the
        /// plain area name.
        /// </summary>
        private static DataRow GetAreaName(DataTable returnDataTable, Area area)
        {
            string areaName = area.Path.FullPath.ToString();
            DataRow returnDataRow = returnDataTable.NewRow();
            returnDataRow[areaIdColumnName] = area.Id;
            if (area.IsSingleRoomMultiplierArea)
            {
                areaName = areaName + " " + VisualIdManager.GetManager().GetString(I18NStringKey.RoomMultiplierApostrophe_Details, area.MultiplierCount);
            }
            returnDataRow[areaNameColumnName] = areaName;
            return returnDataRow;
        }

        /// <summary>
        /// Returns the localized link label followed by the link's number, for example
        /// "&lt;label&gt; 3".
        /// </summary>
        private string GetLinkNumber(Link link)
        {
            string linkLabel = VisualIdManager.GetManager().GetString(I18NStringKey.IntLink, ReportUtilities.ReportCultureInfo);
            string linkNumber;

            // Looks at the grandparent of the link's owner node to decide how the link is
            // numbered.
            DomainObjectBase parentOfLinkNode = link.GetOwnerLinkNode().BelridorParent.BelridorParent;
            // For an LA hub enclosure the owner node's description is used instead of its numeric
            // number.
            if (parentOfLinkNode is Enclosure && ((Enclosure)parentOfLinkNode).ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ENCLOSURETYPE_LA_HUB)
            {
                linkNumber = link.GetOwnerLinkNode().LinkNodeInfo.Description;
            }
            else
            {
                linkNumber = link.GetOwnerLinkNode().LinkNodeInfo.LinkNodeInfoNumber.ToString();
            }
            return string.Format("{0} {1}", linkLabel, linkNumber);
        }

        /// <summary>
        /// Defines ten columns shared by both views. The id columns are uint and every other column
        /// is a string, so channel lists such as "5,6" fit the channel number column.
        /// </summary>
        private void InitializeReturnDataTable(DataTable returnDataTable, ReportTemplate reportTemplate)
        {
            returnDataTable.Columns.Add(areaIdColumnName, typeof(uint));
            returnDataTable.Columns.Add(areaNameColumnName, typeof(string));
            returnDataTable.Columns.Add(processorIdColumnName, typeof(uint));
            returnDataTable.Columns.Add(processorNameColumnName, typeof(string));
            returnDataTable.Columns.Add(zoneColumnName, typeof(string));
            returnDataTable.Columns.Add(channelNumberColumnName, typeof(string));
            returnDataTable.Columns.Add(controlTypeColumnName, typeof(string));
            returnDataTable.Columns.Add(dmxInputLinkIdColumnName, typeof(uint));
            returnDataTable.Columns.Add(dmxInputLinkNameColumnName, typeof(string));
            returnDataTable.Columns.Add(zoneNameColumnName, typeof(string));

        }
        #endregion
    }
}
