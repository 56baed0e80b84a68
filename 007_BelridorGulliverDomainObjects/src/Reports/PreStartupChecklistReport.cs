/*
 * Walks the project's root area once to collect control-station devices, enclosure devices, switch
 * legs, smart lamps and enclosures, and derives a set of booleans from them and from
 * licence-manager flags. For each checklist whose condition holds, one Add method builds a fresh
 * four-column DataTable from GetCheckOffListTableSchema, fills rows through GetCheckOffData (which
 * turns string keys into localized text) and stores the table in checkOffListData under its
 * ChecklistType. Each row carries a GroupID for its section and a serial number that restarts at 1
 * in each section. A few sections number themselves through the shared AutoIncrementingIndex
 * counter instead of literals. The CCX table is steered by a small struct of flags that is filled
 * in before that table is built. GetCheckOffListData returns the same dictionary it filled, so one
 * instance serves one call.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>
    /// Per-instance state is the project captured at construction, the dictionary of finished
    /// tables and the shared serial counter; a caller creates an instance, calls
    /// GetCheckOffListData once and reads the returned dictionary.
    /// </summary>
    public class PreStartupChecklistReport
    {

        /// <summary>
        /// Backing value for AutoIncrementingIndex. It starts at 0, but every use in this class
        /// assigns 1 through the setter before reading, so the first serial handed out in a section
        /// is 1. AddCheckOffListForCCX and AddCheckOffListForQsDinPanel share it, which is why each
        /// resets it before numbering.
        /// </summary>
        private int index;
        /// <summary>
        /// The field initializer captures the project once, when the instance is created, so
        /// Project.Fetch() runs at construction rather than when GetCheckOffListData is called.
        /// RootArea and the hub decision both read this captured instance.
        /// </summary>
        private readonly Project Project = Project.Fetch();
        /// <summary>
        /// Result map holding one DataTable per ChecklistType. Entries go in through
        /// Dictionary.Add, which throws ArgumentException when the key already exists. Each Add
        /// method can therefore run only once per instance, and a second call to
        /// GetCheckOffListData on the same instance throws at the always-added
        /// GeneralQuantumRequirements table.
        /// </summary>
        private readonly Dictionary<ChecklistType, DataTable> checkOffListData = [];
        /// <summary>
        /// The localization reader is obtained at construction. GetCheckOffData uses it to turn
        /// every I18NStringKey into the text stored in the Content and Header columns.
        /// </summary>
        private readonly IBelridorI18NReaderInstance languageManager = VisualIdManager.GetManager().GetI18NManager();

        /// <summary>
        /// The body does nothing itself: the field initializers have already fetched the project
        /// and the localization reader by the time it runs.
        /// </summary>
        public PreStartupChecklistReport()
        {

        }

        /// <summary>
        /// Gets a reference to the root area of the project.
        /// </summary>
        private Area RootArea
        {
            // The getter is recomputed on every access, so each use re-reads the configuration and
            // walks the domain list again. GetCheckOffListData reads it for each collection it
            // gathers, for the zone test and twice more for the link tests.
            get
            {
                // The product type decides the shape of the hierarchy. In a processor-system based
                // hierarchy the root area hangs under the first child processor system of the
                // first domain; otherwise it belongs to the first domain directly.
                if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
                {
                    // Only index 0 is read at both levels, so the checklist scans only the area
                    // tree reached through the first domain and its first child processor system.
                    return Project.GetDomains()[0].GetChildProcessorSystems()[0].RootArea;
                }
                return Project.GetDomains()[0].RootArea;
            }
        }

        /// <summary>
        /// Gets or sets an auto-incrementing index which will be represented to the user as a checklist serial number.
        /// </summary>
        private int AutoIncrementingIndex
        {
            // The getter post-increments: it returns the current value and then adds one. After
            // setting the counter to 1, three reads yield 1, 2 and 3 and leave 4 behind. Every
            // read consumes a number, so a read anywhere other than the serial argument would skip
            // a serial.
            get { return index++; }
            // Assigning a value restarts the sequence. Callers set it to 1 at the start of each
            // section so that numbering restarts for every GroupID.
            set { index = value; }
        }

        /// <summary>
        /// Each call creates a new, empty table, so no two checklists share rows. Column order
        /// matters because GetCheckOffData returns object arrays in the order group id, serial
        /// number, content, header. DataTable.Rows.Add maps those values to these columns by
        /// position and converts each one to the column's type.
        /// </summary>
        private DataTable GetCheckOffListTableSchema()
        {
            return new DataTable
            {
                Columns = { { "GroupID", typeof(int) }, { "SerialNumber", typeof(string) }, { "Content", typeof(string) }, { "Header", typeof(string) } }
            };
        }

        /// <summary>
        /// Runs the whole decision pass and returns checkOffListData itself, not a copy. The
        /// general quantum requirements table is always added. Every other table is added only when
        /// its condition on the project's devices, zones, links, fixtures or licence flags holds.
        /// The myRoomPlus and myRoomPrime helpers are always consulted last and decide for
        /// themselves. Because every table goes in through Dictionary.Add, call this method once
        /// per instance.
        /// </summary>
        public Dictionary<ChecklistType, DataTable> GetCheckOffListData()
        {
            // The five collections are fetched once from RootArea and reused by the tests below.
            // hubPanels serves only the QSHub test.
            ReadOnlyCollection<ControlStationDevice> hubPanels = RootArea.GetAllControlStationDevices();
            ReadOnlyCollection<EnclosureDevice> enclosureDevices = RootArea.GetAllEnclosureDevices();
            ReadOnlyCollection<SwitchLeg> switchLegs = RootArea.GetAllSwitchLegs();
            ReadOnlyCollection<SmartLampBase> smartLamps = RootArea.GetAllSmartLamps();
            ReadOnlyCollection<Enclosure> enclosures = RootArea.GetAllEnclosures();

            // The CCX flags start all false and are switched on one by one below. The struct is
            // passed by value, so AddCheckOffListForCCX sees the flags exactly as they stand at
            // the moment of the call.
            AthenaCCXChecklistParameters athenaCCXChecklistParameters = new AthenaCCXChecklistParameters
            {
                showOblaniaLinearCheckList = false,
                showCCXSection = false,
                showOblaniaLightBarSlimCheckList = false,
                showOblaniaCheckList = false,
                showAthenaWirelessNodeChecklist = false
            };

            // True when at least one control-station device has class QSHub. It later adds the
            // GraphikQS table and also feeds the local showOblaniaCheckList.
            bool hasHub = hubPanels.FirstOrDefault(device => device.DeviceClassType == DeviceClass.QSHub) is not null;
            // True when any enclosure device has one of four processor classes: POLHubProc,
            // QSNEcosystemProcessor, LightingProcessor_l_Series or OmnistatControlConsole. It adds
            // the QSNEco table and also feeds showOblaniaCheckList.
            bool hasPorL
                = enclosureDevices.FirstOrDefault(device => device.DeviceClassType == DeviceClass.POLHubProc
                                                            || device.DeviceClassType == DeviceClass.QSNEcosystemProcessor ||
                                                            device.DeviceClassType == DeviceClass.LightingProcessor_l_Series
                                                            || device.DeviceClassType == DeviceClass.OmnistatControlConsole) != null;

            // This local is separate from athenaCCXChecklistParameters.showOblaniaCheckList and
            // decides only the GeneralEcosystem table. It is true for a hub, for one of the
            // processor classes above, or for any enclosure device whose parent enclosure type is
            // exactly Athena. For example, a project with one Athena enclosure and no hub still
            // gets the GeneralEcosystem table.
            bool showOblaniaCheckList = hasHub || hasPorL
                                              || enclosureDevices.FirstOrDefault(device => device.ParentPanel.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Athena) is not null;

            // This table is added unconditionally and first, so every result contains at least the
            // GeneralQuantumRequirements table.
            AddCheckOffListforGeneralQuantumRequirements();
            // The Vive table is added only when the licence-manager singleton reports
            // IsExclusiveViveSystem; when that flag is false the table is left out.
            if (QuantumLicenseManager.Instance.IsExclusiveViveSystem)
            {
                AddCheckOffListForVive();
            }

            // Add Hub checklist
            if (Project.IsQuantumSelectProject)
            {
                // The hub table depends only on the project flag IsQuantumSelectProject, not on
                // whether a QSHub device was found above.
                AddCheckOffListForHUB();
            }

            // Any enclosure device whose parent enclosure type satisfies IsPhoenixLightingHub adds
            // the Athena table.
            if (enclosureDevices.Any(device => device.ParentPanel.ModelInfo.EnclosureInfo.EnclosureType.IsPhoenixLightingHub()))
            {
                AddCheckOffListForAthena();
            }

            // True when any switch leg has at least one assigned fixture whose load type satisfies
            // IsOblaniaLinear; the extension method is called in its static form with the full
            // namespace. The value feeds the argument that becomes the Oblania table's third
            // section, and it gates the linear flags of the CCX table.
            bool systemHasOblaniaLinear = switchLegs.Any(swl => swl.AssignedFixture.Any(fix =>
                                                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadTypeExtensionMethods.IsOblaniaLinear(fix.LoadType)
                                                    ));

            // This test runs on the parent enclosure type of every enclosure device. A
            // CCX-compatible enclosure alone is enough to build the CCX table, even when no
            // section flag is set.
            bool systemHasCCX = enclosureDevices.Any(device => device.ParentPanel.ModelInfo.EnclosureInfo.EnclosureType.IsCCXCompatible());

            // Set before the Oblania decision because athenaShowN4Checklist reads it. A
            // ClearConnectTypeX hub turns on section 3 of the CCX table.
            athenaCCXChecklistParameters.showCCXSection = enclosureDevices.Any(device => device.ParentPanel.ModelInfo.EnclosureInfo.EnclosureType.IsClearConnectTypeXHub());

            // Add Oblania Check lists
            if (RootArea.GetAllZones().Any(zone => zone.LoadType.IsLegacyKNET())
                || enclosureDevices.Any(ed => ed.ParentPanel.ModelInfo.EnclosureInfo.EnclosureType.IsOblaniaHubOrNode()))
            {
                // True only when Oblania linear fixtures exist and there is neither a
                // ClearConnectTypeX hub nor a CCX-compatible enclosure. For example, linear
                // fixtures plus a CCX-compatible enclosure give false: the Oblania table, if built,
                // then omits its third section, and the linear items appear in section 4 of the
                // CCX table instead.
                bool athenaShowN4Checklist = !athenaCCXChecklistParameters.showCCXSection && !systemHasCCX && systemHasOblaniaLinear;
                // The first argument is true when some enclosure device's parent enclosure type is
                // ClearConnectType4Node; it becomes showN4 and adds group 2. athenaShowN4Checklist
                // becomes addLinearSection and adds group 3.
                AddCheckOffListForOblaniaNet(enclosureDevices.Any(ed => ed.ParentPanel.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.ClearConnectType4Node),
                    athenaShowN4Checklist);
            }

            // An AthenaWirelessNode1PX device turns on section 1 of the CCX table. This flag on
            // its own is not one of the conditions that cause the table to be built.
            athenaCCXChecklistParameters.showAthenaWirelessNodeChecklist = enclosureDevices.Any(ed => ed.EnclosureDeviceType == EnclosureDeviceType.AthenaWirelessNode1PX);

            // Set from smart lamps whose assigned fixture's load type satisfies SupportsSmartLamp.
            // The linear checks below can only raise this flag to true, never clear it.
            athenaCCXChecklistParameters.showOblaniaCheckList = smartLamps.Any(sl => sl.AssignedFixture.LoadType.SupportsSmartLamp());
            // Add CCX checklist
            if (athenaCCXChecklistParameters.showOblaniaCheckList || systemHasOblaniaLinear || athenaCCXChecklistParameters.showCCXSection || systemHasCCX)
            {
                // The linear and LightBarSlim flags are worked out only when Oblania linear fixtures
                // exist. Without such fixtures both stay false and section 4 of the CCX table is
                // skipped.
                if (systemHasOblaniaLinear)
                {
                    // The linear items count Oblania linear fixtures whose product type is anything
                    // other than LightBarSlim.
                    athenaCCXChecklistParameters.showOblaniaLinearCheckList = switchLegs.Any(swl => swl.AssignedFixture.Any(fix =>
                                           Belridor.Gulliver.Infrastructure.DomainObjectFramework.LoadTypeExtensionMethods.IsOblaniaLinear(fix.LoadType)
                                           && fix.FixtureProductType != SmartLampFixtureType.LightBarSlim));
                    // This test looks only at the fixture product type, not at IsOblaniaLinear. Once
                    // this block is entered, any LightBarSlim fixture on any switch leg counts.
                    athenaCCXChecklistParameters.showOblaniaLightBarSlimCheckList = switchLegs.Any(swl => swl.AssignedFixture.Any(fix =>
                                                                fix.FixtureProductType == SmartLampFixtureType.LightBarSlim));
                    // Either kind of linear fixture also forces section 2 of the CCX table on,
                    // even when no smart lamp matched above.
                    if (athenaCCXChecklistParameters.showOblaniaLinearCheckList || athenaCCXChecklistParameters.showOblaniaLightBarSlimCheckList)
                    {
                        athenaCCXChecklistParameters.showOblaniaCheckList = true;
                    }
                }
                // Reached when any of the four conditions holds. If only systemHasCCX is true, the
                // table is still added, and it has no rows unless the wireless-node flag supplies
                // section 1.
                AddCheckOffListForCCX(athenaCCXChecklistParameters);
            }

            // Add General Ecosystem checklist
            if (showOblaniaCheckList)
            {
                // This uses the local showOblaniaCheckList computed near the top, not the struct
                // field of the same name.
                AddCheckOffListForGeneralEcosystem();
            }

            if (hasHub)
            {
                // A QSHub control-station device adds the GraphikQS table.
                AddCheckOffListForGraphikQS();
            }

            if (hasPorL)
            {
                // One of the four processor classes tested for hasPorL adds the QSNEco table.
                AddCheckOffListForQSNEco();
            }

            // Add QSN4T4S checklist
            if (enclosureDevices.FirstOrDefault(device => device.DeviceClassType == DeviceClass.QS4TNhekM03
                                               || device.DeviceClassType == DeviceClass.QS4TNoSwStl_a_Series
                                               || device.DeviceClassType == DeviceClass.QS4TNoSwStlM03
                                               || device.DeviceClassType == DeviceClass.QS4TNhek_l_Series
                                               || device.DeviceClassType == DeviceClass.IPGateway
                                               || device.DeviceClassType == DeviceClass.CWGateway
                                               || device.DeviceClassType == DeviceClass.WGW
                                               || device.DeviceClassType == DeviceClass.QS4TNoSw) != null)
            {
                // Any enclosure device of the listed QS4T, gateway or QS4TNoSw classes adds the
                // QSN4T4S table. Here FirstOrDefault(...) != null serves as an existence test.
                AddCheckOffListForQSN4T4S();
            }

            // Add Panels checklist
            if (enclosureDevices.FirstOrDefault(device => device.ParentPanel.ModelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel()) != null)
            {
                // Any enclosure device whose parent enclosure type satisfies IsAPowerPanel adds
                // the Panels table.
                AddCheckOffListForPanels();
            }

            // Add QSM checklist
            if (enclosureDevices.FirstOrDefault(device => device.ParentPanel.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QSM) != null)
            {
                // An exact match on EnclosureType.QSM adds the QSM table.
                AddCheckOffListForQSM();
            }

            if (QuantumLicenseManager.Instance.IsProjectContainsMyRoomProcessor)
            {
                // The myRoom processor, lighting and shade tables each depend on a single
                // licence-manager flag and on nothing from the device collections gathered above.
                AddCheckOffListFormyRoomProcessor();
            }

            if (QuantumLicenseManager.Instance.IsLightingLoadOnmyRoomLink)
            {
                AddCheckOffListFormyRoomLighting();
            }

            // HVAC is the one myRoom table with project-based alternatives to its licence flag. A
            // DAL link with more than one assigned link node also adds it. So does a link whose
            // type satisfies IsMyRoomLink and whose ObservableAssignedZones is non-null and holds
            // at least one DeviceZone. The null test short-circuits before OfType, which would
            // throw on a null source.
            if (QuantumLicenseManager.Instance.IsHVACLoadOnmyRoomLink
                 || RootArea.RootAreaParent.GetLinks().Any(l => l.LinkInfo.LinkType == LinkType.DAL && l.GetAssignedLinkNodes().Count > 1)
                 || RootArea.RootAreaParent.GetLinks().Any(a => a.LinkInfo.LinkType.IsMyRoomLink() && a.ObservableAssignedZones != null && a.ObservableAssignedZones.OfType<DeviceZone>().Any()))
            {
                AddCheckOffListFormyRoomHVAC();
            }

            if (QuantumLicenseManager.Instance.IsShadeLoadOnmyRoomLink)
            {
                AddCheckOffListFormyRoomShades();
            }
            // The access-control table needs both the door-lock licence enabled and a selected
            // door-lock licence type other than None.
            if (QuantumLicenseManager.Instance.IsDoorLockLicenseEnabled && (QuantumLicenseManager.Instance.SelectedDoorLockLicenseType != RentaTiawareLicenseType.None))
            {
                AddCheckOffListFormyRoomCELS();
            }

            // PMS needs both a PMS server in the project and the PMS licence; either one alone
            // adds nothing.
            if (QuantumLicenseManager.Instance.IsProjectContainsPMSServer && QuantumLicenseManager.Instance.IsPMSLicensePresent)
            {
                AddCheckOffListFormyRoomPMS();
            }
            // HotSOS depends only on HotSOSLicenseExist over the selected software licences. It
            // can therefore appear alongside the PMS table, which shares its first item.
            if (QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses.HotSOSLicenseExist())
            {
                AddCheckOffListFormyRoomHotSOS();
            }

            // Any enclosure device whose class satisfies IsDfcHospitality adds the
            // switching-and-dimming table.
            if (enclosureDevices.Any(encD => encD.DeviceClassType.IsDfcHospitality()))
            {
                AddCheckOffListFormyRoomSwitchingDimmingModule();
            }

            // This test runs on enclosures rather than enclosure devices. The flag passed in is
            // true when any enclosure, not necessarily the one that matched here, is a 120V QS DIN
            // rail panel; it adds one extra row to section 2 of the table.
            if (enclosures.Any(enclosure => enclosure.IsQSDinRailPanel))
            {
                AddCheckOffListForQsDinPanel(enclosures.Any(enclosure =>
                     enclosure.Is120VQSDinRailPanel));
            }

            // The myRoomPlus and myRoomPrime helpers are created afresh here and decide through
            // IsCheckListRequired whether to contribute. Their tables come from their own GetData,
            // not from GetCheckOffListTableSchema.
            AddCheckOffListFormyRoomPlus();
            AddCheckOffListFormyRoomPrime();
            // The caller receives the field itself, so changes the caller makes to the dictionary
            // are changes to this instance's state.
            return checkOffListData;
        }

        private void AddCheckOffListforGeneralQuantumRequirements()
        {
            // This always-present table has eighteen items in group 1, all under the same header
            // key, with serial numbers written as literals rather than drawn from the counter.
            DataTable generalRequirementsCheckList = GetCheckOffListTableSchema();

            // Every row in this table passes the same enableGFI header key, so the whole list
            // renders as one section.
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_enableBFI_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_AutoInstall_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_checklist_remoteAccess_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "5", I18NStringKeys.SI_GMSw_I1181_checklist_gfidAutoConfigDevice_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "6", I18NStringKeys.SI_GMSw_I1181_checklist_gfidAutoConfigScenario_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "7", I18NStringKeys.SI_GMSw_I1181_checklist_gfidAutoConfigRouting_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "8", I18NStringKeys.SI_GMSw_I1181_checklist_gfidROoms_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "9", I18NStringKeys.SI_GMSw_I1181_checklist_paintModeToLockExpansionMode_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "10", I18NStringKeys.SI_GMSw_I1181_checklist_lightingApp_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "11", I18NStringKeys.SI_GMSw_I1181_checklist_OEMConfigTool_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "12", I18NStringKeys.SI_GMSw_I1181_checklist_gfatXMLSource_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "13", I18NStringKeys.SI_GMSw_I1181_checklist_style_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "14", I18NStringKeys.SI_GMSw_I1181_checklist_override_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "15", I18NStringKeys.SI_GMSw_I1181_checklist_autodeploy_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "16", I18NStringKeys.SI_GMSw_I1181_checklist_tuning_link_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "17", I18NStringKeys.SI_GMSw_I1181_checklist_timeclock_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "18", I18NStringKeys.SI_GMSw_I1181_checklist_followme_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));

            // A separate walk through RootArea checks for a cellular modem. If any enclosure's
            // model info satisfies IsLTEModem, two more items follow as 19 and 20; otherwise the
            // list stops at 18.
            if (RootArea.GetAllEnclosures().Any(enclosure => enclosure.ModelInfo.IsLTEModem()))
            {
                generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "19", I18NStringKeys.SI_GMSw_I1181_checklist_cellularModem_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
                generalRequirementsCheckList.Rows.Add(GetCheckOffData(1, "20", I18NStringKeys.SI_GMSw_I1181_checklist_attn_name_entry_Content, I18NStringKeys.SI_GMSw_I1181_checklist_enableGFI_header));
            }
            // Because GetCheckOffListData calls this method before any other, this is the first
            // entry put into checkOffListData.
            checkOffListData.Add(ChecklistType.GeneralQuantumRequirements, generalRequirementsCheckList);
        }

        /// <summary>
        /// Adds check off list data for hub.
        /// </summary>
        private void AddCheckOffListForHUB()
        {
            // Four items in a single group under the hub header.
            DataTable hubCheckListDataTable = GetCheckOffListTableSchema();

            hubCheckListDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Header));
            hubCheckListDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Content2, I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Header));
            hubCheckListDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Content3, I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Header));
            hubCheckListDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Content4, I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Header));
            checkOffListData.Add(ChecklistType.Hub, hubCheckListDataTable);
        }

        /// <summary>
        /// Adds check off list data for Athena.
        /// </summary>
        private void AddCheckOffListForAthena()
        {
            // Items 1 and 2 reuse the hub content keys under the Athena header; only item 3 has
            // Athena-specific content.
            DataTable athenaCheckListDataTable = GetCheckOffListTableSchema();

            // Only the header key differs from the first hub row, so the item text matches the hub
            // table's item 1 in the same report culture.
            athenaCheckListDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_Athena_Header));
            athenaCheckListDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Content2, I18NStringKeys.SI_GMSw_I1181_CheckList_Athena_Header));
            athenaCheckListDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_CheckList_Athena_Content3, I18NStringKeys.SI_GMSw_I1181_CheckList_Athena_Header));
            checkOffListData.Add(ChecklistType.Athena, athenaCheckListDataTable);
        }

        /// <summary>
        /// Adds the Oblania Check list to the project.
        /// </summary>
        /// <param name="showN4">If true, then add N4 specific content.</param>
        /// <param name="addLinearSection"> Linear Task or not</param>
        private void AddCheckOffListForOblaniaNet(bool showN4, bool addLinearSection)
        {
            // One table holds up to three sections, told apart by GroupID and each numbered from
            // 1: nine base items in group 1, five N4 items in group 2 and three linear items in
            // group 3. With both flags true it has 17 rows; with both false it has 9.
            DataTable oblaniaCheckListDataTable = GetCheckOffListTableSchema();

            // Adding content corresponding to Oblania
            oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Lighting_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Header));
            oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Lighting_Content2, I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Header));
            oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Lighting_Content3, I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Header));
            // Items 4 and 8 use the heterogeneous content keys but stay under the same group 1
            // header.
            oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_CheckList_HeterogenousOblaniaNet_Lighting_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Header));
            oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(1, "5", I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Content4, I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Header));
            oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(1, "6", I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Content5, I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Header));
            oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(1, "7", I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Content6, I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Header));
            oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(1, "8", I18NStringKeys.SI_GMSw_I1181_CheckList_HeterogenousOblaniaNet_Lighting_Content2, I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Header));
            oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(1, "9", I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Header));

            // Adding content corresponding to N4
            if (showN4)
            {
                // Section 2 uses the ClearConnect content and header keys and is driven by the
                // first argument.
                oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(2, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_ClearConnect_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_ClearConnect_Header));
                oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(2, "2", I18NStringKeys.SI_GMSw_I1181_CheckList_ClearConnect_Content2, I18NStringKeys.SI_GMSw_I1181_CheckList_ClearConnect_Header));
                oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(2, "3", I18NStringKeys.SI_GMSw_I1181_CheckList_ClearConnect_Content3, I18NStringKeys.SI_GMSw_I1181_CheckList_ClearConnect_Header));
                oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(2, "4", I18NStringKeys.SI_GMSw_I1181_CheckList_ClearConnect_Content4, I18NStringKeys.SI_GMSw_I1181_CheckList_ClearConnect_Header));
                oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(2, "5", I18NStringKeys.SI_GMSw_I1181_CheckList_ClearConnect_Content5, I18NStringKeys.SI_GMSw_I1181_CheckList_ClearConnect_Header));
            }

            // If true then add content corresponding to Linear
            if (addLinearSection)
            {
                // Section 3 is driven by the caller's athenaShowN4Checklist value.
                oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(3, "1", I18NStringKeys.SI_GMSw_I1181_checklist_LinearOblaniaNet_Lighting_Content, I18NStringKeys.SI_GMSw_I1181_checklist_LinearOblaniaNet_Header));
                oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(3, "2", I18NStringKeys.SI_GMSw_I1181_checklist_LinearOblaniaNet_Lighting_Content2, I18NStringKeys.SI_GMSw_I1181_checklist_LinearOblaniaNet_Header));
                oblaniaCheckListDataTable.Rows.Add(GetCheckOffData(3, "3", I18NStringKeys.SI_GMSw_I1181_checklist_HeterogenousLinearOblaniaNet_Lighting_Content, I18NStringKeys.SI_GMSw_I1181_checklist_LinearOblaniaNet_Header));
            }
            // The table is stored under ChecklistType.Oblania whatever sections it contains.
            checkOffListData.Add(ChecklistType.Oblania, oblaniaCheckListDataTable);
        }

        private void AddCheckOffListForCCX(AthenaCCXChecklistParameters oblaniaParameters)
        {
            // Builds up to four sections in a fixed order, each only when its flag in the copied
            // parameters is set: wireless node as group 1, Oblania as group 2, CCX as group 3 and
            // linear as group 4.
            DataTable athenaCheckListDataTable = GetCheckOffListTableSchema();

            if (oblaniaParameters.showAthenaWirelessNodeChecklist)
            {
                // The three wireless-node items use literal serials 1 to 3.
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_athena_wireless_node_content, I18NStringKeys.SI_GMSw_I1181_checklist_athena_wireless_node_header));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_athena_wireless_node_content2, I18NStringKeys.SI_GMSw_I1181_checklist_athena_wireless_node_header));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_athena_wireless_node_content3, I18NStringKeys.SI_GMSw_I1181_checklist_athena_wireless_node_header));
            }
            if (oblaniaParameters.showOblaniaCheckList)
            {
                // Section 2 uses the overload that takes a replacement token. The header key is
                // always resolved with the token text, and items 1 to 4 and item 6 also pass that
                // text into their content.
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(2, "1", I18NStringKeys.SI_QSEW_CommandBoard_ReadyForRegistrationInGulliver_Replacement, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Header, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Replacement, replaceInContent: true));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(2, "2", I18NStringKeys.SI_QSEW_CommandBoard_ReadyForDeviceMappingInGulliver_Replacement, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Header, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Replacement, replaceInContent: true));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(2, "3", I18NStringKeys.SI_QSEW_CommandBoard_ReadyForDeviceModeGulliver_Replacement, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Header, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Replacement, replaceInContent: true));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(2, "4", I18NStringKeys.SI_QSEW_CommandBoard_ReadyForDeviceConfigurationInHomeworks_Replacement, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Header, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Replacement, replaceInContent: true));
                // Items 5, 7, 8 and 9 pass false, so their content is resolved without the token,
                // while their header still gets it. Their content keys are the same ones the Oblania
                // table uses.
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(2, "5", I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Content4, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Header, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Replacement, false));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(2, "6", I18NStringKeys.SI_GMSw_I1181_CheckList_Athena_Oblania_Content2, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Header, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Replacement, replaceInContent: true));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(2, "7", I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Content6, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Header, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Replacement, false));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(2, "8", I18NStringKeys.SI_GMSw_I1181_CheckList_HeterogenousOblaniaNet_Lighting_Content2, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Header, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Replacement, false));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(2, "9", I18NStringKeys.SI_GMSw_I1181_CheckList_OblaniaNet_Content, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Header, I18NStringKeys.SI_GMSw_I1181_Athena_Oblania_Replacement, false));
            }
            if (oblaniaParameters.showCCXSection)
            {
                // Four CCX items under the CCX header key, shown only for a ClearConnectTypeX hub.
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(3, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_CCX_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_CCX_Header_Content));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(3, "2", I18NStringKeys.SI_GMSw_I1181_CheckList_CCX_Content2, I18NStringKeys.SI_GMSw_I1181_CheckList_CCX_Header_Content));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(3, "3", I18NStringKeys.SI_GMSw_I1181_CheckList_CCX_Content3, I18NStringKeys.SI_GMSw_I1181_CheckList_CCX_Header_Content));
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(3, "4", I18NStringKeys.SI_GMSw_I1181_CheckList_CCX_Content4, I18NStringKeys.SI_GMSw_I1181_CheckList_CCX_Header_Content));
            }

            // Section 4 is numbered through AutoIncrementingIndex because the set of rows varies.
            // Linear only gives 1 and 2 plus the shared item as 3. LightBarSlim only gives the
            // shared item as 1, then 2 and 3. Both give 1 to 5.
            if (oblaniaParameters.showOblaniaLinearCheckList || oblaniaParameters.showOblaniaLightBarSlimCheckList)
            {
                // Reset so this section starts at 1 whatever earlier sections did with the
                // counter.
                AutoIncrementingIndex = 1;

                if (oblaniaParameters.showOblaniaLinearCheckList)
                {
                    // Each ToString call reads the counter once, so every row here consumes
                    // exactly one serial.
                    athenaCheckListDataTable.Rows.Add(GetCheckOffData(4, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_checklist_Linear_Lighting_Content, I18NStringKeys.SI_GMSw_I1181_checklist_LinearOblaniaNet_Header));
                    athenaCheckListDataTable.Rows.Add(GetCheckOffData(4, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_checklist_Linear_Lighting_Content2, I18NStringKeys.SI_GMSw_I1181_checklist_LinearOblaniaNet_Header));
                }
                // The heterogeneous linear item appears whenever section 4 does, placed between
                // the linear-only and LightBarSlim-only items.
                athenaCheckListDataTable.Rows.Add(GetCheckOffData(4, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_checklist_HeterogenousLinearOblaniaNet_Lighting_Content, I18NStringKeys.SI_GMSw_I1181_checklist_LinearOblaniaNet_Header));

                if (oblaniaParameters.showOblaniaLightBarSlimCheckList)
                {
                    athenaCheckListDataTable.Rows.Add(GetCheckOffData(4, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_checklist_Linear_Lighting_Content3, I18NStringKeys.SI_GMSw_I1181_checklist_LinearOblaniaNet_Header));
                    athenaCheckListDataTable.Rows.Add(GetCheckOffData(4, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_checklist_Linear_Lighting_Content4, I18NStringKeys.SI_GMSw_I1181_checklist_LinearOblaniaNet_Header));
                }
            }
            // The table is added even when every flag left it empty.
            checkOffListData.Add(ChecklistType.CCX, athenaCheckListDataTable);
        }


        /// <summary>
        /// Adds the General Ecosystem checklist data to a project.
        /// </summary>
        private void AddCheckOffListForGeneralEcosystem()
        {
            // Three sections, each numbered from 1: three general items, two lighting items and
            // six shade items.
            DataTable generalEcosystemCheckListDataTable = GetCheckOffListTableSchema();

            generalEcosystemCheckListDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_content, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_header));
            generalEcosystemCheckListDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_content2, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_header));
            generalEcosystemCheckListDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_content3, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_header));

            // Added in light control checklist section
            generalEcosystemCheckListDataTable.Rows.Add(GetCheckOffData(2, "1", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_lighting_control_content, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_lighting_control_header));
            generalEcosystemCheckListDataTable.Rows.Add(GetCheckOffData(2, "2", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_lighting_control_content2, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_lighting_control_header));

            // Added in shade control checklist section
            generalEcosystemCheckListDataTable.Rows.Add(GetCheckOffData(3, "1", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_content, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_header));
            generalEcosystemCheckListDataTable.Rows.Add(GetCheckOffData(3, "2", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_content2, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_header));
            generalEcosystemCheckListDataTable.Rows.Add(GetCheckOffData(3, "3", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_content3, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_header));
            generalEcosystemCheckListDataTable.Rows.Add(GetCheckOffData(3, "4", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_content4, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_header));
            generalEcosystemCheckListDataTable.Rows.Add(GetCheckOffData(3, "5", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_content5, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_header));
            generalEcosystemCheckListDataTable.Rows.Add(GetCheckOffData(3, "6", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_content6, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_shade_control_header));

            checkOffListData.Add(ChecklistType.GeneralEcosystem, generalEcosystemCheckListDataTable);
        }


        /// <summary>
        /// Adds theGraphik QS checklist data to a project.
        /// </summary>
        private void AddCheckOffListForGraphikQS()
        {
            // Four sections: three preprogrammed-interface items, then the same three general
            // ecosystem items the GeneralEcosystem table uses, then five lighting-color items and
            // six shade items.
            DataTable graphikQSCheckListDataTable = GetCheckOffListTableSchema();

            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_preprogrammed_interfaces_content, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_preprogrammed_interfaces_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_preprogrammed_interfaces_content2, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_preprogrammed_interfaces_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_preprogrammed_interfaces_content3, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_preprogrammed_interfaces_header));
            // Group 2 reuses the general ecosystem keys, so its text matches the GeneralEcosystem
            // table when both are present.
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(2, "1", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_content, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(2, "2", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_content2, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(2, "3", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_content3, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(3, "1", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_lightingLoads_color_content, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_lightingLoads_color_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(3, "2", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_lightingLoads_color_content2, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_lightingLoads_color_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(3, "3", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_lightingLoads_color_content3, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_lightingLoads_color_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(3, "4", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_lightingLoads_color_content4, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_lightingLoads_color_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(3, "5", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_lightingLoads_color_content5, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_lightingLoads_color_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(4, "1", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_content, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(4, "2", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_content2, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(4, "3", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_content3, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(4, "4", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_content4, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(4, "5", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_content5, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_header));
            graphikQSCheckListDataTable.Rows.Add(GetCheckOffData(4, "6", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_content6, I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_shadeLoads_header));

            checkOffListData.Add(ChecklistType.GraphikQS, graphikQSCheckListDataTable);
        }

        /// <summary>
        /// Adds check off list data for QSN ECO.
        /// </summary>
        private void AddCheckOffListForQSNEco()
        {
            // Four sections. Group 2 starts with a pointer item and then repeats the three general
            // ecosystem items as 2 to 4. Group 3 ends with a lighting-color item borrowed from the
            // GraphikQS keys as item 7.
            DataTable qsnEcoCheckListDataTable = GetCheckOffListTableSchema();

            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco_Header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco_Content2, I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco_Header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco_Content3, I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco_Header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(2, "1", I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_seeQuantumEssentials_content, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(2, "2", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_content, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(2, "3", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_content2, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(2, "4", I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_content3, I18NStringKeys.SI_GMSw_I1181_checklist_quantumEssentials_general_ecosystem_header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(3, "1", I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_content, I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(3, "2", I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_content2, I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(3, "3", I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_content3, I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(3, "4", I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_content4, I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(3, "5", I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_content5, I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(3, "6", I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_content6, I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_header));
            // This content key comes from the GraphikQS checklist but is placed under the QSNEco
            // lighting-control header.
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(3, "7", I18NStringKeys.SI_GMSw_I1181_checklist_GraphikQS_lightingLoads_color_content4, I18NStringKeys.SI_GMSw_I1181_checklist_QSNEco_lightingControl_header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(4, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco__fixtureLevel_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco__fixtureLevel_Header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(4, "2", I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco__fixtureLevel_Content2, I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco__fixtureLevel_Header));
            qsnEcoCheckListDataTable.Rows.Add(GetCheckOffData(4, "3", I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco__fixtureLevel_Content3, I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco__fixtureLevel_Header));

            checkOffListData.Add(ChecklistType.QSNEco, qsnEcoCheckListDataTable);
        }

        /// <summary>
        /// Adds check off list data for QSN 4T4S.
        /// </summary>
        private void AddCheckOffListForQSN4T4S()
        {
            // Three sections of three items each. The first section borrows the QSNEco header key
            // for its wiring items.
            DataTable qsn4T4sCheckListDataTable = GetCheckOffListTableSchema();

            qsn4T4sCheckListDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_4T4S_wiring_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco_Header));
            qsn4T4sCheckListDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_CheckList_4T4S_wiring_Content2, I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco_Header));
            qsn4T4sCheckListDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_CheckList_4T4S_wiring_Content3, I18NStringKeys.SI_GMSw_I1181_CheckList_QSNEco_Header));
            qsn4T4sCheckListDataTable.Rows.Add(GetCheckOffData(2, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_QSN4T4S_Ipplication_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_QSN4T4S_Ipplication_Header));
            qsn4T4sCheckListDataTable.Rows.Add(GetCheckOffData(2, "2", I18NStringKeys.SI_GMSw_I1181_CheckList_QSN4T4S_Ipplication_Content2, I18NStringKeys.SI_GMSw_I1181_CheckList_QSN4T4S_Ipplication_Header));
            qsn4T4sCheckListDataTable.Rows.Add(GetCheckOffData(2, "3", I18NStringKeys.SI_GMSw_I1181_CheckList_QSN4T4S_Ipplication_Content3, I18NStringKeys.SI_GMSw_I1181_CheckList_QSN4T4S_Ipplication_Header));
            qsn4T4sCheckListDataTable.Rows.Add(GetCheckOffData(3, "1", I18NStringKeys.SI_GMSw_I1181_checklist_QSN4T4S_fixtureLevel_Content, I18NStringKeys.SI_GMSw_I1181_checklist_QSN4T4S_fixtureLevel_Header));
            qsn4T4sCheckListDataTable.Rows.Add(GetCheckOffData(3, "2", I18NStringKeys.SI_GMSw_I1181_checklist_QSN4T4S_fixtureLevel_Content2, I18NStringKeys.SI_GMSw_I1181_checklist_QSN4T4S_fixtureLevel_Header));
            qsn4T4sCheckListDataTable.Rows.Add(GetCheckOffData(3, "3", I18NStringKeys.SI_GMSw_I1181_checklist_QSN4T4S_fixtureLevel_Content3, I18NStringKeys.SI_GMSw_I1181_checklist_QSN4T4S_fixtureLevel_Header));

            checkOffListData.Add(ChecklistType.QSN4T4S, qsn4T4sCheckListDataTable);
        }


        /// <summary>
        /// Adds check off list data for Panels.
        /// </summary>
        private void AddCheckOffListForPanels()
        {
            // Group 1 has a single item; group 2 has two items under a second header key.
            DataTable panelsCheckListDataTable = GetCheckOffListTableSchema();

            panelsCheckListDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_Panels_Content, I18NStringKeys.SI_GMSw_I1181_checklist_Panels_header));
            panelsCheckListDataTable.Rows.Add(GetCheckOffData(2, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_Panels_Content2, I18NStringKeys.SI_GMSw_I1181_checklist_Panels_header2));
            panelsCheckListDataTable.Rows.Add(GetCheckOffData(2, "2", I18NStringKeys.SI_GMSw_I1181_CheckList_Panels_Content3, I18NStringKeys.SI_GMSw_I1181_checklist_Panels_header2));
            checkOffListData.Add(ChecklistType.Panels, panelsCheckListDataTable);
        }

        /// <summary>
        /// Adds check off list data for QSM.
        /// </summary>
        private void AddCheckOffListForQSM()
        {
            // Four technician items in group 1 and three application items in group 2.
            DataTable qSMCheckListDataTable = GetCheckOffListTableSchema();

            qSMCheckListDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_QSM_technician_content, I18NStringKeys.SI_GMSw_I1181_checklist_QSM_technician_header));
            qSMCheckListDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_QSM_technician_content2, I18NStringKeys.SI_GMSw_I1181_checklist_QSM_technician_header));
            qSMCheckListDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_QSM_technician_content3, I18NStringKeys.SI_GMSw_I1181_checklist_QSM_technician_header));
            qSMCheckListDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_checklist_QSM_technician_content4, I18NStringKeys.SI_GMSw_I1181_checklist_QSM_technician_header));

            qSMCheckListDataTable.Rows.Add(GetCheckOffData(2, "1", I18NStringKeys.SI_GMSw_I1181_checklist_QSM_application_content, I18NStringKeys.SI_GMSw_I1181_Checklist_QSM_application_header));
            qSMCheckListDataTable.Rows.Add(GetCheckOffData(2, "2", I18NStringKeys.SI_GMSw_I1181_checklist_QSM_application_content2, I18NStringKeys.SI_GMSw_I1181_Checklist_QSM_application_header));
            qSMCheckListDataTable.Rows.Add(GetCheckOffData(2, "3", I18NStringKeys.SI_GMSw_I1181_checklist_QSM_application_content3, I18NStringKeys.SI_GMSw_I1181_Checklist_QSM_application_header));
            checkOffListData.Add(ChecklistType.QSM, qSMCheckListDataTable);
        }

        /// <summary>
        /// Adds check off list data for Vive
        /// </summary>
        private void AddCheckOffListForVive()
        {
            // Ten items in one group, added only for an exclusive Vive system.
            DataTable viveCheckListDataTable = GetCheckOffListTableSchema();
            viveCheckListDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_content, I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_header));
            viveCheckListDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_content2, I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_header));
            viveCheckListDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_content3, I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_header));
            viveCheckListDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_content4, I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_header));
            viveCheckListDataTable.Rows.Add(GetCheckOffData(1, "5", I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_content5, I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_header));
            viveCheckListDataTable.Rows.Add(GetCheckOffData(1, "6", I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_content6, I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_header));
            viveCheckListDataTable.Rows.Add(GetCheckOffData(1, "7", I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_content7, I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_header));
            viveCheckListDataTable.Rows.Add(GetCheckOffData(1, "8", I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_content8, I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_header));
            viveCheckListDataTable.Rows.Add(GetCheckOffData(1, "9", I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_content9, I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_header));
            viveCheckListDataTable.Rows.Add(GetCheckOffData(1, "10", I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_content10, I18NStringKeys.SI_GMSw_I1181_checklist_preStartup_vive_header));

            checkOffListData.Add(ChecklistType.Vive, viveCheckListDataTable);
        }

        /// <summary>
        /// Delegates to the PreStartupCheckListmyRoomPlus helper. Nothing from this class's tests
        /// is passed in; the helper's IsCheckListRequired alone decides whether its table is
        /// stored.
        /// </summary>
        private void AddCheckOffListFormyRoomPlus()
        {
            PreStartupCheckListmyRoomPlus prestartupCheckListmyRoomPlus = new PreStartupCheckListmyRoomPlus();

            if (prestartupCheckListmyRoomPlus.IsCheckListRequired())
            {
                checkOffListData.Add(ChecklistType.myRoomPlus, prestartupCheckListmyRoomPlus.GetData());
            }
        }
        /// <summary>
        /// Same pattern as AddCheckOffListFormyRoomPlus, using the myRoomPrime helper and the
        /// myRoomPrime key.
        /// </summary>
        private void AddCheckOffListFormyRoomPrime()
        {
            PreStartupCheckListmyRoomPrime prestartupCheckListmyRoomPrime = new PreStartupCheckListmyRoomPrime();

            if (prestartupCheckListmyRoomPrime.IsCheckListRequired())
            {
                checkOffListData.Add(ChecklistType.myRoomPrime, prestartupCheckListmyRoomPrime.GetData());
            }
        }
        /// <summary>
        /// Items 1 and 2 come from the hub content and header keys, followed by two
        /// processor-specific items.
        /// </summary>
        private void AddCheckOffListFormyRoomProcessor()
        {
            DataTable myRoomProcessorDataTable = GetCheckOffListTableSchema();

            myRoomProcessorDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Content, I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Header));
            myRoomProcessorDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Content2, I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Header));
            myRoomProcessorDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomProcessor_content3, I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Header));
            myRoomProcessorDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomProcessor_content4, I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Header));
            checkOffListData.Add(ChecklistType.myRoomProcessor, myRoomProcessorDataTable);
        }

        /// <summary>
        /// Adds check off list data for myRoom Lighting.
        /// </summary>
        private void AddCheckOffListFormyRoomLighting()
        {
            // Seven items under one header.
            DataTable myRoomLightingDataTable = GetCheckOffListTableSchema();

            myRoomLightingDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_content, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_header));
            myRoomLightingDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_content2, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_header));
            myRoomLightingDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_content3, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_header));
            myRoomLightingDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_content4, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_header));
            myRoomLightingDataTable.Rows.Add(GetCheckOffData(1, "5", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_content5, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_header));
            myRoomLightingDataTable.Rows.Add(GetCheckOffData(1, "6", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_content6, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_header));
            myRoomLightingDataTable.Rows.Add(GetCheckOffData(1, "7", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_content7, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomLighting_header));
            checkOffListData.Add(ChecklistType.myRoomLighting, myRoomLightingDataTable);
        }

        /// <summary>
        /// Adds check off list data for myRoom HVAC. 
        /// </summary>
        private void AddCheckOffListFormyRoomHVAC()
        {
            // Four items. Its condition in GetCheckOffListData is the only myRoom test that also
            // looks at project links.
            DataTable myRoomHVACDataTable = GetCheckOffListTableSchema();

            myRoomHVACDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomHVAC_content, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomHVAC_header));
            myRoomHVACDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomHVAC_content2, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomHVAC_header));
            myRoomHVACDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomHVAC_content3, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomHVAC_header));
            myRoomHVACDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomHVAC_content4, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomHVAC_header));

            checkOffListData.Add(ChecklistType.myRoomHVAC, myRoomHVACDataTable);
        }

        /// <summary>
        /// Adds check off list data for myRoom Shades.
        /// </summary>
        private void AddCheckOffListFormyRoomShades()
        {
            // Four items under the shades header.
            DataTable myRoomShadesDataTable = GetCheckOffListTableSchema();

            myRoomShadesDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomShades_content, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomShades_header));
            myRoomShadesDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomShades_content2, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomShades_header));
            myRoomShadesDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomShades_content3, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomShades_header));
            myRoomShadesDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomShades_content4, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomShades_header));

            checkOffListData.Add(ChecklistType.myRoomShades, myRoomShadesDataTable);
        }

        /// <summary>
        /// Adds check off list data for myRoom Access Control.
        /// </summary>
        private void AddCheckOffListFormyRoomCELS()
        {
            // Six access-control items, stored under ChecklistType.myRoomCELS.
            DataTable myRoomCELSDataTable = GetCheckOffListTableSchema();

            myRoomCELSDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_content1, I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_header));
            myRoomCELSDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_content2, I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_header));
            myRoomCELSDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_content3, I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_header));
            myRoomCELSDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_content4, I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_header));
            myRoomCELSDataTable.Rows.Add(GetCheckOffData(1, "5", I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_content5, I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_header));
            myRoomCELSDataTable.Rows.Add(GetCheckOffData(1, "6", I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_content6, I18NStringKeys.SI_GMSw_I1181_checklist_Accesscontrol_header));

            checkOffListData.Add(ChecklistType.myRoomCELS, myRoomCELSDataTable);
        }

        /// <summary>
        /// Adds check off list data for myRoom PMS.
        /// </summary>
        private void AddCheckOffListFormyRoomPMS()
        {
            // Five items under the PMS header.
            DataTable myRoomPMSDataTable = GetCheckOffListTableSchema();

            myRoomPMSDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_PMS_content, I18NStringKeys.SI_GMSw_I1181_checklist_PMS_header));
            myRoomPMSDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_PMS_content2, I18NStringKeys.SI_GMSw_I1181_checklist_PMS_header));
            myRoomPMSDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_PMS_content3, I18NStringKeys.SI_GMSw_I1181_checklist_PMS_header));
            myRoomPMSDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_checklist_PMS_content4, I18NStringKeys.SI_GMSw_I1181_checklist_PMS_header));
            myRoomPMSDataTable.Rows.Add(GetCheckOffData(1, "5", I18NStringKeys.SI_GMSw_I1181_checklist_PMS_content5, I18NStringKeys.SI_GMSw_I1181_checklist_PMS_header));

            checkOffListData.Add(ChecklistType.myRoomPMS, myRoomPMSDataTable);
        }

        /// <summary>
        /// Adds check off list data for myRoom HotSOS.
        /// </summary>
        private void AddCheckOffListFormyRoomHotSOS()
        {
            // Reuses the PMS header and the first PMS item, then the myRoomPrime
            // check-in/check-out items 2 to 5, and stores the result under its own key. A project
            // with both PMS and HotSOS therefore gets two tables that share that first item.
            DataTable myRoomHotSOSDataTable = GetCheckOffListTableSchema();

            myRoomHotSOSDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_PMS_content, I18NStringKeys.SI_GMSw_I1181_checklist_PMS_header));
            myRoomHotSOSDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomPrime_checkincheckout_content2, I18NStringKeys.SI_GMSw_I1181_checklist_PMS_header));
            myRoomHotSOSDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomPrime_checkincheckout_content3, I18NStringKeys.SI_GMSw_I1181_checklist_PMS_header));
            myRoomHotSOSDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomPrime_checkincheckout_content4, I18NStringKeys.SI_GMSw_I1181_checklist_PMS_header));
            myRoomHotSOSDataTable.Rows.Add(GetCheckOffData(1, "5", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomPrime_checkincheckout_content5, I18NStringKeys.SI_GMSw_I1181_checklist_PMS_header));

            checkOffListData.Add(ChecklistType.myRoomHotSOS, myRoomHotSOSDataTable);
        }

        /// <summary>
        /// Adds check off list data for myRoom Switching & Dimming Module.
        /// </summary>
        private void AddCheckOffListFormyRoomSwitchingDimmingModule()
        {
            // Five items under one header.
            DataTable myRoomSwitchingDimmingDataTable = GetCheckOffListTableSchema();

            myRoomSwitchingDimmingDataTable.Rows.Add(GetCheckOffData(1, "1", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomSwitchingDimming_content, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomSwitchingDimming_header));
            myRoomSwitchingDimmingDataTable.Rows.Add(GetCheckOffData(1, "2", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomSwitchingDimming_content2, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomSwitchingDimming_header));
            myRoomSwitchingDimmingDataTable.Rows.Add(GetCheckOffData(1, "3", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomSwitchingDimming_content3, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomSwitchingDimming_header));
            myRoomSwitchingDimmingDataTable.Rows.Add(GetCheckOffData(1, "4", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomSwitchingDimming_content4, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomSwitchingDimming_header));
            myRoomSwitchingDimmingDataTable.Rows.Add(GetCheckOffData(1, "5", I18NStringKeys.SI_GMSw_I1181_checklist_myRoomSwitchingDimmingt_content5, I18NStringKeys.SI_GMSw_I1181_checklist_myRoomSwitchingDimming_header));

            checkOffListData.Add(ChecklistType.myRoomSwitchingDimmingModule, myRoomSwitchingDimmingDataTable);
        }

        /// <summary>
        /// Three sections, each numbered from 1 by AutoIncrementingIndex and reset before use:
        /// three registration items; four application items, plus a fifth when is120DinRailPanel is
        /// true; and three fixture-level items. Apart from the DIN-panel-specific keys, the content
        /// and headers are borrowed from the hub, Athena, panels and QSN4T4S checklists.
        /// </summary>
        private void AddCheckOffListForQsDinPanel(bool is120DinRailPanel)
        {
            DataTable qsDinPanelTable = GetCheckOffListTableSchema();

            // Group 1 receives serials 1, 2 and 3.
            AutoIncrementingIndex = 1;
            I18NStringKey header = I18NStringKeys.SI_GMSw_I1181_CheckList_Athena_Header;
            // The header variable is reassigned per section, so every row added before the next
            // reassignment shares this Athena header.
            qsDinPanelTable.Rows.Add(GetCheckOffData(1, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Content, header));
            qsDinPanelTable.Rows.Add(GetCheckOffData(1, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_CheckList_Hub_Content2, header));
            qsDinPanelTable.Rows.Add(GetCheckOffData(1, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_CheckList_QSDinPanel_RegisterAsDinRailPanel_Content3, header));

            // Reset so group 2 restarts at 1 instead of continuing at 4.
            AutoIncrementingIndex = 1;
            header = I18NStringKeys.SI_GMSw_I1181_CheckList_QSN4T4S_Ipplication_Header;
            qsDinPanelTable.Rows.Add(GetCheckOffData(2, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_CheckList_Panels_Content2, header));
            qsDinPanelTable.Rows.Add(GetCheckOffData(2, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_CheckList_QSN4T4S_Ipplication_Content2, header));
            qsDinPanelTable.Rows.Add(GetCheckOffData(2, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_CheckList_QSN4T4S_Ipplication_Content3, header));
            qsDinPanelTable.Rows.Add(GetCheckOffData(2, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_CheckList_QSDinPanel_Content4, header));

            if (is120DinRailPanel)
            {
                // When a 120V panel is present this row takes serial 5; otherwise the section ends
                // at 4.
                qsDinPanelTable.Rows.Add(GetCheckOffData(2, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_CheckList_QSDinPanel_120v_PANEL_PWR, header));
            }

            // Group 3 restarts at 1 whether group 2 ended on 4 or 5.
            AutoIncrementingIndex = 1;
            header = I18NStringKeys.SI_GMSw_I1181_checklist_QSN4T4S_fixtureLevel_Header;
            qsDinPanelTable.Rows.Add(GetCheckOffData(3, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_CheckList_QSDinPanel_Content5, header));
            qsDinPanelTable.Rows.Add(GetCheckOffData(3, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_CheckList_QSDinPanel_Content6, header));
            qsDinPanelTable.Rows.Add(GetCheckOffData(3, AutoIncrementingIndex.ToString(), I18NStringKeys.SI_GMSw_I1181_checklist_QSN4T4S_fixtureLevel_Content3, header));

            checkOffListData.Add(ChecklistType.QsDinPanel, qsDinPanelTable);
        }
        /// <summary>
        /// Gets an object array containing the checklist data as required for the table format.
        /// </summary>
        /// <param name="groupID">Represents the content group in relation to the other data rows.</param>
        /// <param name="serialNumber">Represents the unique order in which the content will be displayed relative to the other content rows.</param>
        /// <param name="contentStringKey">Represents the string key for the actual text content which will be added to the checkoff list.</param>
        /// <param name="headerStringKey">Represents the string key for the header of the group.</param>
        /// <returns>An array containing the data required to generate the pre-startup checklist.</returns>
        private object[] GetCheckOffData(int groupID, string serialNumber, I18NStringKey contentStringKey, I18NStringKey headerStringKey)
        {
            // Content is looked up with ReportUtilities.ReportCultureInfo, while the header lookup
            // passes a null CultureInfo, so the two columns are resolved with different culture
            // arguments. The cast is what selects the CultureInfo overload of GetString for the
            // null.
            return new object[] { groupID, serialNumber, languageManager.GetString(contentStringKey, ReportUtilities.ReportCultureInfo),
                languageManager.GetString(headerStringKey, (CultureInfo)null) };
        }

        /// <summary>
        /// Gets an object array containing the checklist data as required for the table format.
        /// </summary>
        /// <param name="groupID">Represents the content group in relation to the other data rows.</param>
        /// <param name="serialNumber">Represents the unique order in which the content will be displayed relative to the other content rows.</param>
        /// <param name="contentStringKey">Represents the string key for the actual text content which will be added to the checkoff list.</param>
        /// <param name="headerStringKey">Represents the string key for the header of the group.</param>
        /// <param name="replacementTokenStringKey">Represents the string key to replace in the strings with tokens</param>
        /// <param name="replaceInContent">Optional - If true then the token is also replaced in the content; it is always replaced in the header</param>
        /// <returns>An array containing the data required to generate the pre-startup checklist.</returns>
        private object[] GetCheckOffData(int groupID, string serialNumber, I18NStringKey contentStringKey, I18NStringKey headerStringKey, I18NStringKey replacementTokenStringKey, bool replaceInContent = false)
        {
            // The token text is itself a localized string fetched with a null CultureInfo. When
            // replaceInContent is true, it is handed to the content lookup as an extra argument;
            // otherwise the content is fetched exactly as in the four-argument overload.
            string content = replaceInContent ?
                languageManager.GetString(contentStringKey, ReportUtilities.ReportCultureInfo, languageManager.GetString(replacementTokenStringKey, (CultureInfo)null)) :
                languageManager.GetString(contentStringKey, ReportUtilities.ReportCultureInfo);

            // The header lookup always receives the token text and, unlike the content lookup,
            // passes no culture argument at all.
            return new object[] { groupID, serialNumber, content,
                languageManager.GetString(headerStringKey, languageManager.GetString(replacementTokenStringKey, (CultureInfo)null)) };
        }
        /// <summary>
        /// A value type grouping the five switches that decide which CCX table sections appear.
        /// Because it is a struct, the copy handed to AddCheckOffListForCCX cannot change the
        /// caller's flags.
        /// </summary>
        private struct AthenaCCXChecklistParameters
        {
            /// <summary>
            /// Set only inside the Oblania-linear block; adds the two linear-only rows of section 4.
            /// </summary>
            internal bool showOblaniaLinearCheckList;
            /// <summary>
            /// Adds section 3, the four CCX items.
            /// </summary>
            internal bool showCCXSection;
            /// <summary>
            /// Adds the two LightBarSlim rows of section 4.
            /// </summary>
            internal bool showOblaniaLightBarSlimCheckList;
            /// <summary>
            /// Adds section 2, the nine Oblania items with token replacement.
            /// </summary>
            internal bool showOblaniaCheckList;
            /// <summary>
            /// Adds section 1, the three wireless-node items.
            /// </summary>
            internal bool showAthenaWirelessNodeChecklist;
        }

    }
}
