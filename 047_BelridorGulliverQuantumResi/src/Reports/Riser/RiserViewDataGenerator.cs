/*
 * Assembles the top-level riser report data as children of one main view, always in this order: an
 * optional network panel, a grid with floors as rows and risers as columns, a legend and a
 * wiring-notes block. Grid cells come from a group creator chosen by report preferences, and a
 * riser column is kept only when some cell in it holds a device. Wiring notes are a flag set built
 * from the network checks and from the link types the placeholder helper reports as supported.
 * Preferences and project state are read at call time, so each call reflects the current project.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.OneLineDrawLibrary.RiserReport;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.DomainObjects.Preferences;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Page-numbering inputs for the report; the generator reads none of these values itself and
    /// only hands the whole struct to the legend.
    /// </summary>
    public struct RiserReportParameters
    {
        public int PreviousPageCount { get; set; }
        public int TotalPageCount { get; set; }
        /// <summary>
        /// Used to identify whether the report is shown as a sub section or as a main view.
        /// </summary>
        public bool IsPartOfReportPackage { get; set; }
    }

    public class RiserViewDataGenerator : IRiserViewDataGenerator
    {
        /// <summary>
        /// Resolved once per generator; the main view and grid share its grid settings, while the
        /// network panel and wiring notes share its network panel settings.
        /// </summary>
        private FloorPlanShapeConfigurationManager floorPlanConfiguration = Singleton<FloorPlanShapeConfigurationManager>.Instance;

        /// <summary>
        /// The network panel is attached only when at least one network was added to it. The legend
        /// is created after the network and grid are already attached, and it receives the main
        /// view itself plus the page parameters.
        /// </summary>
        public IRiserViewData GetRiserViewData(RiserReportParameters riserReportParameters)
        {
            RiserViewData dataCollection = new RiserViewData(RiserViewType.MainView, null) { DrawingConfiguration = floorPlanConfiguration.RiserGridConfiguration };

            var networkData = CreateNetworkData();
            if (networkData.ChildViewData.Any())
            {
                dataCollection.AddChildData(networkData);
            }
            
			var floors = Project.Fetch().GetAllFloors();
            dataCollection.AddChildData(GetRiserGridViewData(floors, Project.Fetch().GetRisers()));
            dataCollection.AddChildData(new RiserLegendViewData(dataCollection, riserReportParameters));
            dataCollection.AddChildData(GetRiserWiringNotesData());
            return dataCollection;
        }
        
        private IRiserViewData GetRiserGridViewData(IEnumerable<Area> floors, IList<DomainObjects.Riser> risers)
        {
            var gridData = new RiserGridViewData { DrawingConfiguration = floorPlanConfiguration.RiserGridConfiguration };
            GetCellsViewData(gridData, floors, risers);
            return gridData;
        }

        private void GetCellsViewData(RiserGridViewData gridData, IEnumerable<Area> floors, IList<DomainObjects.Riser> risers)
        {
            bool hasSectionedColumns = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue("Reports", "ShowRiserSectionsRiserReport");
            // Keeps floors with at least one graphical sheet showing a visible device, then
            // reverses them so the last floor the project returns becomes the first row. ToList
            // fixes the result because it is walked once per riser and again for the row headers.
            floors = floors.Where(f => f.GetGraphicalSheets().Any(sheet => sheet.IsSheetHasAnyVisibleDevice())).Reverse().ToList();
            List<RiserGridHeader> columnHeaders = new List<RiserGridHeader>();
            if (hasSectionedColumns)
            {
                // Descending order on a bool puts the unspecified riser first, and the stable sort
                // keeps the other risers in project order. Cells are added column by column, one
                // per floor, so cell k lies in column k / floorCount. Example: three floors and
                // risers A, unspecified, B, where B has no devices, give the columns unspecified
                // (blank header) then A, and six cells.
                risers.OrderByDescending(riser => riser.IsUnspecifiedRiser).ForEach(riser =>
                {
                    List<IRiserViewData> riserColumnChildDatas = new List<IRiserViewData>();
                    floors.ForEach(floor =>
                    {
                        riserColumnChildDatas.Add(GetCellViewData(floor, riser, gridData));
                    });
                    // A column is dropped as a whole, header and cells, when none of its cells
                    // contains a device anywhere in its subtree.
                    if (riserColumnChildDatas.Any(item => IsNotEmpty(item)))
                    {
                        gridData.AddChildDataRange(riserColumnChildDatas.ToArray());
                        columnHeaders.Add(new RiserGridHeader(riser.Id, riser.IsUnspecifiedRiser ? string.Empty : riser.Name.ToUpperInvariant()));
                    }
                });
            }
            else
            {
                // Without sections the grid is a single column of floor cells with no riser, and
                // the column header list stays empty.
                floors.ForEach(floor =>
                {
                    gridData.AddChildData(GetCellViewData(floor, null, gridData));
                });
            }

            gridData.RowHeaders = floors.Select(floor => new RiserGridHeader(floor.Id, floor.Name.ToUpperInvariant())).ToList().AsReadOnly();
            gridData.ColumnHeaders = columnHeaders.AsReadOnly();
        }

        /// <summary>
        /// Depth-first check that returns true as soon as the item or any descendant is a device
        /// view, so a cell holding only empty groups counts as empty. Example: cell → group → empty
        /// group gives false, and cell → group → device gives true.
        /// </summary>
        private bool IsNotEmpty(IRiserViewData item)
        {
            if (item.ViewType == RiserViewType.DeviceView)
            {
                return true;
            }

            if (item.ChildViewData.Any(childItem => IsNotEmpty(childItem)))
            {
                return true;
            }

            return false;
        }

        private IRiserViewData GetCellViewData(Area floor, DomainObjects.Riser riser, IRiserViewData parentViewData)
        {
            // Both preferences are read again for every cell.
            RiserGroupBy groupBy = (RiserGroupBy)Singleton<PreferenceManager>.Instance.GetPreferenceValue("Reports", "RiserReportGroupBy");
            // Placeholder enclosures are shown only when placeholder links are not being created
            // and the preference is on. When links are created, the short-circuit means the
            // preference is never read.
            var showPlaceholderEnclosues = !RiserPlaceHolderLinkHelper.CreatePlaceHolderLinks && (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.DeviceLabel, PreferenceTypes.AlwaysShowPlaceHolders);
            RiserReportDataCreatorBase viewDataCreator = Singleton<RiserGroupViewDataCreatorFactory>.Instance.GetGroupViewDataCreator(groupBy, showPlaceholderEnclosues);
            if (viewDataCreator != null)
            {
                return viewDataCreator.CreateGroupViewData(floor, riser, parentViewData);
            }
            return null;
        }
     
        /// <summary>
        /// The first check adds its panel independently of the rest. The outer project check then
        /// picks a branch: the first branch can add only one panel type, and the second adds at
        /// most one panel from an if/else-if chain where the earliest true check wins, plus an
        /// independent cellular panel. The result may have no children, and the caller then leaves
        /// it out.
        /// </summary>
        private IRiserViewData CreateNetworkData()
        {
            RiserViewData networkData = new RiserViewData(RiserViewType.Network, null) { DrawingConfiguration = floorPlanConfiguration.RiserNetwrokPanelConfiguration };
            if (NetworkInformationProvider.IsMyRoomNetworkShownInReport())
            {
                networkData.AddChildData(new RiserNetworkViewData(NetworkType.MyRoom, networkData));
            }

            if (NetworkInformationProvider.IsEnterpriseVueProject())
            {
                if (NetworkInformationProvider.IsEnterpriseVueShownInReport())
                {
                    networkData.AddChildData(new RiserNetworkViewData(NetworkType.EnterpriseVue, networkData));
                }
            }
            else
            {
                if (NetworkInformationProvider.IsQuantumNetworkShownInReport() || NetworkInformationProvider.IsLimelightEthernetNetworkShownInReport())
                {
                    // Either check in the condition yields the same panel, and a project flag
                    // picks which of its two variants is used.
                    networkData.AddChildData(new RiserNetworkViewData(Project.Fetch().IsNetworkByBelridor ? NetworkType.QuantumDynetHW : NetworkType.QuantumDynetCS, networkData));
                }
                else if (NetworkInformationProvider.IsViveVueNetworkShownInReport())
                {
                    networkData.AddChildData(new RiserNetworkViewData(NetworkType.ViveVue, networkData));
                }
                else if (NetworkInformationProvider.IsOblaniaProject())
                {
                    networkData.AddChildData(new RiserNetworkViewData(NetworkType.Oblania, networkData));
                }

                if (NetworkInformationProvider.IsLimelightCellularNetworkShownInReport())
                {
                    networkData.AddChildData(new RiserNetworkViewData(NetworkType.LimelightCellular, networkData));
                }
            }

            return networkData;
        }

        private RiserWiringNotesViewData GetRiserWiringNotesData()
        {
            // These three notes are always present; the checks below only OR further flags in and
            // never remove any.
            WiringNotesTypes wiringNotesType = WiringNotesTypes.GeneralNotes |
                                          WiringNotesTypes.LegendHWQSQTPMultiDrop |
                                          WiringNotesTypes.Generic;

            if (NetworkInformationProvider.IsQuantumNetworkShownInReport())
            {
                wiringNotesType |= WiringNotesTypes.QuantumNetwork;
            }

            // Exactly one of these two notes is added when any supported link type is a QS link,
            // chosen by whether the license manager reports that processor in the project.
            if (RiserPlaceHolderLinkHelper.SupportedLinkTypes.Any(l => l.IsQSLinkType()))
            {
                if (QuantumLicenseManager.Instance.DoesProjectContainAthenaProcessor)
                {
                    wiringNotesType |= WiringNotesTypes.AthenaQS;
                }
                else
                {
                    wiringNotesType |= WiringNotesTypes.QSLink;
                }
            }

            if (RiserPlaceHolderLinkHelper.SupportedLinkTypes.Any(l => l.IsPowerPanelLink()))
            {
                wiringNotesType |= WiringNotesTypes.PanelLink;
            }

            // The general note is added for either link kind, then each specific note is added for
            // its exact link type, so both can appear together.
            if (RiserPlaceHolderLinkHelper.SupportedLinkTypes.Any(l => l.IsMyRoomPrimeOrPlusLink()))
            {
                wiringNotesType |= WiringNotesTypes.LegendMyRoomPlusLink;

                if (RiserPlaceHolderLinkHelper.SupportedLinkTypes.Any(l => l == LinkType.MyRoomPrime))
                {
                    wiringNotesType |= WiringNotesTypes.MyRoomPrime;
                }

                if (RiserPlaceHolderLinkHelper.SupportedLinkTypes.Any(l => l == LinkType.MyRoomPlus))
                {
                    wiringNotesType |= WiringNotesTypes.MyRoomPlus;
                }
            }

            if (RiserPlaceHolderLinkHelper.SupportedLinkTypes.Any(l => l.IsEcoOrDaliLink()))
            {
                wiringNotesType |= WiringNotesTypes.EcosystemLoop;
            }

            if (RiserPlaceHolderLinkHelper.SupportedLinkTypes.Any(l => l == LinkType.Quantum_ZoneBox))
            {
                wiringNotesType |= WiringNotesTypes.LegendRF3LinkDrivingPairs;
            }

            if (RiserPlaceHolderLinkHelper.SupportedLinkTypes.Any(l => l == LinkType.LL_Stand_Alone_Cat_5_6))
            {
                wiringNotesType |= WiringNotesTypes.LegendCrossover;
            }

            if (RiserPlaceHolderLinkHelper.SupportedLinkTypes.Any(l => l == LinkType.LL_Stand_Alone_GRAFIK_Eye))
            {
                wiringNotesType |= WiringNotesTypes.LegendGrafikEyeStandalone;
            }

            if (RiserPlaceHolderLinkHelper.SupportedLinkTypes.Any(l => l == LinkType.LL_Stand_Alone_5V_MAA))
            {
                wiringNotesType |= WiringNotesTypes.LegendPowPakStandAlone;

                if (!wiringNotesType.HasFlag(WiringNotesTypes.LegendPowPakCrossover))
                {
                    wiringNotesType |= WiringNotesTypes.LegendPowPakCrossover;
                }
            }

            // Show crossover notes in case of hwq+qs + DMX Panel.
            if (!wiringNotesType.HasFlag(WiringNotesTypes.LegendCrossover) && Project.Fetch().GetRootAreaParent().ObservableLinks.Any(l => l.LinkInfo.LinkType == LinkType.Nwk_DMX && l.DevicesOnLink.Any(d => d.ModelInfo.EnclosureDeviceInfo != null && d.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Athena_DMX_Panel)))
            {
                // The HasFlag test comes first, so the scan over every root-area link and its
                // devices for a DMX link carrying a DMX panel enclosure is skipped when an earlier
                // link-type check already set the crossover note.
                wiringNotesType |= WiringNotesTypes.LegendCrossover;
            }

            // The same switch that adds this note also turns off placeholder enclosures in the
            // grid cells.
            if (RiserPlaceHolderLinkHelper.CreatePlaceHolderLinks)
            {
                wiringNotesType |= WiringNotesTypes.PlaceHolderLinks;
            }

            return new RiserWiringNotesViewData(wiringNotesType, null) { DrawingConfiguration = floorPlanConfiguration.RiserNetwrokPanelConfiguration };
        }
    }
}
