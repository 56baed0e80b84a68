/*
 * Turns the sync manager's keypad button mock objects into indented report rows, grouped under
 * their control station device. KeypadButtonTweaksCollection filters the mock objects to keypad
 * buttons and drops those whose preset assignments are all new-assignable-object tweaks.
 * KeypadTweaksCollection groups what is left by the button's old parent id, fetches each device
 * and caches the result. Execute loads the localized strings, creates the table, then writes one
 * row per device, sorted by display name. Under each device it writes the buttons in button-number
 * order, each followed by its changed properties and the presets of its first changed programming
 * model.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Belridor.Gulliver.ProjectSyncManager
{
    internal class ButtonTweaksReport : TweaksReportBase
    {
        #region Fields

        private const int buttonNameStringId = 16123;
        private const int GroupNumberForAllButtonStichbird = 5;
        private const IndentationLevel deviceDisplayTextIndentation = IndentationLevel.Level1;
        private const int keypadNameStringId = 17092;

        /// <summary>
        /// These three localized strings are reloaded by InitializeReportStrings on every Execute
        /// call.
        /// </summary>
        private string changedEventsString;
        private string newEventsString;
        private string deletedEventsString;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Backing cache for KeypadTweaksCollection. Once filled it is never rebuilt, so a second
        /// Execute on the same instance reuses the first grouping.
        /// </summary>
        private Dictionary<DomainDeviceBase, IEnumerable<KeypadButtonMockObject>> keypadTweaksCollection;

        private IDictionary<DomainDeviceBase, IDictionary<KeypadButton, IDictionary<PresetAssignment, IList<SyncedObject>>>> ButtonProgramDeviceCollection
        {
            get;
            set;
        }

        private ProjectSyncManager ProjectSyncManagerInstance
        {
            get
            {
                return ProjectSyncManager.Instance;
            }
        }

        /// <summary>
        /// Recomputed on every read from the sync manager's shared mock object list. The Cast
        /// throws InvalidCastException if an object of type KeypadButton is not a
        /// KeypadButtonMockObject.
        /// </summary>
        private IList<KeypadButtonMockObject> KeypadButtonTweaksCollection
        {
            get
            {
                var mockKeypadButtonTweaksCollectionList = ProjectSyncManagerInstance
                    .ProjectMockObjectsCollection
                    .FindAll(mockObject => mockObject.ObjectType.Equals(ObjectType.Button))
                    .Cast<KeypadButtonMockObject>()
                    .ToList();
                return SkipAddTweakDartDeviceProgramming(mockKeypadButtonTweaksCollectionList);
            }
        }

        /// <summary>
        /// Returns the buttons to report. If no button has any child programming model, the input
        /// list itself is returned unchanged. Otherwise a button is kept only when at least one of
        /// its preset assignments is not flagged IsNewAssignableObjectTweak.
        /// </summary>
        private IList<KeypadButtonMockObject> SkipAddTweakDartDeviceProgramming(IList<KeypadButtonMockObject> KeypadButtonMockObjects)
        {
            IList<KeypadButtonMockObject> keypadButtonMockObjectsCollection = new List<KeypadButtonMockObject>();

            // Shortcut: with no programming models anywhere there is nothing to inspect, so every
            // button is kept.
            if (!KeypadButtonMockObjects.SelectMany(button => button.ChildProgrammingModels).Any())
            {
                keypadButtonMockObjectsCollection = KeypadButtonMockObjects;
            }
            else
            {
                foreach (var keypadButtonMockObject in KeypadButtonMockObjects)
                {
                    bool? dartDeviceKeypadButtonMockObject = null;
                    var presetMockObjects = new List<PresetMockObject>();
                    // Gathers presets only from the five programming model kinds matched below. A
                    // model of any other kind adds no presets to the list.
                    keypadButtonMockObject.ChildProgrammingModels.ForEach(
                        programModel =>
                        {
                            switch (programModel.NewValue)
                            {
                                case AdvancedToggleProgrammingModelMockObject toggleProgrammingModel:
                                    presetMockObjects.AddRange(toggleProgrammingModel.ChildPresets.Select(preset => preset.NewValue as PresetMockObject));
                                    break;
                                case DualActionProgrammingModelMockObject dualActionPresetsProgrammingModel:
                                    presetMockObjects.AddRange(dualActionPresetsProgrammingModel.ChildPresets.Select(preset => preset.NewValue as PresetMockObject));
                                    break;
                                case ToggleProgrammingModelMockObject presetProgrammingModel:
                                    presetMockObjects.AddRange(presetProgrammingModel.ChildPresets.Select(preset => preset.NewValue as PresetMockObject));
                                    break;
                                case SingleActionProgrammingModelMockObject singleActionProgrammingModelMockObject:
                                    presetMockObjects.AddRange(singleActionProgrammingModelMockObject.ChildPresets.Select(preset => preset.NewValue as PresetMockObject));
                                    break;
                                case SingleSceneRaiseLowerProgrammingModelMockObject singleSceneRaiseLowerButtonProgrammingModel:
                                    presetMockObjects.AddRange(singleSceneRaiseLowerButtonProgrammingModel.ChildPresets.Select(preset => preset.NewValue as PresetMockObject));
                                    break;
                            }
                        });
                    // All is true on an empty sequence, so a button with no preset assignments is
                    // dropped. Example: a button has three assignments and two are flagged. All is
                    // false, so the button is kept. If all three are flagged, it is skipped.
                    dartDeviceKeypadButtonMockObject =
                        presetMockObjects
                            .SelectMany(pst => pst.ChildPresetAssignments)
                            .All(psta => (psta.NewValue as PresetAssignmentMockObject).IsNewAssignableObjectTweak);
                    if (dartDeviceKeypadButtonMockObject != null && !dartDeviceKeypadButtonMockObject.Value)
                    {
                        keypadButtonMockObjectsCollection.Add(keypadButtonMockObject);
                    }
                }
            }
            return keypadButtonMockObjectsCollection;
        }

        /// <summary>
        /// Built on first read and then cached. Buttons are grouped by the old value of their
        /// parent id, and each id is resolved to a device.
        /// </summary>
        public Dictionary<DomainDeviceBase, IEnumerable<KeypadButtonMockObject>> KeypadTweaksCollection
        {
            get
            {
                if (keypadTweaksCollection == null)
                {
                    keypadTweaksCollection = new Dictionary<DomainDeviceBase, IEnumerable<KeypadButtonMockObject>>();
                    var test = KeypadButtonTweaksCollection.GroupBy(buttonMock => (uint)buttonMock.ParentId.OldValue)
                        .Select(group => new
                        {
                            DeviceId = group.Key,
                            KeypadButtons = group.ToList()
                        });

                    foreach (var buttonMockGroupedByDevid in test)
                    {
                        ControlStationDevice controlStationDevice = ControlStationDevice.Fetch(buttonMockGroupedByDevid.DeviceId) as ControlStationDevice;
                        // A parent that does not resolve to a ControlStationDevice aborts the
                        // whole report with NotImplementedException.
                        if (controlStationDevice == null)
                        {
                            throw new NotImplementedException("Enclosure Devices are not supported by Homeowner Tweaks");
                        }
                        // If two ids resolve to an equal device, only the first group's buttons
                        // are kept.
                        if (!keypadTweaksCollection.Keys.Contains(controlStationDevice))
                        {
                            keypadTweaksCollection.Add(controlStationDevice, buttonMockGroupedByDevid.KeypadButtons);
                        }
                    }
                }

                return keypadTweaksCollection;
            }
        }

        #endregion Properties

        #region Methods

        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            return GetButtonTweaksReport(reportTemplate);
        }

        /// <summary>
        /// The strings are loaded before the table is built and filled, because the fill step runs
        /// after them.
        /// </summary>
        private DataTable GetButtonTweaksReport(ReportTemplate reportTemplate)
        {
            //Initialize report strings
            InitializeReportStrings();
            DataTable returnDataTable = InitializeReturnDataTable(reportTemplate, true);
            FillDataTableForTweakReport(returnDataTable);

            return returnDataTable;
        }

        protected override void InitializeReportStrings()
        {
            // The base class strings are set up first, then this report's own strings are added.
            base.InitializeReportStrings();

            IBelridorI18NReaderInstance i18NReader = BelridorI18NReader.GetReader().GetInstance();
            this.changedEventsString = i18NReader.GetString(I18NStringKey.StringId_24313);
            this.newEventsString = i18NReader.GetString(I18NStringKey.StringId_24314);
            this.deletedEventsString = i18NReader.GetString(I18NStringKey.StringId_24315);
        }

        private void FillDataTableForTweakReport(DataTable returnDataTable)
        {
            if (KeypadTweaksCollection is not null && KeypadTweaksCollection.Count > 0)
            {
                // Devices are sorted by display name so the report order does not depend on
                // dictionary order.
                foreach (DomainDeviceBase keypadDevice in KeypadTweaksCollection.Keys.OrderBy(x => x.DisplayName))
                {
                    //Getting Device Display Text
                    string deviceDisplayString = GetDeviceDisplayText(keypadDevice, deviceDisplayTextIndentation);

                    //Adding the deviceDisplayString in separate row
                    AddDataRow(returnDataTable, deviceDisplayString, 1, true);

                    // Processor devices still get their header row, but none of their buttons are
                    // listed.
                    if ((Enclosures.EnclosureDevices)keypadDevice.DeviceClassType != Enclosures.EnclosureDevices.Processor) //Tweak not supported for Processor
                    {
                        // Buttons are sorted by the number GetButtonNumber returns.
                        var keypadButtons = KeypadTweaksCollection[keypadDevice].OrderBy(p => p.GetButtonNumber());
                        foreach (var keypadButton in keypadButtons)
                        {
                            AddKeypadProgrammingToDataTable(keypadButton, returnDataTable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the button name one level below the device. Its ValueChanged property strings go
        /// one level deeper. The first ValueChanged programming model, if it has children, goes at
        /// that same deeper level. Below the model come its presets, and below each preset its
        /// programming changes, which AddProgrammingChangesToDataTable writes one further level
        /// down.
        /// </summary>
        private void AddKeypadProgrammingToDataTable(KeypadButtonMockObject keypadButtonMockObject, DataTable returnDataTable)
        {
            var indent = IndentationLevel.Level2;
            AddFormattedTextToDataRow(returnDataTable, keypadButtonMockObject.ReportDetails.DisplayName, indent);

            var valueChangedDetails = keypadButtonMockObject.ReportDetails.PropertyReportDetails;
            if (valueChangedDetails.ContainsKey(TweakType.Updated))
            {
                foreach (string reportString in valueChangedDetails[TweakType.Updated])
                {
                    AddFormattedTextToDataRow(returnDataTable, reportString, indent.GetNextLevel());
                }
            }

            var childReportDetails = keypadButtonMockObject.ReportDetails.ChildReportDetails;
            if (childReportDetails.ContainsKey(TweakType.Updated))
            {
                // Only the first changed programming model is reported. Any further entries in
                // this list are ignored.
                ReportInformation programmingModel = childReportDetails[TweakType.Updated][0];

                if (programmingModel.ChildReportDetails.Count > 0)
                {
                    // The indent is reassigned here, so the presets and their changes nest under
                    // the programming model row.
                    indent = indent.GetNextLevel();
                    AddFormattedTextToDataRow(returnDataTable, programmingModel.DisplayName, indent);

                    IndentationLevel presetIndent = indent.GetNextLevel();
                    // Added presets are collected before changed ones, but the descending sort by
                    // display name below sets the final order.
                    List<ReportInformation> presetChildReportDetails = new List<ReportInformation>();

                    if (programmingModel.ChildReportDetails.Keys.Contains(TweakType.Added))
                    {
                        presetChildReportDetails.AddRange(programmingModel.ChildReportDetails[TweakType.Added]);
                    }

                    if (programmingModel.ChildReportDetails.Keys.Contains(TweakType.Updated))
                    {
                        presetChildReportDetails.AddRange(programmingModel.ChildReportDetails[TweakType.Updated]);
                    }

                    foreach (var preset in presetChildReportDetails.OrderByDescending(preset => preset.DisplayName))
                    {
                        AddFormattedTextToDataRow(returnDataTable, preset.DisplayName, presetIndent);
                        AddProgrammingChangesToDataTable(preset.ChildReportDetails, returnDataTable, presetIndent.GetNextLevel());
                    }
                }
            }
        }
        #endregion Methods
    }
}
