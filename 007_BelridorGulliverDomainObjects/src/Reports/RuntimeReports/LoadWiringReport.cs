/*
 * Builds a one-column DataTable in which every row holds a map from slot number to enclosure id,
 * so that at most two lighting modules are printed per row. Execute creates the table.
 * GetLoadWiringReport then walks every enclosure of every leaf area: modular panels go to the RPM
 * or DPM handler, and other DPM-kit enclosures go to AddDPMPanelsInDataTable. All handlers write
 * to the shared pending dictionary enclosureSlotNumberList. CreateRowAndInsertList copies that
 * dictionary into a new row and clears it, so a module listed for a one-page report is flushed on
 * its own. A last flush after the walk writes whatever is still pending.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// Execute must run before any private helper, because it creates the table and, through
    /// GetLoadWiringReport, the pending dictionary that all the helpers write to.
    /// </summary>
    internal class LoadWiringReport : DomainObjectReportBase
    {
        /// <summary>
        /// Replaced on each run by the leaf areas of the first domain's root area.
        /// </summary>
        private List<Area> areaList = new List<Area>();

        /// <summary>
        /// Created by InitializeReturnDataTable; every helper that makes rows expects it to be set.
        /// </summary>
        private DataTable? returnDataTable;

        /// <summary>
        /// Holds the last row created; only rows made in CreateRowAndInsertList are added to the
        /// table.
        /// </summary>
        private DataRow? collectionRow;

        /// <summary>
        /// Pending slot-to-enclosure-id pairs for the next row, keyed by slot position, or 1 and 2
        /// for plain DPM enclosures, or -1 for the dummy MI entry; Dictionary.Add throws on a
        /// repeated key.
        /// </summary>
        private Dictionary<int, uint>? enclosureSlotNumberList;

        /// <summary>
        /// Name of the table's only column, whose cells hold a Dictionary&lt;int, uint&gt;.
        /// </summary>
        private const string enclosureSlotMap = "EnclosureSlotMap";

        /// <summary>
        /// Module appearances that get a row of their own inside a modular panel, unless the panel
        /// is a domestic DRP panel, where every module does.
        /// </summary>
        private static IList<object> ListOfModularPanelDeviceWithOnePageReport = new List<object>
        {
            ModelAppearanceType.DPMKits.DPM,
            ModelAppearanceType.DPMKits.DPMAdapter,
            ModelAppearanceType.RPMKits.RPM,
            ModelAppearanceType.DPMKits.DynetControlDimming,
            ModelAppearanceType.DPMKits.DPMVariMAX,
            ModelAppearanceType.DPMKits.DPmHomeBridge,
            ModelAppearanceType.DPMKits.DPMEmergencyLoadControlMax,
        };

        // Devices that are to be first on the page in the report. This is to handle
        // an unexpected behavior in the report fro desginer.
        private static IList<object> ListOfDeviceWithOnePageReport = new List<object>
        {
            ModelAppearanceType.DPMKits.DPKitOne3CCTHC,
            ModelAppearanceType.DPMKits.DPKitOne12CHCMLVController,
            ModelAppearanceType.DPMKits.DPKitOne12CHCMLVController,
            ModelAppearanceType.DPMKits.DPKitOne12CHCMLVController,
            ModelAppearanceType.DPMKits.DPMVariMAX,
            ModelAppearanceType.DPMKits.DynetControlDimming,
            ModelAppearanceType.DPMKits.DPmHomeBridge,
        };

        /// <summary>
        /// Builds a new table on every call, so earlier results are not carried over; the returned
        /// table is the instance also kept in returnDataTable.
        /// </summary>
        internal override DataTable? Execute(ReportTemplate reportTemplate)
        {
            returnDataTable = InitializeReturnDataTable(reportTemplate);

            GetLoadWiringReport();

            return returnDataTable;
        }

        /// <summary>
        /// Adds the slot of the enclosure's controlling device after its RPM modules, so it shares
        /// a row with the last module when one is left pending. With modules at positions 3, 2 and
        /// 1 the rows become {3,2} and {1, interface slot}.
        /// </summary>
        private void AddControllingDeviceSlotInDataTableForRPM(Enclosure enclosure)
        {
            int deviceSlot;

            if (enclosure.ContainsQSInterfaceForLegacyPanel)
            {
                deviceSlot = (int)enclosure.GetEnclosureDevices().Where(p => (p.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LegacyAdapterForWorkbench)).FirstOrDefault()?.Position;
            }
            else
            {
                var interfaceDevice = enclosure.GetEnclosureDevices().Where(p => (p.ModelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.EnclosureInterface)).FirstOrDefault();
                if (interfaceDevice == null)
                {
                    return;
                }

                deviceSlot = (int)interfaceDevice.Position;
            }

            AddModuleToEnclosureSlotNumberListMap(deviceSlot, enclosure.Id);
        }

        private void AddDPMPanelsInDataTable(Enclosure enclosure)
        {
            // A DPM enclosure gets a row of its own: pending entries are flushed first, then a row
            // holding only slot 1 is written.
            if ((ModelAppearanceType.DPMKits)enclosure.ModelInfo.ModelAppearance == ModelAppearanceType.DPMKits.DPM)
            {
                if (enclosureSlotNumberList.Count != 0)
                {
                    CreateRowAndInsertList();
                }

                enclosureSlotNumberList.Add(1, enclosure.Id);
                CreateRowAndInsertList();
                return;
            }

            // Handle certain modules specifically to ensure they are on the second page in the report.
            if (DeviceExistInOnePageReport(enclosure.ModelInfo.ModelAppearance, enclosure))
            {
                if (enclosureSlotNumberList.Count != 0)
                {
                    CreateRowAndInsertList();
                }

                enclosureSlotNumberList.Add(1, enclosure.Id);
                CreateRowAndInsertList();
                return;
            }

            // Other enclosures are paired: the first takes slot 1 and the second takes the last
            // key plus one. For A, B, C this gives the row {1:A, 2:B} and leaves {1:C} pending.
            if (enclosureSlotNumberList.Count < 2)
            {
                int slotNumber = (enclosureSlotNumberList.Count > 0) ? enclosureSlotNumberList.Keys.ToList()[enclosureSlotNumberList.Count - 1] + 1 : 1;
                enclosureSlotNumberList.Add(slotNumber, enclosure.Id);
            }
            else
            {
                CreateRowAndInsertList();
                enclosureSlotNumberList.Add(1, enclosure.Id);
            }
        }

        /// <summary>
        /// Positions are taken in reverse order, so rows list modules from the last position back
        /// to the first; empty positions and non-DPM devices are skipped.
        /// </summary>
        private void AddModularPanelDPMPanelsInDataTable(Enclosure enclosure)
        {
            foreach (var enclosurePosition in enclosure.ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos.Reverse())
            {
                var position = enclosurePosition.EnclosureDevicePositionNumber;
                var enclosureDevice = enclosure.GetEnclosureDeviceAtPosition((uint)enclosurePosition.EnclosureDevicePositionNumber);
                if (enclosureDevice != null && enclosureDevice.ModelAppearance is ModelAppearanceType.DPMKits)
                {
                    // Handle certain modules specifically to ensure they are on the second page in the report.
                    if (DeviceExistInOnePageReport(enclosureDevice.ModelAppearance, enclosure))
                    {
                        if (enclosureSlotNumberList.Count != 0)
                        {
                            CreateRowAndInsertList();
                        }

                        enclosureSlotNumberList.Add(position, enclosure.Id);
                        CreateRowAndInsertList();
                        continue;
                    }

                    AddModuleToEnclosureSlotNumberListMap(position, enclosure.Id);
                }
            }

            // A panel with an LV compartment also gets a dummy MI entry after its modules, which
            // pairs with the last module or starts a new row.
            if (!enclosure.ModelInfo.DoesntHaveLVCompartment)
            {
                AddDummyMIInDataTable(enclosure.Id);
            }
        }

        /// <summary>
        /// Slot -1 marks the dummy MI entry, as no real position has that number.
        /// </summary>
        private void AddDummyMIInDataTable(uint enclosureId)
        {
            AddModuleToEnclosureSlotNumberListMap(-1, enclosureId);
        }

        private void AddRPMPanelsInDataTable(Enclosure enclosure)
        {
            // The caller has just flushed, so clearing here starts from an empty list, and this
            // row is not added to the table.
            collectionRow = returnDataTable.NewRow();
            enclosureSlotNumberList.Clear();
            foreach (var enclosurePosition in enclosure.ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos.Reverse())
            {
                var position = enclosurePosition.EnclosureDevicePositionNumber;
                var enclosureDevice = enclosure.GetEnclosureDeviceAtPosition((uint)enclosurePosition.EnclosureDevicePositionNumber);
                // RPMHomeBridge modules are left out of the rows even though they are RPM kits.
                if (enclosureDevice != null && enclosureDevice.ModelAppearance is ModelAppearanceType.RPMKits && !enclosureDevice.ModelAppearance.Equals(ModelAppearanceType.RPMKits.RPMHomeBridge))
                {
                    // Handle certain modules specifically to ensure they are on the second page in the report.
                    if (DeviceExistInOnePageReport(enclosureDevice.ModelAppearance, enclosure))
                    {
                        if (enclosureSlotNumberList.Count != 0)
                        {
                            CreateRowAndInsertList();
                        }

                        enclosureSlotNumberList.Add(position, enclosure.Id);
                        CreateRowAndInsertList();
                        continue;
                    }

                    AddModuleToEnclosureSlotNumberListMap(position, enclosure.Id);
                }
            }

            AddControllingDeviceSlotInDataTableForRPM(enclosure);
        }

        /// <summary>
        /// Flushes before adding when two entries are pending, so a row never gets more than two.
        /// Slots 5, 4, 3 give the row {5:id, 4:id} and leave {3:id} pending.
        /// </summary>
        private void AddModuleToEnclosureSlotNumberListMap(int slotNumber, uint enclosureId)
        {
            if (enclosureSlotNumberList.Count == 2)
            {
                CreateRowAndInsertList();
            }

            enclosureSlotNumberList.Add(slotNumber, enclosureId);
        }

        /// <summary>
        /// The entries are copied into a new dictionary because the shared one is cleared and
        /// reused right after; with nothing pending no row is added, so callers can flush without
        /// checking first.
        /// </summary>
        private void CreateRowAndInsertList()
        {
            if (enclosureSlotNumberList != null && enclosureSlotNumberList.Count > 0)
            {
                Dictionary<int, uint> tempEnclosureList = new Dictionary<int, uint>();
                foreach (var item in enclosureSlotNumberList.Keys.ToList())
                {
                    tempEnclosureList.Add(item, enclosureSlotNumberList[item]);
                }

                collectionRow = returnDataTable.NewRow();
                collectionRow[enclosureSlotMap] = tempEnclosureList;
                returnDataTable.Rows.Add(collectionRow);
                enclosureSlotNumberList.Clear();
            }
        }

        private void GetLoadWiringReport()
        {
            // Only the first domain's root area is walked.
            var rootArea = Project.Fetch().GetDomains()[0].RootArea;
            areaList.Clear();
            areaList = rootArea.GetAllLeafAreas(false);
            enclosureSlotNumberList = new Dictionary<int, uint>();

            // Records whether the previous enclosure was a modular panel, so that a following
            // plain DPM enclosure starts a new row and is not paired with modules left over from
            // that panel.
            bool isModularPanel = false;

            foreach (Area area in areaList)
            {
                foreach (Enclosure enclosure in area.GetEnclosures())
                {
                    if (enclosure.IsModularPanel)
                    {
                        isModularPanel = true;
                        // The RPM check comes first, so a panel whose positions allow both kit
                        // types uses the RPM layout; a modular panel matching neither adds
                        // nothing.
                        if (IsEnclosureValidForRPMPanelTypeReport(enclosure))
                        {
                            CreateRowAndInsertList();
                            AddRPMPanelsInDataTable(enclosure);
                        }
                        else if (IsEnclosureValidForDPMPanelTypeReport(enclosure))
                        {
                            CreateRowAndInsertList();
                            AddModularPanelDPMPanelsInDataTable(enclosure);
                        }
                    }
                    else if (enclosure.ModelInfo.ModelAppearance is ModelAppearanceType.DPMKits)
                    {
                        if (isModularPanel)
                        {
                            CreateRowAndInsertList();
                        }

                        AddDPMPanelsInDataTable(enclosure);
                        // Cleared after each plain DPM enclosure, so only a switch from a modular
                        // panel forces the flush.
                        isModularPanel = false;
                    }
                }
            }

            // Writes the entries still pending after the last enclosure.
            CreateRowAndInsertList();
        }

        private static bool IsEnclosureValidForRPMPanelTypeReport(Enclosure enclosure)
        {
            // True when any position allows at least one model with an RPM-kit appearance; this is
            // judged from the allowed models, not from installed devices.
            return enclosure.ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos.FirstOrDefault(enclosureDevicePosition => enclosureDevicePosition.ModelInfos.FirstOrDefault(modelinfo => modelinfo.ModelAppearance is ModelAppearanceType.RPMKits) != null) != null;
        }

        /// <summary>
        /// MyRoom DIN rail panels are never reported here, whatever their positions allow.
        /// </summary>
        private static bool IsEnclosureValidForDPMPanelTypeReport(Enclosure enclosure)
        {
            // DPM IoT Panel report should use DPM layout
            if (!enclosure.ModelInfo.IsMyRoomDinRailPanel())
            {
                // True when any position allows a model with a DPM-kit appearance.
                return enclosure.ModelInfo.EnclosureInfo.EnclosureDevicePositionInfos.FirstOrDefault(enclosureDevicePosition => enclosureDevicePosition.ModelInfos.FirstOrDefault(modelinfo => modelinfo.ModelAppearance is ModelAppearanceType.DPMKits) != null) != null;
            }

            return false;
        }

        private bool CurrentRowHasAnyAssignedRPM(Enclosure enclosure, List<int> SlotNumbers)
        {
            foreach (int slot in SlotNumbers)
            {
                if (enclosure.GetEnclosureDeviceAtPosition((uint)slot) != null)
                {
                    return true;
                }
            }

            return false;
        }

        private DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
        {
            // The single column is typed as Dictionary<int, uint>, matching the copies stored by
            // CreateRowAndInsertList.
            DataTable returnDataTable = new DataTable()
            {
                Columns =
                {
                    {enclosureSlotMap, typeof (Dictionary<int, uint>)}
                }
            };
            return returnDataTable;
        }

        /// <summary>
        /// Membership is tested with Contains on boxed enum values, so an appearance matches only a
        /// list entry of the same enum type and value.
        /// </summary>
        private static bool DeviceExistInOnePageReport(object modelApperance, Enclosure enclosure)
        {
            var result = false;

            if (enclosure.IsModularPanel)
            {
                // All DPMs of domestic MyRoom DIN Rail Panel always display at Page 1
                result = enclosure.ModelInfo.IsDomesticDRPPanel || ListOfModularPanelDeviceWithOnePageReport.Contains(modelApperance);
            }
            else
            {
                result = ListOfDeviceWithOnePageReport.Contains(modelApperance);
            }

            return result;
        }
    }
}
