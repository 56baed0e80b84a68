/*
 * Turns the lighting project's keypad, enclosure-device, contact-closure and third-party
 * integration programming into ADO.NET report tables, one row per preset assignment or one summary
 * row per conditional or raise/lower input. FillData walks every leaf area and, for each
 * programmed input, routes through UpdateAddendumsToDisplay, which fills the addendum tables
 * (shared scenes, sequences, vacation mode, security mode, area scenes, shade presets) the
 * programming refers to. Those addendum fillers call FillPresetAssignment, which calls
 * AddAssignableObjectsAsAddendums again, so filling is recursive. The recursion stops because each
 * filler records its object in addendumsToDisplay, or creates its table, before it recurses. The
 * addendum tables and that list are instance fields that start empty and are never reset.
 * ExecuteDataset returns the main table together with every non-empty addendum.
 */
namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports;
using InfoObjects.ReferenceInfo;
using Infrastructure.Configuration;
using Infrastructure.DomainObjectFramework;
using Infrastructure.I18N;
using CoreInfrastructure;
using DomainObjects.Reports.DomainObjectReports.RuntimeReports;
using Preferences;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

/// <summary>
/// Class definition for a Keypad programming report
/// </summary>
internal class KeypadProgrammingReport : DomainObjectReportBase
{
    /// <summary>
    /// Stored times count quarter seconds, so dividing by 4 gives seconds. For example, 10 becomes
    /// 2 seconds using integer division, and the leftover half second is dropped in the
    /// seconds-only format.
    /// </summary>
    const int QuarterSecondFactor=4;
    #region Private Methods

    /// <summary>
    /// Fill the vacation mode table
    /// </summary>
    private void FillVacationMode()
    {
        // A non-null table means vacation mode was already expanded. The table is created before
        // any filling, so a recursive call that reaches vacation mode again returns at once
        // instead of adding duplicate rows.
        if (vacationModeTable == null)
        {
            vacationModeTable = new ReportDataSet.SequencesDataTable();
            // The root area must have a Domain ancestor. The direct cast throws if that ancestor
            // is some other type, and a null ancestor fails when VacationModeTimeClock is read. A
            // project without a vacation-mode time clock leaves the table empty, and
            // AddTableToList then drops it.
            TimeClock timeClock = ((Domain)(RootArea.GetAncestorObject(ObjectType.Domain))).VacationModeTimeClock;

            if (timeClock != null)
            {
                // Only the first event of the clock is reported, and it is taken as the activation
                // event. The clock is expected to have at least one event.
                TimeClockEvent activateTimeClockEvent = timeClock.GetChildTimeClockEvents()[0];

                // Each preset with assignments becomes rows keyed by the clock's id as the
                // sequence id and the event's id as the step id. Step name and sequence type are
                // left empty, and a dash is used as the timeout.
                foreach (Preset preset in activateTimeClockEvent.ProgrammingModel.ObservablePresets)
                {
                    if (preset.GetChildPresetAssignments().Count > 0)
                    {
                        this.FillPresetAssignment(timeClock.Id, VisualIdManager.GetManager().GetString(VisualId.TimeClockName), 
                            activateTimeClockEvent.Id, string.Empty, string.Empty, DashString, preset, vacationModeTable);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fill the security mode table
    /// </summary>
    private void FillSecurityMode()
    {
       // The security table works the same way as the vacation table. Creating it first marks
       // security mode as expanded for any recursive call.
       if (securityModeTable == null)
       {
           securityModeTable = new ReportDataSet.SequencesDataTable();
           // First() throws if the domain has no security mode sequence, so the report
           // needs such a sequence whenever any assignment targets security mode.
           Sequence activateSecurityMode = ((Domain)(RootArea.GetAncestorObject(ObjectType.Domain))).GetChildSequences(ObjectType.SecurityModeSequence).First();
            // The timeout is computed once and reused for every step row and the terminate row. It
            // uses the seconds-only format, unlike ordinary sequences, which show milliseconds.
            string terminateBasedOnTime = activateSecurityMode.TerminateBasedOnTime ? ConvertTo_HH_MM_SS_TimeFormat(activateSecurityMode.Time) : DashString;
            
           // Steps without a preset, or whose preset has no assignments, produce no rows.
           foreach (SecurityModeSequenceStep step in activateSecurityMode.GetChildSequenceSteps())
           {
               if (step.StepPreset != null && step.StepPreset.GetChildPresetAssignments().Count > 0)
               {
                   this.FillPresetAssignment(activateSecurityMode.Id, activateSecurityMode.Name, step.Id, step.Name, 
                       activateSecurityMode.SequenceType.ToString(), terminateBasedOnTime, step.StepPreset, securityModeTable);
               }
           }
           // The terminate preset is reported as a pseudo-step with id 0 and the localized
           // terminate label, after all real steps.
           if (activateSecurityMode.TerminatePreset != null && activateSecurityMode.TerminatePreset.GetChildPresetAssignments().Count > 0)
           {
               this.FillPresetAssignment(activateSecurityMode.Id, activateSecurityMode.Name, 0, VisualIdManager.GetManager().GetString(VisualId.TerminatePresetLabel, ReportUtilities.ReportCultureInfo),
                   activateSecurityMode.SequenceType.ToString(), terminateBasedOnTime, activateSecurityMode.TerminatePreset, securityModeTable);
           }
       }
    }

    /// <summary>
    /// Fill shared scene data
    /// </summary>
    /// <param name="preset">Preset</param>
    private void FillSharedSceneData(Preset preset)
    {
        // addendumsToDisplay keeps a shared preset from being listed twice. Recording it before
        // the loop stops the recursion if one of its own assignments leads back to it.
        if (!addendumsToDisplay.Contains(preset))
        {
            addendumsToDisplay.Add(preset);

            if (sharedSceneDataTable == null)
            {
                // This addendum uses the keypad-programming row layout, not the sequences layout.
                // Only the preset and assignment columns are filled, and the device columns stay
                // unset.
                sharedSceneDataTable = new ReportDataSet.KeypadProgrammingReportDataTable();
            }

            foreach (PresetAssignment presetAssignment in preset.GetChildPresetAssignments())
            {
                // The targets of each assignment (sequences, scenes, modes) are expanded into
                // their own addenda before this row is added. So a nested addendum can hold rows
                // before the shared scene's own rows.
                AddAssignableObjectsAsAddendums(presetAssignment);
                ReportDataSet.KeypadProgrammingReportRow row = sharedSceneDataTable.NewKeypadProgrammingReportRow();
                // The preset column reads as the localized shared-scene label, then the path
                // separator, then the preset name.
                row.PresetName = $"{BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SharedScene, null)}{VisualIdManager.GetManager().GetString(VisualId.PathSeparator, ReportUtilities.ReportCultureInfo)}{preset.Name}";

                // A row is built for every assignment, but one whose target is NullObject64K is
                // never added to the table, so such placeholder assignments leave no visible row.
                // Their targets were still passed to AddAssignableObjectsAsAddendums above.
                if (presetAssignment.AssignableObject.ObjectType != ObjectType.NullObject64K)
                {
                    row.PresetId = preset.Id;
                    row.PresetAssignmentId = presetAssignment.Id;
                    row.AssignableObjectName = BelridorEnum.GetValueString(presetAssignment.AssignableObjectType);
                    // The parameter column holds the "Type:Value" list from
                    // GetAssignmentCommandParametersInCSVFormat, with Fade or Delay left out when
                    // they do not apply.
                    row.AssignmentCommandParameterValue1Name = GetAssignmentCommandParametersInCSVFormat(presetAssignment);


                    sharedSceneDataTable.Rows.Add(row);
                }
              
            }
        }
    }

    /// <summary>
    /// Get the preset assignment command parameter in CSV format
    /// pararmeter1: value,
    /// parameter2: value
    /// </summary>
    /// <param name="presetAssignment">PresetAssignment</param>
    /// <returns>Concatenated string</returns>
    private string GetAssignmentCommandParametersInCSVFormat(PresetAssignment presetAssignment)
    {
        // The string is built up as "Type:Value," pairs, and the final comma is trimmed after the
        // loop.
        string assignmentCommandParameters = string.Empty;

        foreach (AssignmentCommandParameter assignmentCommandParameter in presetAssignment.GetChildAssignmentCommandParameters())
        {
            bool showParamater = true;

            // Fade is shown only when IsFadeValid passes and Delay only when IsDelayValid passes.
            // Every other parameter type is always shown.
            if ((assignmentCommandParameter.ParameterType == AssignmentCommandParameterType.Fade && !IsFadeValid(presetAssignment)) ||
                (assignmentCommandParameter.ParameterType == AssignmentCommandParameterType.Delay && !IsDelayValid(presetAssignment)))
            {
                showParamater = false;
            }

            if (showParamater)
            {
                // The enum name of the parameter type is used as the label, and the value's
                // default ToString as the value.
                assignmentCommandParameters += assignmentCommandParameter.ParameterType.ToString() + ":";
                assignmentCommandParameters += assignmentCommandParameter.ParameterValue.ToString() + ",";
            }
        }

        // if the string contains the cSV separator we remove it
        if (assignmentCommandParameters.LastIndexOf(',') > 0)
        {
            // This drops only the final separator. For example, "Fade:8,Delay:4," becomes
            // "Fade:8,Delay:4". With no parameters shown, LastIndexOf returns -1 and the empty
            // string is returned unchanged.
            assignmentCommandParameters = assignmentCommandParameters.Remove(assignmentCommandParameters.LastIndexOf(','));
        }

        return assignmentCommandParameters;
    }

    /// <summary>
    /// Fill the sequence data
    /// </summary>
    /// <param name="sequence">Sequence</param>
    private void FillSequenceData(Sequence sequence)
    {
        // Like shared scenes, each sequence is recorded before it is filled. A sequence reached
        // again through its own steps or from several inputs is therefore listed once.
        if (!addendumsToDisplay.Contains(sequence))
        {
            addendumsToDisplay.Add(sequence);
            if (sequencesDataTable == null)
            {
                sequencesDataTable = new ReportDataSet.SequencesDataTable();
            }
            // The timeout string defaults to a dash and is set again for each step and for the
            // terminate row, so no step's time carries over to the next.
            string terminateBasedOnTime = DashString;

            // Only steps with a preset that has at least one assignment appear. Shared step
            // presets become a single "recall shared scene" row in FillPresetAssignment.
            foreach (SequenceStep step in sequence.ObservableSequenceSteps.Where(step => step.StepPreset != null && step.StepPreset.ObservablePresetAssignments.Count > 0))
            {
                terminateBasedOnTime = DashString;

                // A per-step time is shown only for Flash sequences whose step advances on a
                // timer. Every other step shows a dash.
                if (sequence.SequenceType == SequenceType.Flash && step.MoveToNextStepBasedOnTime)
                {
                    // NextStepTime is in quarter seconds. For example, 6 becomes 1500 ms and shows
                    // as 00:00:01:500.
                    terminateBasedOnTime = ConvertTo_HH_MM_SS_MS_TimeFormat(step.NextStepTime);
                }
  
                // Rows are labeled with the localized sequence label, the path separator and the
                // sequence name, so different sequences can be told apart in the shared table.
                this.FillPresetAssignment(sequence.Id, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SequenceLabel, null) + VisualIdManager.GetManager().GetString(VisualId.PathSeparator, ReportUtilities.ReportCultureInfo) + sequence.Name, step.Id, step.Name,
                    BelridorEnum.GetValueString(sequence.SequenceType), terminateBasedOnTime, step.StepPreset, sequencesDataTable);
            }
            // The terminate preset follows the steps as a pseudo-step with id 0. Its time comes
            // from the sequence-level Time, and only when TerminateBasedOnTime is set.
            if (sequence.TerminatePreset != null && sequence.TerminatePreset.ObservablePresetAssignments.Count > 0)
            {
                terminateBasedOnTime = DashString;

                if (sequence.TerminateBasedOnTime)
                {                
                        terminateBasedOnTime = this.ConvertTo_HH_MM_SS_MS_TimeFormat(sequence.Time);                 
                }

                this.FillPresetAssignment(sequence.Id, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SequenceLabel, null) + VisualIdManager.GetManager().GetString(VisualId.PathSeparator, ReportUtilities.ReportCultureInfo) + sequence.Name, 0, VisualIdManager.GetManager().GetString(VisualId.TerminatePresetLabel, ReportUtilities.ReportCultureInfo),
                    BelridorEnum.GetValueString(sequence.SequenceType), terminateBasedOnTime, sequence.TerminatePreset, sequencesDataTable);
            }
        }
    }

    /// <summary>
    /// Fill the area scene data
    /// </summary>
    /// <param name="scene">Scene</param>
    private void FillAreaSceneData(Scene scene)
    {
        // The scene object itself is the dedupe key, so two assignments recalling the same scene
        // number on the same area yield one set of rows.
        if (!addendumsToDisplay.Contains(scene))
        {
            addendumsToDisplay.Add(scene);
            if (areaSceneTable == null)
            {
                areaSceneTable = new ReportDataSet.SequencesDataTable();
            }
            // The scene is reported under its owning area. If no Area ancestor is found, the scene
            // is still marked as handled but adds no rows.
            Area area = scene.GetAncestorObject(ObjectType.Area) as Area;

            if (area != null)
            {
                string areaName = VisualIdManager.GetManager().GetString(VisualId.AreaValue, ReportUtilities.ReportCultureInfo) + VisualIdManager.GetManager().GetString(VisualId.PathSeparator, ReportUtilities.ReportCultureInfo) + area.Name;
                // The area id and name fill the sequence columns and the scene fills the step
                // columns. The scene is passed as the preset, so its own assignments become the
                // rows.
                this.FillPresetAssignment(area.Id, areaName, scene.Id, scene.Name, string.Empty, DashString, scene, areaSceneTable);
            }
        }
    }

    /// <summary>
    /// Fill the shade preset data
    /// </summary>
    /// <param name="scene">Scene</param>
    private void FillShadePresetData(Scene scene)
    {
        // Shade presets use the same dedupe list as area scenes, keyed by scene object.
        if (!addendumsToDisplay.Contains(scene))
        {
            addendumsToDisplay.Add(scene);
            if (shadePresetTable == null)
            {
                shadePresetTable = new ReportDataSet.SequencesDataTable();
            }
            // The scene is expected to sit under both an Area and a ShadeGroup, because both names
            // are read without a null check to build the label.
            Area area = scene.GetAncestorObject(ObjectType.Area) as Area;
            
            ShadeGroup shadeGroup = scene.GetAncestorObject(ObjectType.ShadeGroup) as ShadeGroup;
            // The label is the localized shade keyword, the path separator, then "area->shade
            // group".
            string shadePreset = $"{VisualIdManager.GetManager().GetString(VisualId.ShadeKeyword, ReportUtilities.ReportCultureInfo)}{VisualIdManager.GetManager().GetString(VisualId.PathSeparator, ReportUtilities.ReportCultureInfo)}{area.Name}->{shadeGroup.Name}";
            // The ShadeGroup type name is passed as the sequence type. FillPresetAssignment
            // compares against this string to label each assignment with the shade keyword instead
            // of its assignable-object type.
            this.FillPresetAssignment(shadeGroup.Id, shadePreset, scene.Id, scene.Name, ObjectType.ShadeGroup.ToString(), DashString, scene, shadePresetTable);
        }
    }

    /// <summary>
    /// Fill the data table
    /// </summary>
    /// <param name="keypadProgrammingDataTable">KeypadProgrammingReportDataTable</param>
    private void FillData(ReportDataSet.KeypadProgrammingReportDataTable keypadProgrammingDataTable)
    {
        // Rows are produced area by area. Within an area, control stations come first and
        // enclosures after, so the main table follows that order.
        foreach (Area area in this.RootArea.GetAllLeafAreas(true))
        {
            foreach (ControlStation controlStation in area.GetAllControlStations())
            {
                // Non-programmable devices and dynamic keypads are skipped, along with all their
                // buttons and contact-closure inputs.
                foreach (ControlStationDevice controlStationDevice in controlStation.GetControlStationDevices().Where(device => CanShowDeviceInReport(device) == true))
                {
                    foreach (KeypadButton button in controlStationDevice.GetChildButtons())
                    {
                        // Buttons with no programming model produce no rows at all.
                        if (button.ProgrammingModel != null)
                        {
                            // Master raise/lower, advanced conditional and simple conditional
                            // buttons each get one summary row and no per-assignment rows. Their
                            // presets are not walked, so nothing they target is added as an
                            // addendum.
                            if (button.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.MasterLowerProgrammingModel ||
                                 button.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.MasterRaiseProgrammingModel)
                            {
                                this.PopulateDataForAdvancedProgramming(keypadProgrammingDataTable, controlStationDevice, button, ProgrammingType.RaiseLower);
                            }
                            else if (button.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel)
                            {
                                this.PopulateDataForAdvancedProgramming(keypadProgrammingDataTable, controlStationDevice, button, ProgrammingType.AdvanceConditional);
                            }
                            else if (button.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.SimpleConditionalProgrammingModel)
                            {
                                this.PopulateDataForAdvancedProgramming(keypadProgrammingDataTable, controlStationDevice, button, ProgrammingType.SimpleConditional);
                            }
                            else
                            {
                                // For all other models, every assignment of every preset becomes
                                // one row, after its targets are expanded into addenda.
                                foreach (Preset preset in button.ProgrammingModel.ObservablePresets)
                                {
                                    foreach (PresetAssignment presetAssignment in preset.GetChildPresetAssignments())
                                    {
                                        UpdateAddendumsToDisplay(presetAssignment);
                                        InitializeControlStationRow(keypadProgrammingDataTable, area, controlStation, controlStationDevice, button, preset, presetAssignment);
                                    }
                                }
                            }
                        }
                    }
                    // Contact-closure inputs of the device are listed after all of its buttons.
                    this.InitializeSensorConnectionProgramming(keypadProgrammingDataTable, controlStationDevice);
                }
            }
            foreach (Enclosure enclosure in area.GetAllEnclosures())
            {
                foreach (EnclosureDevice enclosureDevice in enclosure.GetEnclosureDevices().Where(device => CanShowDeviceInReport(device) == true))
                {
                    foreach (KeypadButton button in enclosureDevice.GetChildButtons())
                    {
                        if (button.ProgrammingModel != null)
                        {
                            // Enclosure devices have no master raise/lower branch, so such models
                            // on an enclosure button fall through to the per-assignment path.
                            if (button.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel)
                            {
                                this.PopulateDataForAdvancedProgramming(keypadProgrammingDataTable, enclosureDevice, button, ProgrammingType.AdvanceConditional);
                            }
                            else if (button.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.SimpleConditionalProgrammingModel)
                            {
                                this.PopulateDataForAdvancedProgramming(keypadProgrammingDataTable, enclosureDevice, button, ProgrammingType.SimpleConditional);
                            }
                            else
                            {
                                foreach (Preset preset in button.ProgrammingModel.ObservablePresets)
                                {
                                    foreach (PresetAssignment presetAssignment in preset.GetChildPresetAssignments())
                                    {
                                        UpdateAddendumsToDisplay(presetAssignment);
                                        InitializeEnclosureRow(keypadProgrammingDataTable, area, enclosure, enclosureDevice, button, preset, presetAssignment);
                                    }
                                }
                            }
                        }
                    }
                    // Enclosure devices also get their contact-closure inputs after their buttons,
                    // then their integration commands if they are third-party devices.
                    this.InitializeSensorConnectionProgramming(keypadProgrammingDataTable, enclosureDevice);
                    //handling intergration commands collection
                    ThirdPartyDevice thirdParty = enclosureDevice as ThirdPartyDevice;
                    // Only third-party enclosure devices with at least one integration command
                    // argument reach this block. Every other enclosure device stops after its
                    // contact-closure inputs.
                    if (thirdParty != null && thirdParty.ObservableIntegrationCommandArguments.Count>0)
                    {
                        foreach (IntegrationCommandArgument integrationArguments in thirdParty.ObservableIntegrationCommandArguments)
                        {
                            // Each integration argument is treated like a button. Conditional
                            // models get one summary row, and other models get one row per preset
                            // assignment.
                            if (integrationArguments.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel)
                            {
                                this.PopulateConditionalProgrammingDataForThirdPartyDevice(keypadProgrammingDataTable, integrationArguments, ProgrammingType.AdvanceConditional);
                            }
                            else if (integrationArguments.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.SimpleConditionalProgrammingModel)
                            {
                                this.PopulateConditionalProgrammingDataForThirdPartyDevice(keypadProgrammingDataTable, integrationArguments, ProgrammingType.SimpleConditional);
                            }
                            else
                            {
                                foreach (Preset preset in integrationArguments.ProgrammingModel.ObservablePresets)
                                {
                                    foreach (PresetAssignment presetAssignment in preset.ObservablePresetAssignments)
                                    {
                                        UpdateAddendumsToDisplay(presetAssignment);
                                        // Unlike the other row helpers, this path creates the row
                                        // here and hands it to InitializeThirdPartyDeviceRow,
                                        // which fills and adds it.
                                        ReportDataSet.KeypadProgrammingReportRow row = keypadProgrammingDataTable.NewKeypadProgrammingReportRow();
                                        this.InitializeThirdPartyDeviceRow(keypadProgrammingDataTable, integrationArguments, presetAssignment, row);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Fill the sensor connection programming
    /// </summary>
    /// <param name="keypadProgrammingDataTable">KeypadProgrammingReportDataTable</param>
    /// <param name="device">DomainDeviceBase</param>   
    private void InitializeSensorConnectionProgramming(ReportDataSet.KeypadProgrammingReportDataTable keypadProgrammingDataTable, DomainDeviceBase device)
    {
        // Only contact-closure input connections are reported. Other sensor connection types on
        // the device are ignored.
        foreach (SensorConnection connection in device.GetSensorConnections())
        {
            if (connection is ContactClosureInputSensorConnection)
            {
                ContactClosureInputSensorConnection contactClosureInputSensorConnection = connection as ContactClosureInputSensorConnection;

                // Inputs with no programming model, or with a door sensor assigned, are left out
                // of the report.
                if (contactClosureInputSensorConnection.ProgrammingModel != null && contactClosureInputSensorConnection.IsDoorSensorAssigned == false)
                {
                    // This uses the same split as buttons: conditional models produce one summary
                    // row through the ProgrammingType overload, and other models produce one row
                    // per assignment through the PresetAssignment overload.
                    if (contactClosureInputSensorConnection.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel)
                    {
                        this.AddSensorConnectionRow(keypadProgrammingDataTable, device, contactClosureInputSensorConnection, ProgrammingType.AdvanceConditional);
                    }
                    else if (contactClosureInputSensorConnection.ProgrammingModel.ProgrammingModelType == ProgrammingModelType.SimpleConditionalProgrammingModel)
                    {
                        this.AddSensorConnectionRow(keypadProgrammingDataTable, device, contactClosureInputSensorConnection, ProgrammingType.SimpleConditional);
                    }
                    else
                    {
                        foreach (Preset preset in contactClosureInputSensorConnection.ProgrammingModel.ObservablePresets)
                        {
                            foreach (PresetAssignment presetAssignment in preset.GetChildPresetAssignments())
                            {
                                UpdateAddendumsToDisplay(presetAssignment);
                                this.AddSensorConnectionRow(keypadProgrammingDataTable, device, contactClosureInputSensorConnection, presetAssignment);
                            }
                        }
                    }
                }
            }
        }
    }    

    //This function will add scene and sequence preset to report if required.
    private void UpdateAddendumsToDisplay(PresetAssignment presetAssignment)
    {
        // The parent of the assignment must be a Preset. If that preset is shared, the whole
        // shared scene goes to its own addendum, and FillSharedSceneData expands each assignment's
        // targets in turn. Otherwise only this assignment's target is expanded.
        if((presetAssignment.BelridorParent as Preset).IsShared)
        {
            FillSharedSceneData((presetAssignment.BelridorParent as Preset));
        }
        else
        {
            AddAssignableObjectsAsAddendums(presetAssignment);
        }
    }

    /// <summary>
    /// Sends an assignment's target to the matching addendum filler. Vacation mode, security mode
    /// and sequences return early, while area and shade group scene recalls are checked last. Any
    /// other target type adds nothing.
    /// </summary>
    private void AddAssignableObjectsAsAddendums(PresetAssignment presetAssignment)
    {
        if (presetAssignment.AssignableObjectType == AssignObjectType.VacationMode)
        {
            this.FillVacationMode();
            return;
        }

        if (presetAssignment.AssignableObjectType == AssignObjectType.SecurityMode)
        {
            this.FillSecurityMode();
            return;
        }

        // For sequence targets, shared step and terminate presets are listed as shared scenes
        // before the sequence itself. The sequence rows then only need to say which shared scene
        // is recalled.
        if ((presetAssignment.AssignableObjectType == AssignObjectType.Sequence ||
            presetAssignment.AssignableObjectType == AssignObjectType.CombinedSequence))
        {
            // AssignableObjectType guarantees a Sequence here, so the result of the as-cast is
            // used without a null check.
            Sequence sequence = presetAssignment.AssignableObject as Sequence;

            foreach (SequenceStep step in sequence.ObservableSequenceSteps.Where(step => step.StepPreset != null && step.StepPreset.IsShared && step.StepPreset.ObservablePresetAssignments.Count > 0))
            {
                FillSharedSceneData(step.StepPreset);
            }
            if (sequence.TerminatePreset != null && sequence.TerminatePreset.IsShared && sequence.TerminatePreset.ObservablePresetAssignments.Count > 0)
            {
                FillSharedSceneData(sequence.TerminatePreset);
            }
            FillSequenceData(sequence);
            return;
        }
        if (presetAssignment.AssignmentCommandType == AssignmentCommandType.RecallScene_DEPRECATED &&
           presetAssignment.AssignableObjectType == AssignObjectType.Area)
        {
            // For a scene recall, the level parameter carries the scene number, and the area's
            // first scene with that Number is the one reported.
            Scene scene = (presetAssignment.AssignableObject as Area).SceneController.ObservableScenes.FirstOrDefault(scene => scene.Number == presetAssignment.LevelParameter.ParameterValue);
            if (scene != null)
            {
                FillAreaSceneData(scene);
            }

        }
        else if (presetAssignment.AssignmentCommandType == AssignmentCommandType.RecallScene_DEPRECATED &&
                presetAssignment.AssignableObjectType == AssignObjectType.ShadeGroup)
        {
            // Shade group scene recalls use the same scene-number lookup, but on the shade group's
            // scene controller, and go to the shade preset addendum.
            Scene scene = (presetAssignment.AssignableObject as ShadeGroup).SceneController.ObservableScenes.FirstOrDefault(scene => scene.Number == presetAssignment.LevelParameter.ParameterValue);
            if (scene != null)
            {
                FillShadePresetData(scene);
            }
        }
    }

    /// <summary>
    /// Initialize a keypad row
    /// </summary>
    /// <param name="keypadProgrammingDataTable">DataTable</param>
    /// <param name="area">Area</param>
    /// <param name="controlStation">ControlStation</param>
    /// <param name="csd">Keypad</param>
    /// <param name="button">Button</param>
    /// <param name="preset">Preset</param>
    /// <param name="presetAssignment">Preset Assignment</param>
    private void InitializeControlStationRow(ReportDataSet.KeypadProgrammingReportDataTable keypadProgrammingDataTable, Area area, ControlStation controlStation, ControlStationDevice csd, KeypadButton button, Preset preset, PresetAssignment presetAssignment)
    {
        // One row describes one preset assignment on one keypad button. The Ids let the report
        // group rows back to station, device, button and preset.
        ReportDataSet.KeypadProgrammingReportRow collectionRow = keypadProgrammingDataTable.NewKeypadProgrammingReportRow();
        // The area column shows the device's full path with the root area and processor system
        // name left out, not the name of the area passed in.
        collectionRow.Area = csd.Path.FullPathWithoutRootAreaAndProcessorSystemName;
        collectionRow.ControlStationName = controlStation.Name;
        collectionRow.DeviceName = csd.Name;
        collectionRow.ButtonId = button.Id;
        collectionRow.PresetId = preset.Id;
        collectionRow.PresetAssignmentId = presetAssignment.Id;
        collectionRow.ProgrammingModelId = button.ProgrammingModel.Id;
        collectionRow.ControlStationID = controlStation.Id;
        collectionRow.ControlStationDeviceId = csd.Id;
        collectionRow.ObjectType = (uint)csd.ObjectType;
        // The input column is the button number, wrapped in the IR label for IR buttons by
        // CalculateInputNumber.
        collectionRow.InputNumber = CalculateInputNumber(button);
        collectionRow.AssignableObjectName = BelridorEnum.GetValueString(presetAssignment.AssignableObjectType);
        collectionRow.ProgrammingModelName = CalculateProgrammingModelName(button.ProgrammingModel);
        // Rows for shared presets are typed SharedPreset so the report can tell them apart from
        // standard button programming.
        collectionRow.ProgrammingType = (ushort)(preset.IsShared ? ProgrammingType.SharedPreset : ProgrammingType.Standard);
        collectionRow.PresetName = CalculatePresetName(preset, button.ProgrammingModel);
        collectionRow.LedLogic = GetLedLogic(button.ProgrammingModel);
        collectionRow.AssignmentCommandParameterValue1Name = GetAssignmentCommandParametersInCSVFormat(presetAssignment);

        keypadProgrammingDataTable.Rows.Add(collectionRow);
    }

    /// <summary>
    /// Names an advanced toggle model. When the configured product type passes its product check,
    /// the label depends on whether LED logic follows the preset option. All other product types
    /// always get the generic advanced toggle text.
    /// </summary>
    private string CalculateProgrammingModelNameForATPM(ProgrammingModel programmingModel)
    {
        string programmingModelName;
        if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
        {
            if (programmingModel.LedLogic == LedLogicType.

            FollowPresetOption)
            {
                programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FollowsLightingOption, null);
            }
            else
            {
                programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ProductAdvancedToggleProgramMode, null);

            }
        }
        else
        {
            programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AdvancedToggleText, null);

        }
        return programmingModelName;        
    }

    /// <summary>
    /// A third-party integration argument fills the device columns like a button would. The
    /// enclosure's path, name and id go in the control-station columns, the argument id goes in
    /// ButtonId, and the device is the third-party device itself.
    /// </summary>
    private void InitializeThirdPartyDeviceRow(ReportDataSet.KeypadProgrammingReportDataTable keypadProgrammingDataTable,IntegrationCommandArgument argument,PresetAssignment presetAssignment,ReportDataSet.KeypadProgrammingReportRow collectionRow)
    {
        // The third-party device must have an Enclosure ancestor, because its path, name and id
        // are read without a null check.
        Area area = argument.AssociatedThirdPartyDevice.GetAncestorObject(ObjectType.Area) as Area;
        Enclosure enclosure = argument.AssociatedThirdPartyDevice.GetAncestorObject(ObjectType.Enclosure) as Enclosure;
        ThirdPartyDevice thirdPartyDevice = argument.AssociatedThirdPartyDevice;
        Preset preset = presetAssignment.BelridorParent as Preset;

        collectionRow.Area = enclosure.Path.FullPathWithoutRootAreaAndProcessorSystemName;
        collectionRow.ControlStationName = enclosure.Name;
        collectionRow.DeviceName = thirdPartyDevice.Name;
        collectionRow.ButtonId = argument.Id;
        collectionRow.PresetId = preset.Id;
        collectionRow.PresetAssignmentId = presetAssignment.Id;
        collectionRow.ProgrammingModelId = argument.ProgrammingModel.Id;
        collectionRow.ControlStationID = enclosure.Id;
        collectionRow.ControlStationDeviceId = thirdPartyDevice.Id;
        collectionRow.ObjectType = (uint)thirdPartyDevice.ObjectType;
        // Integration arguments have no button number or LED logic, so both columns show a dash.
        collectionRow.InputNumber = DashString;

        collectionRow.AssignableObjectName = BelridorEnum.GetValueString(presetAssignment.AssignableObjectType);

        collectionRow.LedLogic = DashString;
        collectionRow.ProgrammingModelName = VisualIdManager.GetManager().GetString(VisualId.ProgrammingModelThirdPartyDevice);
        collectionRow.ProgrammingType = (ushort)(preset.IsShared ? ProgrammingType.SharedPreset : ProgrammingType.Standard);
        // The argument's parent is expected to be an IntegrationCommand, and that command's name
        // is shown as the preset name.
        collectionRow.PresetName = (argument.BelridorParent as IntegrationCommand).CommandName;
        collectionRow.AssignmentCommandParameterValue1Name = GetAssignmentCommandParametersInCSVFormat(presetAssignment);

        keypadProgrammingDataTable.Rows.Add(collectionRow);
    }

    //method to populate 3rd party intergration command programming in csv report
    private void PopulateConditionalProgrammingDataForThirdPartyDevice(ReportDataSet.KeypadProgrammingReportDataTable keypadProgrammingDataTable, IntegrationCommandArgument argument, ProgrammingType programmingType)
    {
        // Builds the single summary row for a conditionally programmed integration argument.
        // Preset and assignment ids are 0, and the assignable-object and parameter columns are
        // left empty.
        ReportDataSet.KeypadProgrammingReportRow ledLogicArgumentRow = keypadProgrammingDataTable.NewKeypadProgrammingReportRow();
        Area area = argument.AssociatedThirdPartyDevice.GetAncestorObject(ObjectType.Area) as Area;
        Enclosure enclosure = argument.AssociatedThirdPartyDevice.GetAncestorObject(ObjectType.Enclosure) as Enclosure;
        ThirdPartyDevice thirdPartyDevice = argument.AssociatedThirdPartyDevice;
        ledLogicArgumentRow.Area = enclosure.Path.FullPathWithoutRootAreaAndProcessorSystemName;
        ledLogicArgumentRow.ControlStationName = enclosure.Name;
        ledLogicArgumentRow.DeviceName = thirdPartyDevice.Name;
        ledLogicArgumentRow.ButtonId = argument.Id;
        ledLogicArgumentRow.PresetId = 0;
        ledLogicArgumentRow.PresetAssignmentId = 0;
        ledLogicArgumentRow.ProgrammingModelId = argument.ProgrammingModel.Id;
        ledLogicArgumentRow.ControlStationID = enclosure.Id;
        ledLogicArgumentRow.ControlStationDeviceId = thirdPartyDevice.Id;
        ledLogicArgumentRow.ObjectType = (uint)thirdPartyDevice.ObjectType;
        ledLogicArgumentRow.AssignableObjectName = string.Empty;
        ledLogicArgumentRow.InputNumber = DashString;
        // The ProgrammingType passed in (simple or advanced conditional) marks the row as a
        // summary rather than a per-assignment entry.
        ledLogicArgumentRow.ProgrammingType = (ushort)programmingType;
        ledLogicArgumentRow.ProgrammingModelName = VisualIdManager.GetManager().GetString(VisualId.ProgrammingModelThirdPartyDevice);
        ledLogicArgumentRow.LedLogic = DashString;
        ledLogicArgumentRow.PresetName = (argument.BelridorParent as IntegrationCommand).CommandName;
        keypadProgrammingDataTable.Rows.Add(ledLogicArgumentRow);
    }


    /// <summary>
    /// Initialize enclosure row
    /// </summary>
    /// <param name="keypadProgrammingDataTable">DataTable</param>
    /// <param name="area">Area</param>
    /// <param name="enclosure">Enclosure</param>
    /// <param name="enclosureDevice">EnclosureDevice</param>
    /// <param name="button">Button</param>
    /// <param name="preset">Preset</param>
    /// <param name="presetAssignment">Preset Assignment</param>
    private void InitializeEnclosureRow(ReportDataSet.KeypadProgrammingReportDataTable keypadProgrammingDataTable, Area area, Enclosure enclosure, EnclosureDevice enclosureDevice, KeypadButton button, Preset preset, PresetAssignment presetAssignment)
    {
        // This matches InitializeControlStationRow, except that the enclosure supplies the area
        // path and the control-station columns.
        ReportDataSet.KeypadProgrammingReportRow enclosureRow = keypadProgrammingDataTable.NewKeypadProgrammingReportRow();
        enclosureRow.Area = enclosure.Path.FullPathWithoutRootAreaAndProcessorSystemName;
        enclosureRow.ControlStationName = enclosure.Name;
        enclosureRow.DeviceName = enclosureDevice.Name;
        enclosureRow.ButtonId = button.Id;
        enclosureRow.PresetId = preset.Id;
        enclosureRow.PresetAssignmentId = presetAssignment.Id;
        enclosureRow.ProgrammingModelId = button.ProgrammingModel.Id;
        enclosureRow.ControlStationID = enclosure.Id;
        enclosureRow.ControlStationDeviceId = enclosureDevice.Id;
        enclosureRow.ObjectType = (uint)enclosureDevice.ObjectType;
        enclosureRow.InputNumber = CalculateInputNumber(button);
        enclosureRow.AssignableObjectName = BelridorEnum.GetValueString(presetAssignment.AssignableObjectType);
        enclosureRow.LedLogic = GetLedLogic(button.ProgrammingModel);
        enclosureRow.ProgrammingModelName = CalculateProgrammingModelName(button.ProgrammingModel);
        enclosureRow.PresetName = CalculatePresetName(preset, button.ProgrammingModel);
        enclosureRow.ProgrammingType = (ushort)(preset.IsShared ? ProgrammingType.SharedPreset : ProgrammingType.Standard);
        enclosureRow.AssignmentCommandParameterValue1Name = GetAssignmentCommandParametersInCSVFormat(presetAssignment);

        keypadProgrammingDataTable.Rows.Add(enclosureRow);
    }

    /// <summary>
    /// Reports one assignment on a contact-closure input. The device's parent stands in for the
    /// control station and must be a ProjectDomainObjectBase to supply the path.
    /// </summary>
    private void AddSensorConnectionRow(ReportDataSet.KeypadProgrammingReportDataTable keypadProgrammingDataTable, DomainDeviceBase device, ContactClosureInputSensorConnection sensorConnection, PresetAssignment presetAssignment)
    {
        device.GetAncestorObject(ObjectType.Area);
        // The assignment's parent must be a Preset, because its Id and IsShared are read directly.
        Preset preset = presetAssignment.BelridorParent as Preset;

        ReportDataSet.KeypadProgrammingReportRow sensorConnectionProgrammingRow = keypadProgrammingDataTable.NewKeypadProgrammingReportRow();
        sensorConnectionProgrammingRow.Area = (device.BelridorParent as ProjectDomainObjectBase).Path.FullPathWithoutRootAreaAndProcessorSystemName;
        sensorConnectionProgrammingRow.ControlStationName = device.BelridorParent.Name;
        sensorConnectionProgrammingRow.ControlStationID = device.BelridorParent.Id;
        sensorConnectionProgrammingRow.DeviceName = device.Name;
        sensorConnectionProgrammingRow.ControlStationDeviceId = device.Id;
        sensorConnectionProgrammingRow.ObjectType = (uint)device.ObjectType;
        sensorConnectionProgrammingRow.PresetId = preset.Id;
        // The preset name comes from the input's programming model, matched through its preset
        // containers in CalculatePresetName.
        sensorConnectionProgrammingRow.PresetName = CalculatePresetName(preset, sensorConnection.ProgrammingModel);
        sensorConnectionProgrammingRow.ButtonId = sensorConnection.Id;
        sensorConnectionProgrammingRow.PresetAssignmentId = presetAssignment.Id;
        sensorConnectionProgrammingRow.ProgrammingModelId = sensorConnection.ProgrammingModel.Id;
        // The component number of the input is formatted into the localized input label, so inputs
        // are numbered rather than named like buttons.
        sensorConnectionProgrammingRow.InputNumber = VisualIdManager.GetManager().GetString(VisualId.InputAndSensorConnection, Convert.ToString(sensorConnection.ComponentNumber));
        sensorConnectionProgrammingRow.AssignableObjectName = BelridorEnum.GetValueString(presetAssignment.AssignableObjectType);
        sensorConnectionProgrammingRow.LedLogic = GetLedLogic(sensorConnection.ProgrammingModel);
        sensorConnectionProgrammingRow.ProgrammingModelName = CalculateProgrammingModelName(sensorConnection.ProgrammingModel);
        // The closure type column shows the input's normal state as its enum display string.
        sensorConnectionProgrammingRow.ClosureType = BelridorEnum.GetValueString(sensorConnection.ContactClosureInputNormalState);
        // Non-shared rows use StandardSensor instead of Standard, which separates inputs from
        // buttons.
        sensorConnectionProgrammingRow.ProgrammingType = (ushort)(preset.IsShared ? ProgrammingType.SharedPreset : ProgrammingType.StandardSensor);
        sensorConnectionProgrammingRow.AssignmentCommandParameterValue1Name = GetAssignmentCommandParametersInCSVFormat(presetAssignment);

        keypadProgrammingDataTable.Rows.Add(sensorConnectionProgrammingRow);
    }

    /// <summary>
    /// Writes the summary row for a conditionally programmed contact-closure input. It has no
    /// preset, so the ids are 0 and the assignable-object column is empty.
    /// </summary>
    private void AddSensorConnectionRow(ReportDataSet.KeypadProgrammingReportDataTable keypadProgrammingDataTable, DomainDeviceBase device, ContactClosureInputSensorConnection sensorConnection, ProgrammingType programmingType)
    {
        ReportDataSet.KeypadProgrammingReportRow sensorConnectionProgrammingRow = keypadProgrammingDataTable.NewKeypadProgrammingReportRow();
        sensorConnectionProgrammingRow.Area = (device.BelridorParent as ProjectDomainObjectBase).Path.FullPathWithoutRootAreaAndProcessorSystemName;
        sensorConnectionProgrammingRow.ControlStationName = device.BelridorParent.Name;
        sensorConnectionProgrammingRow.ControlStationID = device.BelridorParent.Id;
        sensorConnectionProgrammingRow.DeviceName = device.Name;
        sensorConnectionProgrammingRow.ControlStationDeviceId = device.Id;
        sensorConnectionProgrammingRow.ObjectType = (uint)device.ObjectType;
        sensorConnectionProgrammingRow.PresetId = 0;
        // A null preset makes CalculatePresetName match only a container with no preset, and
        // return a dash when there is none.
        sensorConnectionProgrammingRow.PresetName = CalculatePresetName(null, sensorConnection.ProgrammingModel);
        sensorConnectionProgrammingRow.ButtonId = sensorConnection.Id;
        sensorConnectionProgrammingRow.PresetAssignmentId = 0;
        sensorConnectionProgrammingRow.ProgrammingModelId = sensorConnection.ProgrammingModel.Id;
        sensorConnectionProgrammingRow.InputNumber = VisualIdManager.GetManager().GetString(VisualId.InputAndSensorConnection, Convert.ToString(sensorConnection.ComponentNumber));
        sensorConnectionProgrammingRow.AssignableObjectName = string.Empty;
        sensorConnectionProgrammingRow.LedLogic = GetLedLogic(sensorConnection.ProgrammingModel);
        sensorConnectionProgrammingRow.ProgrammingModelName = CalculateProgrammingModelName(sensorConnection.ProgrammingModel);
        sensorConnectionProgrammingRow.ClosureType = BelridorEnum.GetValueString(sensorConnection.ContactClosureInputNormalState);
        sensorConnectionProgrammingRow.ProgrammingType = (ushort)programmingType;

        keypadProgrammingDataTable.Rows.Add(sensorConnectionProgrammingRow);
    }

    /// <summary>
    /// Populate data table for advanced programming
    /// </summary>
    /// <param name="keypadProgrammingDataTable">KeypadProgrammingReportDataTable</param>
    /// <param name="device">DomainDeviceBase</param>
    /// <param name="button">Keypad Button</param>
    /// <param name="programmingType">ProgrammingType</param>
    private void PopulateDataForAdvancedProgramming(ReportDataSet.KeypadProgrammingReportDataTable keypadProgrammingDataTable, DomainDeviceBase device, KeypadButton button, ProgrammingType programmingType)
    {
        // Writes the one summary row for a master raise/lower or conditional button. The device's
        // parent supplies the control-station name and id, and the device's own path fills the
        // area column.
        ReportDataSet.KeypadProgrammingReportRow raiseLowerProgrammingRow = keypadProgrammingDataTable.NewKeypadProgrammingReportRow();
        raiseLowerProgrammingRow.Area = device.Path.FullPathWithoutRootAreaAndProcessorSystemName;
        raiseLowerProgrammingRow.ControlStationName = device.BelridorParent.Name;
        raiseLowerProgrammingRow.DeviceName = device.Name;
        raiseLowerProgrammingRow.ButtonId = button.Id;
        raiseLowerProgrammingRow.PresetId = 0;
        raiseLowerProgrammingRow.PresetAssignmentId = 0;
        raiseLowerProgrammingRow.ProgrammingModelId = button.ProgrammingModel.Id;
        raiseLowerProgrammingRow.ControlStationID = device.BelridorParent.Id;
        raiseLowerProgrammingRow.ControlStationDeviceId = device.Id;
        raiseLowerProgrammingRow.ObjectType = (uint)device.ObjectType;
        raiseLowerProgrammingRow.AssignableObjectName = string.Empty;
        raiseLowerProgrammingRow.InputNumber = CalculateInputNumber(button);
        raiseLowerProgrammingRow.ProgrammingType = (ushort)programmingType;
        raiseLowerProgrammingRow.ProgrammingModelName = CalculateProgrammingModelName(button.ProgrammingModel); 
        raiseLowerProgrammingRow.LedLogic = GetLedLogic(button.ProgrammingModel);
        // With a null preset, master raise/lower models still get a name: their type's display
        // string.
        raiseLowerProgrammingRow.PresetName = CalculatePresetName(null, button.ProgrammingModel);
        keypadProgrammingDataTable.Rows.Add(raiseLowerProgrammingRow);
    }

    /// <summary>
    /// Check whether we can show the device
    /// </summary>
    /// <param name="device">DomainDeviceBase</param>
    /// <returns>bool</returns>
    private static bool CanShowDeviceInReport(DomainDeviceBase device)
    {
        // Only programmable devices appear, and dynamic keypads never do, even when programmable.
        return device.IsProgrammableDevice && !(device is DynamicKeypad);
    }

    /// <summary>
    /// Gets the dash string
    /// </summary>
    private string DashString
    {
        get
        {
            // The localized dash string is fetched every time it is read rather than stored.
            return VisualIdManager.GetManager().GetString(VisualId.DashSomeSpace);
        }
    }

    /// <summary>
    /// Get the LED Logic of the given programming model
    /// </summary>
    /// <param name="programmingModel">ProgrammingModel</param>
    /// <returns>string</returns>
    private string GetLedLogic(ProgrammingModel programmingModel)
    {
        // Advanced toggle models, in both variants, and the time-clock template group show a dash
        // because their LED logic is not reported. Buttons on homeowner keypads show a dash too.
        string ledLogic = string.Empty;
        //match AdvancedToggleProgrammingModel and AdvancedToggleProgrammingModelRa2
        switch (programmingModel.ObjectType)
        {
            case ObjectType.AdvancedToggleProgrammingModel:
            case ObjectType.AdvancedToggleProgrammingModelRa2:
            case ObjectType.TimeClockProgrammingTemplateGroup:
                ledLogic = DashString;
                break;
            default:
                // Models without a ControlStationDevice ancestor, such as those on enclosure
                // devices or inputs, skip the homeowner check and go straight to the model's own
                // LED description.
                ControlStationDevice ancestor = programmingModel.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                if (ancestor != null && ancestor.IsHomeownerKeypad)
                {
                    ledLogic = DashString;
                } 
                else
                {
                    ledLogic = programmingModel.GetLedLogicDescription();
                }
               
                break;
                
        }
        return ledLogic;
    }

    /// <summary>
    /// Converts time to Hours, Minute and second format
    /// </summary>
    /// <param name="time">time in quarter second format</param>
    /// <returns>Time string</returns>
    private string ConvertTo_HH_MM_SS_TimeFormat(uint time)
    {
        // Integer division turns quarter seconds into whole seconds before the TimeSpan is built.
        // For example, 4805 becomes 1201 seconds and shows as 00:20:01.
        var t = TimeSpan.FromSeconds(time / QuarterSecondFactor);

        // Each part is padded to two digits, so 5 seconds shows as 05.
        string hours = t.Hours.ToString("00");
        string minutes = t.Minutes.ToString("00");
        string seconds = t.Seconds.ToString("00");

        return $"{hours}:{minutes}:{seconds}  {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HoursMinSec)}";
    }

    /// <summary>
    /// Converts time to hours, minutes, seconds and milliseconds format
    /// </summary>
    /// <param name="time">time in quarter second format</param>
    /// <returns>Time string</returns>
    private string ConvertTo_HH_MM_SS_MS_TimeFormat(uint time)
    {
        // The value is scaled to milliseconds before dividing, so quarter-second precision
        // survives. For example, 10 becomes 10000/4 = 2500 ms and shows as 00:00:02:500.
        var t = TimeSpan.FromMilliseconds(((time * 1000) / QuarterSecondFactor));
        string hours = t.Hours.ToString("00");
        string minutes = t.Minutes.ToString("00");
        string seconds = t.Seconds.ToString("00");
        // Milliseconds are padded to three digits, so 500 shows as 500 and 0 shows as 000.
        string milliSeconds = t.Milliseconds.ToString("000");
        return $"{hours}:{minutes}:{seconds}:{milliSeconds}  ({BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Hour)})";
    }

    /// <summary>
    /// Fill the preset assignment table
    /// </summary>
    /// <param name="sequenceId">Sequence id</param>
    /// <param name="sequenceName">Sequence name</param>
    /// <param name="stepId">Sequence step id</param>
    /// <param name="stepName">Sequence step name</param>
    /// <param name="sequenceType">Sequence type</param>
    /// <param name="stepTimeOut">Sequence step timeout</param>
    /// <param name="preset">Preset</param>
    /// <param name="sequencesDataTable">DataTable</param>
    private void FillPresetAssignment(uint sequenceId, string sequenceName, uint stepId, string stepName, string sequenceType, string stepTimeOut,
        Preset preset, ReportDataSet.SequencesDataTable sequencesDataTable)
    {   
        // A shared preset is written as a single "recall shared scene" row with no assignment id
        // and is not expanded here. Its contents belong in the shared-scene addendum.
        if(preset.IsShared)
        {
            ReportDataSet.SequencesRow row = sequencesDataTable.NewSequencesRow();
            row.SequenceId = sequenceId;
            row.SequenceName = sequenceName;
            row.SequenceStepId = stepId;
            row.SequenceType = sequenceType;
            row.SequenceStepName = stepName;
            row.StepTimeOut = stepTimeOut;
            row.PresetId = preset.Id;
            row.AssignableObjectName = VisualIdManager.GetManager().GetString(VisualId.RecallSharedScene, preset.Name);
            sequencesDataTable.Rows.Add(row);
        }
        else
        {
            // Each assignment of a non-shared preset becomes a row. The target of each is expanded
            // first, which can recurse into other sequences, scenes or modes before this row is
            // added.
            foreach (PresetAssignment presetAssignment in preset.GetChildPresetAssignments())
            {
                AddAssignableObjectsAsAddendums(presetAssignment);
                ReportDataSet.SequencesRow row = sequencesDataTable.NewSequencesRow();
                row.SequenceId = sequenceId;
                row.SequenceName = sequenceName;
                row.SequenceStepId = stepId;
                row.SequenceType = sequenceType;
                row.SequenceStepName = stepName;
                row.StepTimeOut = stepTimeOut;
                row.PresetId = preset.Id;
                row.PresetAssignmentId = presetAssignment.Id;
                // This string match with the value FillShadePresetData passes is how shade preset
                // rows get the shade keyword instead of the assignable-object type.
                if (sequenceType == ObjectType.ShadeGroup.ToString())
                {
                    row.AssignableObjectName = VisualIdManager.GetManager().GetString(VisualId.ShadeKeyword, ReportUtilities.ReportCultureInfo);
                }
                else
                {
                    row.AssignableObjectName = BelridorEnum.GetValueString(presetAssignment.AssignableObjectType);
                }
                row.AssignmentCommandParameterValue1Name = GetAssignmentCommandParametersInCSVFormat(presetAssignment);

                sequencesDataTable.Rows.Add(row);
            }
        }
    }

    /// <summary>
    /// Calculate input number
    /// </summary>
    /// <param name="button">KeypadButton</param>
    /// <returns>Input number</returns>
    private string CalculateInputNumber(KeypadButton button)
    {
        // The number comes from the button-name generator, so it matches the numbering used for
        // button names.
        string inputNumberString = KeypadButtonNameGenerator.GetButtonNumberForName(button);
        // IsIRButton is nullable. Only an explicit true wraps the number in the IR label, while
        // null and false leave it plain.
        if (button.IsIRButton != null)
        {
            if ((bool)button.IsIRButton)
            {
                inputNumberString = VisualIdManager.GetManager().GetString(VisualId.AdvanceIRButtonInReport, inputNumberString);
            }
        }
        return inputNumberString;
    }

    /// <summary>
    /// Calculate preset name
    /// </summary>
    /// <param name="preset">Preset</param>
    /// <param name="programmingModel">Programming Model</param>
    /// <returns>Preset name</returns>
    private string CalculatePresetName(Preset preset, ProgrammingModel programmingModel)
    {
        // A dash is the fallback. Shade buttons always keep it, whatever their model type.
        string presetName = DashString;
        if (programmingModel.LightingControlType != LightingControlType.ShadeButton)
        {
           switch (programmingModel.ProgrammingModelType)
            {
                // Raise, lower, jog and jog-to-latch models show their type's display string
                // instead of a preset name, since they do not name individual presets.
                case ProgrammingModelType.MasterRaiseProgrammingModel:
                case ProgrammingModelType.MasterLowerProgrammingModel:
                case ProgrammingModelType.SingleSceneRaiseProgrammingModel:
                case ProgrammingModelType.SingleSceneLowerProgrammingModel:
                case ProgrammingModelType.JogRaiseProgrammingModel:
                case ProgrammingModelType.JogLowerProgrammingModel:
                case ProgrammingModelType.JogToLatchRaiseProgrammingModel:
                case ProgrammingModelType.JogToLatchLowerProgrammingModel:
                    presetName = BelridorEnum.GetValueString(programmingModel.ProgrammingModelType);
                    break;
                default:
                    // For other models, the preset container holding this exact preset supplies
                    // its DefaultName. If no container matches, including a null preset with no
                    // empty container, the dash remains.
                    var output = programmingModel.ChildPresetContainers.FirstOrDefault(x => x.Preset == preset);
                    if (output != null)
                    {
                        presetName = output.DefaultName;
                    }

                    break;
            }
        }

        return presetName;
    }

    /// <summary>
    /// Calculate the programming model name
    /// </summary>
    /// <param name="programmingModel">ProgrammingModel</param>
    /// <returns>Programming Model name</returns>
    private string CalculateProgrammingModelName(ProgrammingModel programmingModel)
    {
        // Model types not handled in the switch below return this empty string.
        string programmingModelName = string.Empty;

        ControlStationDevice controlStationDevice = programmingModel.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
        if (controlStationDevice != null && controlStationDevice.IsHomeownerKeypad)
        {
            // Still need to set programming model name for homeowner keypads since the name defaults to blank platen.
            programmingModelName = DashString;
            // Homeowner keypads return a dash before any model-type mapping.
            return programmingModelName;
        }
       
        switch (programmingModel.ProgrammingModelType)
        {
            case ProgrammingModelType.SingleActionProgrammingModel:

                // A single-action shade button is labeled as cycle programming, and any other
                // single-action button as single action.
                if (programmingModel.LightingControlType == LightingControlType.ShadeButton)
                {
                    programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CycleProgramText);
                }
                else
                {
                    programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SingleActionText);
                }
                break;

            case ProgrammingModelType.AdvancedToggleProgrammingModel:
                // Advanced toggle naming depends on the product type and LED logic, so it is
                // handled in CalculateProgrammingModelNameForATPM.
                programmingModelName = CalculateProgrammingModelNameForATPM(programmingModel);
                break;

            // Should be same as MasterLowerProgrammingModel
            case ProgrammingModelType.SingleSceneLowerProgrammingModel:
            case ProgrammingModelType.JogLowerProgrammingModel:
            case ProgrammingModelType.JogToLatchLowerProgrammingModel:
            case ProgrammingModelType.MasterLowerProgrammingModel:
                // Lower, single-scene lower, jog lower and jog-to-latch lower all share the
                // raise/lower label.
                programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RaiseLowerText);
                break;

            case ProgrammingModelType.SingleSceneRaiseProgrammingModel:
            case ProgrammingModelType.JogRaiseProgrammingModel:
            case ProgrammingModelType.JogToLatchRaiseProgrammingModel:
            case ProgrammingModelType.MasterRaiseProgrammingModel:
                // Raise, single-scene raise, jog raise and jog-to-latch raise all share the
                // special-function label.
                programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SpecialFunctionText);
                break;

            case ProgrammingModelType.DualActionProgrammingModel:
            case ProgrammingModelType.SimpleDualActionProgrammingModel:
                // Dual-action and simple dual-action models are both labeled up/down.
                programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UpDownText);
                break;

            case ProgrammingModelType.SimpleConditionalProgrammingModel:
                programmingModelName = VisualIdManager.GetManager().GetString(VisualId.SimpleConditionalProgrammingModelKeypadRpts);
                break;

            case ProgrammingModelType.AdvancedConditionalProgramModel:
                programmingModelName = VisualIdManager.GetManager().GetString(VisualId.AdvancedConditionalProgramDescription);
                break;
        }

        return programmingModelName;
    }

    /// <summary>
    /// Check whether we can show the delay for the preset assignment
    /// </summary>
    /// <param name="presetAssignment">Preset assignment</param>
    /// <returns>bool</returns>
    private static bool IsDelayValid(PresetAssignment presetAssignment)
    {
        // The starting answer is whether the target's control type supports delay. The conditions
        // below can only turn it off, never on.
        bool delayValid = presetAssignment.AssignableObject.ControlType.DoesSupportDelay();


        // Delay is hidden for oval-button targets outside the on/off command group. It is also
        // hidden when the preset's parent programming model is an advanced toggle model, or
        // belongs to a shade button. If the preset's parent is not a ProgrammingModel, only the
        // oval-button rule applies.
        if ((presetAssignment.AssignableObject.ControlType == ControlType.OvalButtonControl 
            && presetAssignment.AssignmentCommandGroup != AssignmentCommandGroup.KeyPadLockState) ||
            (((presetAssignment.BelridorParent.BelridorParent as ProgrammingModel) != null 
            &&(presetAssignment.BelridorParent.BelridorParent as ProgrammingModel).ObjectType == ObjectType.AdvancedToggleProgrammingModel) || 
            (((presetAssignment.BelridorParent.BelridorParent as ProgrammingModel) != null && 
            (presetAssignment.BelridorParent.BelridorParent as ProgrammingModel).LightingControlType == LightingControlType.ShadeButton))))
        {
            delayValid = false;
        }

        return delayValid;
    }

    /// <summary>
    /// Check whether we can show the fade for the preset assignment
    /// </summary>
    /// <param name="presetAssignment">Preset assignment</param>
    /// <returns>bool</returns>
    private bool IsFadeValid(PresetAssignment presetAssignment)
    {
        // Fade starts hidden. A missing assignable object, and any control type not listed below,
        // keep it hidden.
        bool fadeValid = false;

        if (!(presetAssignment.GetAncestorObject(ObjectType.AdvancedToggleProgrammingModel) is SingleSceneRaiseLowerProgrammingModel) &&
            presetAssignment.AssignableObject != null)
        {
            // Dimming-style targets (areas, scenes, ballasts, fade, color and nest modules, shade
            // groups, continuous outputs) always show fade.
            switch (presetAssignment.AssignableObject.ControlType)
            {
                case ControlType.AreaControl:
                case ControlType.SceneButtonControl:
                case ControlType.LightPuckLeadControl:
                case ControlType.LightPuckTrailingControl:
                case ControlType.BallastControl:
                case ControlType.ControlModuleFadeControl:
                case ControlType.ControlModuleColorControl:
                case ControlType.ControlModuleNestControl:
                case ControlType.DimmingControlModuleNestControl:
                case ControlType.ShadeGroup:
                case ControlType.ContinuousOutputControl:
                    fadeValid = true;
                    break;

                case ControlType.ShadeOrShadeGroupMasterControl:
                case ControlType.SourceAndMusicRoom:
                case ControlType.ControlModuleSwitchControl:
                case ControlType.ControlModuleTiltControl:
                    // Shade masters, audio, switch and tilt targets show fade only when the
                    // ShowFadeTimeForShades system preference is true. If the preference is
                    // missing, fade stays hidden.
                    PreferenceDomainObjectBase preference = Singleton<PreferenceManager>.Instance.GetPreference("VisibilityPreferences", "ShowFadeTimeForShades", PreferenceTypes.System);
                    if (preference != null)
                    {
                        fadeValid = Convert.ToBoolean(preference.PreferenceValue);
                    }
                    break;
            }
        }
        return fadeValid;
    }

    #endregion Private Methods

    #region Public Methods

    /// <summary>
    /// Reads the keypad programming of the project and generates the data table
    /// </summary>
    /// <param name="reportTemplate"> reportTemplate info</param>
    /// <returns>DataTable KeypadProgrammingReportDataTable</returns>
    internal override DataTable Execute(ReportTemplate reportTemplate)
    {
        // Only the main table is returned, but FillData still fills the addendum fields as a side
        // effect.
        ReportDataSet.KeypadProgrammingReportDataTable collection = new ReportDataSet.KeypadProgrammingReportDataTable();
        this.FillData(collection);
        return collection;
    }

    /// <summary>
    /// Returns the main table under its header name, plus one entry per addendum that has rows,
    /// keyed by the header type's enum name. The main table is included even when empty.
    /// </summary>
    internal override Dictionary<string, DataTable> ExecuteDataset(ReportTemplate reportTemplate)
    {
        Dictionary<string, DataTable> collection = new Dictionary<string, DataTable>();

        ReportDataSet.KeypadProgrammingReportDataTable keypadProgrammingReportDataTable = new ReportDataSet.KeypadProgrammingReportDataTable();
        // The main table must be filled first, because that walk is what creates and fills the
        // addendum fields added below.
        this.FillData(keypadProgrammingReportDataTable);
        collection.Add(HeaderType.KeypadProgrammingReport.ToString(), keypadProgrammingReportDataTable);

        // A null table means no programming referred to that addendum, and AddTableToList leaves
        // it out along with empty tables.
        this.AddTableToList(collection, HeaderType.SharedScene, this.sharedSceneDataTable);
        this.AddTableToList(collection, HeaderType.Sequences, this.sequencesDataTable);
        this.AddTableToList(collection, HeaderType.VacationMode, this.vacationModeTable);
        this.AddTableToList(collection, HeaderType.SecurityMode, this.securityModeTable);
        this.AddTableToList(collection, HeaderType.AreaScene, this.areaSceneTable);
        this.AddTableToList(collection, HeaderType.ShadePreset, this.shadePresetTable);

        return collection;
    }

    /// <summary>
    /// Add the table to be displayed in the report
    /// </summary>
    /// <param name="tables">Tables added in the report</param>
    /// <param name="headerType">Header type</param>
    /// <param name="table">Table to be added</param>
    private void AddTableToList(Dictionary<string, DataTable> tables, HeaderType headerType, DataTable table)
    {
        // Dictionary.Add throws on a duplicate key, so each header type can be added only once per
        // dictionary.
        if (table != null && table.Rows.Count > 0)
        {
            tables.Add(headerType.ToString(), table);
        }
    }

    #endregion Public Methods

    #region Private variables

    /// <summary>
    /// Holds every shared preset, sequence and scene already written to an addendum. The fillers
    /// check it to skip duplicates and to end recursion. Lookup is a linear Contains.
    /// </summary>
    private List<ProjectDomainObjectBase> addendumsToDisplay = new List<ProjectDomainObjectBase>();
    /// <summary>
    /// Each addendum table stays null until the first assignment that needs it. The vacation and
    /// security tables also use null to mean not expanded yet.
    /// </summary>
    private ReportDataSet.SequencesDataTable vacationModeTable;
    private ReportDataSet.SequencesDataTable securityModeTable;
    /// <summary>
    /// Unlike the other addenda, shared scenes use the keypad-programming row layout.
    /// </summary>
    private ReportDataSet.KeypadProgrammingReportDataTable sharedSceneDataTable;
    private ReportDataSet.SequencesDataTable sequencesDataTable;
    private ReportDataSet.SequencesDataTable areaSceneTable;
    private ReportDataSet.SequencesDataTable shadePresetTable;
    
    #endregion Private variables
}
