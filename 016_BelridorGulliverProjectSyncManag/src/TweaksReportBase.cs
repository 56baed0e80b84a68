/*
 * Turns synchronization changes into report rows in a DataTable, where each row holds text and a
 * tab index, and optionally a colour name and a bold flag. Subclasses implement Execute to fill
 * one table, and ExecuteDataset wraps that table in a one-entry dictionary.
 * InitializeReportStrings must run before AddAddedDeletedHeader or the heading option of
 * AddProgrammingChangesToDataTable, because both read the localized strings it stores in fields.
 * GetPresetAssignmentDisplayText renders a SyncedObject's original and updated values through
 * GetSyncValueString, GetShadeGroupState and GetSecondsInTimeFormat.
 * AddProgrammingChangesToDataTable groups preset information by assignable item and passes each
 * group's updated, added and deleted entries to AddPresetChangesToDataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using ReferenceInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.SQLiteDataReaders;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// Base for report builders: holds the localized strings, row helpers and the bullet formatting
    /// that all tweak reports share.
    /// </summary>
    internal abstract class TweaksReportBase
    {
        #region Messages used for differnet kind of Data
        /// <summary>
        /// These ids are cast to I18NStringKey and passed to the localized reader, which fills the
        /// {0} and {1} placeholders with the arguments given at each call.
        /// </summary>
        private const int deviceStringId = 16122; //"Device: {0}";
        private const int sceneStringId = 16124;//"Scene: {0} to {1}";
        private const int levelStringId = 16125;//"Level: {0} to {1}";
        private const int levelStringIdForUnaffected = 16671;//"Level: {0}";        
        private const int fadeStringIdForUnaffected = 16673;//"Fade: {0}";
        private const int delayStringIdForUnaffected = 16674;//"Delay: {0}";
        private const int tiltStringId = 16428;//"Tilt: {0} to {1}";
        private const int fadeStringId = 16126; //"Fade: {0} to {1}";
        private const int delayStringId = 16127;//"Delay: {0} to {1}";
        /// <summary>
        /// The hour, minute and second ids supply the unit words that GetSecondsInTimeFormat puts
        /// after each number.
        /// </summary>
        private const int hourStringId = 16128;
        private const int minuteStringId = 16129;
        private const int secondStringId = 16130;
        private const int switchStringId = 16580; //"Switch: {0} to {1}";
        private const int changedFromStringId = 24191; //"Changed from {0} to {1}";
        /// <summary>
        /// Used when the updated value is unaffected, so these two take only the original value as
        /// an argument.
        /// </summary>
        private const int fadeFromStringIdForUnaffected = 33846;
        private const int delayFromStringIdForUnaffected = 33847;
        #endregion Messages used for different kind of Data

        /// <summary>
        /// Stay null until InitializeReportStrings runs, and are read by AddAddedDeletedHeader and
        /// AddProgrammingChangesToDataTable.
        /// </summary>
        private String addedString;
        private String deletedString;
        private String programmingString;

        /// <summary>
        /// Each concrete report builds its single table here from the template.
        /// </summary>
        internal abstract DataTable Execute(ReportTemplate reportTemplate);

        /// <summary>
        /// This method has been added so that the method to be called has the ability to return multiple datatables.
        /// </summary>
        /// <param name="reportTemplate"></param>
        /// <returns> returns dictionary which contains key as report function type and System.Data.Datatable as corresponding result </returns>
        internal virtual Dictionary<string, DataTable> ExecuteDataset(ReportTemplate reportTemplate)
        {
            // The key is the name of the template's function type, so a subclass that does not
            // override this returns exactly one table.
            return new Dictionary<string, DataTable> { { reportTemplate.ReportFunction.FunctionType.ToString(), Execute(reportTemplate) } };
        }

        /// <summary>
        /// This property returns the color to be shown in the temporary report 
        /// for the text in TweakType.Added category
        /// </summary>
        protected virtual Color ColorforAddedItem
        {
            // Virtual so a subclass can change it; AddDataRow stores only the colour's Name, for
            // example "Green".
            get { return Color.Green; }
        }

        /// <summary>
        /// This property returns the color to be shown in the temporary report 
        /// for the text in TweakType.Deleted category
        /// </summary>
        protected virtual Color ColorforDeletedItem
        {
            get { return Color.Red; }
        }

        /// <summary>
        /// This method basically populates the Strings used 
        /// </summary>
        protected virtual void InitializeReportStrings()
        {
            // The reader instance is fetched once here and reused for the first two strings.
            IBelridorI18NReaderInstance reader = BelridorI18NReader.GetReader().GetInstance();
            addedString = reader.GetString(I18NStringKey.Projectsyncmanager_Added, null);
            deletedString = reader.GetString(I18NStringKey.Projectsyncmanager_Deleted, null);
            programmingString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Projectsyncmanager_Programming_Changes, null);
        }

        /// <summary>
        /// Performing operations to initialize the report template
        /// Happens for more or less every report
        /// </summary>
        /// <param name="reportTemplate">ReportTemplate involved in the operation</param>
        /// <returns>The initialized datatable as desired by ReportTemplateSortFields</returns>
        protected System.Data.DataTable InitializeReturnDataTable(ReportTemplate reportTemplate)
        {
            // Builds only the text and tab index columns; the overloads that write colour or bold
            // need a table built with additional columns, because the DataRow indexer throws for a
            // column name that does not exist.
            return InitializeReturnDataTable(reportTemplate, false);
        }

        /// <summary>
        /// Performing operations to initialize the report template
        /// This does the common work of the report template _ bulleting data, it's indentation, assigning column names.
        /// Happens for more or less every report
        /// </summary>
        /// <param name="reportTemplate">ReportTemplate involved in the operation</param>
        /// <returns>The initialized datatable as desired by ReportTemplateSortFields</returns>
        protected System.Data.DataTable InitializeReturnDataTable(ReportTemplate reportTemplate, bool additionalColumsRequired)
        {
            System.Data.DataTable returnDataTable = new System.Data.DataTable();
            // Typed as object so a cell can hold either a string or the List<object> that
            // AddPresetChangesToDataTable stores for property details.
            returnDataTable.Columns.Add(ReportTemplateFilterValues.ReportText.ToString(), typeof(object));
            returnDataTable.Columns.Add(ReportTemplateFilterValues.TabIndex.ToString(), typeof(int));
            if (additionalColumsRequired)
            {
                // Colour is stored as a name string, not as a Color, and bold as a bool; rows
                // added without them leave DBNull in these columns.
                returnDataTable.Columns.Add(ReportTemplateFilterValues.ReportTextColor.ToString(), typeof(string));
                returnDataTable.Columns.Add(ReportTemplateFilterValues.BoldText.ToString(), typeof(bool));
            }
            return returnDataTable;
        }

        /// <summary>
        /// Add a row to the data table
        /// </summary>
        /// <param name="table">The data table to add it to</param>
        /// <param name="cellContent">The data for the text column</param>
        /// <param name="tabIndex">The data for the Tab index column</param>
        protected void AddDataRow(System.Data.DataTable table, Object cellContent, int tabIndex)
        {
            // Usable on any table from InitializeReturnDataTable, because it writes only the two
            // columns that are always present.
            DataRow row = table.NewRow();
            row[ReportTemplateFilterValues.ReportText.ToString()] = cellContent;
            row[ReportTemplateFilterValues.TabIndex.ToString()] = tabIndex;

            table.Rows.Add(row);
        }

        /// <summary>
        /// Needs the colour column, so the table must be built with additional columns.
        /// </summary>
        protected void AddDataRow(System.Data.DataTable table, string cellContent, int tabIndex, Color color)
        {
            DataRow row = table.NewRow();
            row[ReportTemplateFilterValues.ReportText.ToString()] = cellContent;
            row[ReportTemplateFilterValues.TabIndex.ToString()] = tabIndex;
            row[ReportTemplateFilterValues.ReportTextColor.ToString()] = color.Name;
            table.Rows.Add(row);
        }

        /// <summary>
        /// Needs the bold column, so the table must be built with additional columns.
        /// </summary>
        protected void AddDataRow(System.Data.DataTable table, string cellContent, int tabIndex, bool isBoldText)
        {
            DataRow row = table.NewRow();
            row[ReportTemplateFilterValues.ReportText.ToString()] = cellContent;
            row[ReportTemplateFilterValues.TabIndex.ToString()] = tabIndex;
            row[ReportTemplateFilterValues.BoldText.ToString()] = isBoldText;
            table.Rows.Add(row);
        }

        /// <summary>
        /// Writes all four columns, so the table must be built with additional columns.
        /// </summary>
        protected void AddDataRow(System.Data.DataTable table, string cellContent, int tabIndex, Color color, bool isBoldText)
        {
            DataRow row = table.NewRow();
            row[ReportTemplateFilterValues.ReportText.ToString()] = cellContent;
            row[ReportTemplateFilterValues.TabIndex.ToString()] = tabIndex;
            row[ReportTemplateFilterValues.ReportTextColor.ToString()] = color.Name;
            row[ReportTemplateFilterValues.BoldText.ToString()] = isBoldText;
            table.Rows.Add(row);
        }

        /// <summary>
        /// Returns null when the assignment is not a key, so callers must check for null rather
        /// than catch an exception.
        /// </summary>
        protected IList<SyncedObject> ContainsPresetAssignment(PresetAssignment presetAssingment, IDictionary<PresetAssignment, IList<SyncedObject>> presetAssignmentCol)
        {
            if (presetAssignmentCol.ContainsKey(presetAssingment))
            {
                return presetAssignmentCol[presetAssingment];
            }
            return null;
        }

        // Get the device text to be displayed
        // Use only Device name if:
        // - Control Station Device without a parent Control Station
        // - Control Station Device with more than one child controls
        // Otherwise use Control Station name
        internal string GetDeviceDisplayText(DomainDeviceBase domainDevice, IndentationLevel level)
        {
            // A device whose parent is a control station is labelled by the station's path when
            // the station has one device, and by its own path when the station has two or more, so
            // that sibling devices can be told apart.
            if (domainDevice is ControlStationDevice && ((ControlStationDevice)domainDevice).BelridorParent is ControlStation)
            {
                ControlStation controlStation = (ControlStation)((ControlStationDevice)domainDevice).BelridorParent;
                string devicePath = controlStation.Path.FullPathWithoutRootAreaWithAngleSeparator;
                if (controlStation.ObservableControlStationDevices.Count > 1)
                {
                    devicePath = domainDevice.Path.FullPathWithoutRootAreaWithAngleSeparator;
                }
                // The chosen path fills the device format string, and the result gets the bullet
                // for the given indentation level.
                return GetFormattedStringForDataRow(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)(TweaksReportBase.deviceStringId), devicePath), level);
            }
            else
            {
                // Every other device is labelled by its display name after a cast to
                // DomainControlBase.
                return GetFormattedStringForDataRow(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)(TweaksReportBase.deviceStringId), ((DomainControlBase)domainDevice).DisplayName), level);
            }
        }

        /// <summary>
        /// Turns one raw synchronized value into display text, choosing the text by property number
        /// and by the kind of assignable object.
        /// </summary>
        private string GetSyncValueString(object syncValueObj, ConfigurationPropertyNumberEnum propertyNumberEnum, IAssignableObject assignableObject)
        {
            // Convert.ToInt32 accepts the boxed numeric types, so the stored value can be any
            // integer type that fits.
            int intSyncValue = Convert.ToInt32(syncValueObj);
            // The value 65280 is shown as the unaffected marker, and any other value as a
            // culture-formatted integer, for example 75 becomes "75"; only non-unaffected values
            // are converted further below.
            string syncValueString = (65280 == intSyncValue) ? ReportConstants.UnaffectedString : intSyncValue.ToString(I18NManager.CurrentCulture);
            if (!ReportConstants.UnaffectedString.Equals(syncValueString))
            {
                switch (propertyNumberEnum)
                {
                    case ConfigurationPropertyNumberEnum.Level:
                        // For zones whose control type has named states, the integer is cast to
                        // the matching enum and shown as that enum's localized name; other control
                        // types keep the plain number, which the caller treats as a percent level.
                        if (assignableObject is Zone)
                        {
                            switch (assignableObject.ControlType)
                            {
                                case ControlType.Switched:
                                case ControlType.BinaryOnWithFeedback:
                                case ControlType.ColorTuning:
                                    syncValueString = Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString((System.Enum)(ReferenceInfo.LevelValuesForSwitchedControlType)intSyncValue);
                                    break;
                                case ControlType.FanSpeed:
                                    syncValueString = Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString((System.Enum)(ReferenceInfo.LevelValuesForFanSpeedControlType)intSyncValue);
                                    break;
                                case ControlType.PresetAssignment:
                                    syncValueString = Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString((System.Enum)(ReferenceInfo.AssignmentCommandType)intSyncValue);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else if (assignableObject is ShadeGroup)
                        {
                            // For shade groups the value is narrowed to ushort and mapped to an
                            // open, close, preset or named state.
                            syncValueString = GetShadeGroupState(Convert.ToUInt16(intSyncValue));
                            break;
                        }
                        break;

                    case ConfigurationPropertyNumberEnum.Fade:
                    case ConfigurationPropertyNumberEnum.Delay:
                        // Fade and delay values are counts of seconds, for example 90 becomes "1
                        // <minute>, 30 <second>" with localized unit words.
                        syncValueString = GetSecondsInTimeFormat(Convert.ToInt32(syncValueObj));
                        break;

                    default:
                        break;
                }
            }
            return syncValueString;
        }

        // Outputs the complete PresetAssignment display text
        protected string GetPresetAssignmentDisplayText(PresetAssignment presetAssignment, SyncedObject syncedObject, IndentationLevel level)
        {
            // Starts empty, so an assignable object that is not a zone, control station device or
            // shade group gets only the value text, with no path before it.
            string assignablePath = string.Empty;

            // Show the path of the Zone / Device / Button in the display - only if it's set
            if (presetAssignment.AssignableObject is Zone)
            {
                Zone zone = (Zone)presetAssignment.AssignableObject;
                // The trailing space separates the bulleted path from the value text appended
                // below.
                assignablePath = string.Format("{0} ", GetFormattedStringForDataRow(zone.Path.FullPathWithoutRootAreaWithAngleSeparator, level));
            }
            else if (presetAssignment.AssignableObject is ControlStationDevice)
            {
                assignablePath = string.Format("{0} ", GetDeviceDisplayText((ControlStationDevice)presetAssignment.AssignableObject, level));
            }
            else if (presetAssignment.AssignableObject is ShadeGroup)
            {
                ShadeGroup shadeGroup = (ShadeGroup)presetAssignment.AssignableObject;
                assignablePath = string.Format("{0} ", GetFormattedStringForDataRow(shadeGroup.Path.FullPathWithoutRootAreaWithAngleSeparator, level));
            }

            IBelridorI18NReaderInstance i18NReader = BelridorI18NReader.GetReader().GetInstance();

            // An assignment whose command type is Unaffected counts as unaffected on the original
            // side whatever its stored value, so that value is never converted.
            bool isOriginalValueUnaffected = presetAssignment.AssignmentCommandType == ReferenceInfo.AssignmentCommandType.Unaffected;
            string originalValueString = isOriginalValueUnaffected ? ReportConstants.UnaffectedString : GetSyncValueString(syncedObject.OriginalValue, syncedObject.PropertyNumber, presetAssignment.AssignableObject);
            // The updated side is unaffected only when its value is 65280.
            string updatedValueString = GetSyncValueString(syncedObject.UpdatedValue, syncedObject.PropertyNumber, presetAssignment.AssignableObject);
            bool isUpdatedValueUnaffected = ReportConstants.UnaffectedString.Equals(updatedValueString);
            // When the command type was not Unaffected, the original side can still be unaffected
            // through the value 65280.
            if (!isOriginalValueUnaffected)
            {
                isOriginalValueUnaffected = ReportConstants.UnaffectedString.Equals(originalValueString);
            }
            switch (syncedObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.Level:
                    // Control station devices always use the scene format with both value strings,
                    // even when one side is unaffected.
                    if (presetAssignment.AssignableObject is ControlStationDevice)
                    {
                        assignablePath += i18NReader.GetString((I18NStringKey)(TweaksReportBase.sceneStringId), originalValueString, updatedValueString);
                    }
                    else if (presetAssignment.AssignableObject is Zone)
                    {
                        // Zones whose control type has named states use the switch format, because
                        // their values were already mapped to state names.
                        switch (presetAssignment.AssignableObject.ControlType)
                        {
                            case ControlType.Switched:
                            case ControlType.PresetAssignment:
                            case ControlType.FanSpeed:
                            case ControlType.BinaryOnWithFeedback:
                            case ControlType.ColorTuning:
                                assignablePath += BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)(TweaksReportBase.switchStringId), originalValueString, updatedValueString);
                                break;

                            default:
                                // For plain level zones, a change to or from unaffected uses the
                                // switch format and adds a percent sign only to the numeric side;
                                // for example original 65280 and updated 75 give the unaffected
                                // marker and "75%".
                                if (isOriginalValueUnaffected && !isUpdatedValueUnaffected)
                                {
                                    assignablePath += i18NReader.GetString((I18NStringKey)(TweaksReportBase.switchStringId), ReportConstants.UnaffectedString, string.Format("{0}%", updatedValueString));
                                }
                                else if (!isOriginalValueUnaffected && isUpdatedValueUnaffected)
                                {
                                    assignablePath += i18NReader.GetString((I18NStringKey)(TweaksReportBase.switchStringId), string.Format("{0}%", originalValueString), ReportConstants.UnaffectedString);
                                }
                                else
                                {
                                    // Here both sides are numbers, or both are unaffected, and
                                    // they go into the level format without a percent sign.
                                    assignablePath += i18NReader.GetString((I18NStringKey)(TweaksReportBase.levelStringId), originalValueString, updatedValueString);
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Shade groups and any other object use the switch format with the strings
                        // GetSyncValueString produced, such as shade state names.
                        assignablePath += i18NReader.GetString((I18NStringKey)TweaksReportBase.switchStringId, originalValueString, updatedValueString);
                    }

                    break;

                case ConfigurationPropertyNumberEnum.Tilt:
                    // Tilt values reach this point as plain integers or the unaffected marker,
                    // since GetSyncValueString has no special branch for tilt.
                    assignablePath += i18NReader.GetString((I18NStringKey)TweaksReportBase.tiltStringId, originalValueString, updatedValueString);
                    break;

                case ConfigurationPropertyNumberEnum.Fade:
                    // When one side is unaffected, the single-value fade format carries only the
                    // side that has a value; otherwise both times are shown.
                    if (isOriginalValueUnaffected && !isUpdatedValueUnaffected)
                    {
                        assignablePath += i18NReader.GetString((I18NStringKey)(TweaksReportBase.fadeStringIdForUnaffected), updatedValueString);
                    }
                    else if (!isOriginalValueUnaffected && isUpdatedValueUnaffected)
                    {
                        assignablePath += i18NReader.GetString((I18NStringKey)TweaksReportBase.fadeFromStringIdForUnaffected, originalValueString);
                    }
                    else
                    {
                        assignablePath += i18NReader.GetString((I18NStringKey)TweaksReportBase.fadeStringId, originalValueString, updatedValueString);
                    }
                    break;

                case ConfigurationPropertyNumberEnum.Delay:
                    // Follows the same three-way choice as fade, using the delay strings.
                    if (isOriginalValueUnaffected && !isUpdatedValueUnaffected)
                    {
                        assignablePath += i18NReader.GetString((I18NStringKey)TweaksReportBase.delayStringIdForUnaffected, updatedValueString);
                    }
                    else if (!isOriginalValueUnaffected && isUpdatedValueUnaffected)
                    {
                        assignablePath += i18NReader.GetString((I18NStringKey)TweaksReportBase.delayFromStringIdForUnaffected, originalValueString);
                    }
                    else
                    {
                        assignablePath += i18NReader.GetString((I18NStringKey)TweaksReportBase.delayStringId, originalValueString, updatedValueString);
                    }
                    break;
                case ConfigurationPropertyNumberEnum.NaturalShow:
                    // Only a change from a set natural show to unaffected produces text; any other
                    // natural show change adds nothing after the path.
                    if (!isOriginalValueUnaffected && isUpdatedValueUnaffected)
                    {
                        // The original value is taken as a natural show Id and replaced by the
                        // name of the matching show in the current project.
                        originalValueString = Project.Fetch().ObservableNaturalShows.Where(naturalShowDO => naturalShowDO.Id == (int)syncedObject.OriginalValue).First().Name;
                        assignablePath += i18NReader.GetString((I18NStringKey)TweaksReportBase.changedFromStringId, originalValueString, ReportConstants.UnaffectedString);
                    }
                    break;
                default:
                    break;
            }

            // The invalid marker is appended after whatever value text was built, so it can also
            // follow a bare path.
            if (!syncedObject.IsValid)
            {
                assignablePath += i18NReader.GetString(I18NStringKey.ProjectSyncManager_Invalid);
            }

            return assignablePath;
        }

        // Gets the shadeGroup state to be displayed
        private String GetShadeGroupState(ushort value)
        {
            // Maps a shade group value to display text: fixed open and close values, three preset
            // values, then the named states of the enum.
            String level = string.Empty;
            IBelridorI18NReaderInstance i18NReader = BelridorI18NReader.GetReader().GetInstance();
            switch (value)
            {
                case 0:
                    level = i18NReader.GetString(I18NStringKey.OpenShadeGroup);
                    break;

                case 30:
                    level = i18NReader.GetString(I18NStringKey.CloseShadeGroup);
                    break;

                case 1:
                case 2:
                case 3:
                    // Preset values are zero padded to three digits after the preset label, for
                    // example 2 becomes "<preset label> 002".
                    level = i18NReader.GetString(I18NStringKey.PresetIDString) + " " + value.ToString(new string('0', 3));
                    break;
                default:
                    // Enum.GetName returns null for a value with no named member, and such a value
                    // is shown as the unaffected marker instead of a number.
                    level = Enum.GetName(typeof(ReferenceInfo.LevelValuesForShadeGroupStateControlType), value) ?? ReportConstants.UnaffectedString;
                    if (!level.Equals(ReportConstants.UnaffectedString))
                    {
                        // A value with a named member is shown as that member's localized display
                        // string rather than its raw enum name.
                        level = Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString((System.Enum)(ReferenceInfo.LevelValuesForShadeGroupStateControlType)value);
                    }
                    break;
            }
            return level;
        }

        // Gets the seconds in Time format
        protected static string GetSecondsInTimeFormat(int durationInSeconds)
        {
            // Input is a whole number of seconds, and the TimeSpan splits it into hour, minute and
            // second parts.
            TimeSpan time = TimeSpan.FromSeconds(durationInSeconds);
            // From one hour up, all three parts are shown, even zero ones; for example 3600 gives
            // "1 <hour>, 0 <minute>, 0 <second>".
            if (durationInSeconds >= 3600)
            {
                return time.Hours.ToString() + " " + VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)TweaksReportBase.hourStringId) + ", "
                    + time.Minutes.ToString() + " " + VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)TweaksReportBase.minuteStringId) + ", "
                    + time.Seconds.ToString() + " " + VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)TweaksReportBase.secondStringId);
            }

            // From one minute up to below an hour, minutes and seconds are shown; for example 125
            // gives "2 <minute>, 5 <second>".
            if (durationInSeconds >= 60)
            {
                return time.Minutes.ToString() + " " + VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)TweaksReportBase.minuteStringId) + ", "
                    + time.Seconds.ToString() + " " + VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)TweaksReportBase.secondStringId);
            }

            // Below a minute only seconds are shown, so 0 gives "0 <second>".
            return time.Seconds.ToString() + " " + VisualIdManager.GetManager().GetI18NManager().GetString((I18NStringKey)TweaksReportBase.secondStringId);
        }

        /// <summary>
        /// This method adds a row to DataTable with a '*' encapsulated in a square bracket prepended before the cellContent
        /// </summary>
        /// <param name="table"></param>
        /// <param name="cellContent"></param>
        /// <param name="indentation"></param>
        protected void AddFormattedTextToDataRow(System.Data.DataTable table, string cellContent, IndentationLevel indentation)
        {
            // The prefix depends on the indentation and is chosen by GetFormattedStringForDataRow,
            // and the tab index column gets the numeric value of the indentation level.
            string prependString = GetFormattedStringForDataRow(cellContent, indentation);
            AddDataRow(table, prependString, (int)indentation);
        }

        /// <summary>
        /// The bold overload needs a table that has the bold column.
        /// </summary>
        protected void AddFormattedTextToDataRow(System.Data.DataTable table, string cellContent, IndentationLevel indentation, bool isBold)
        {
            string prependString = GetFormattedStringForDataRow(cellContent, indentation);
            AddDataRow(table, prependString, (int)indentation, isBold);
        }

        /// <summary>
        /// The colour overload needs a table that has the colour column.
        /// </summary>
        protected void AddFormattedTextToDataRow(System.Data.DataTable table, string cellContent, IndentationLevel indentation, Color color)
        {
            string prependString = GetFormattedStringForDataRow(cellContent, indentation);
            AddDataRow(table, prependString, (int)indentation, color);
        }

        /// <summary>
        /// Picks a bullet glyph from the indentation level and puts it before the text, separated
        /// by a space.
        /// </summary>
        protected string GetFormattedStringForDataRow(string cellContent, IndentationLevel indentation)
        {
            string stringToPrepend = string.Empty;
            // The three bullet styles repeat every three levels: levels 1, 4 and 7 get the bullet,
            // levels 2, 5 and 8 the empty bullet, and levels 3, 6 and 9 the square bullet.
            switch (indentation)
            {
                case IndentationLevel.Level1:
                case IndentationLevel.Level4:
                case IndentationLevel.Level7:
                    stringToPrepend = ReportDocumentConstants.BulletString;
                    break;

                case IndentationLevel.Level2:
                case IndentationLevel.Level5:
                case IndentationLevel.Level8:
                    stringToPrepend = ReportDocumentConstants.EmptyBulletString;
                    break;

                case IndentationLevel.Level3:
                case IndentationLevel.Level6:
                case IndentationLevel.Level9:
                    stringToPrepend = ReportDocumentConstants.SquareBulltetString;
                    break;
            }

            // Levels outside those nine keep an empty prefix, so the text still starts with a
            // single space.
            return string.Format(@"{0} {1}", stringToPrepend, cellContent);
        }

        /// <summary>
        /// Writes the coloured "added" or "deleted" heading without a bullet; the table must have
        /// the colour column.
        /// </summary>
        protected void AddAddedDeletedHeader(TweakType tweakType, DataTable returnDataTable, IndentationLevel level)
        {
            // Updated, forced update and any other tweak type add no heading row.
            switch (tweakType)
            {
                case TweakType.Added:
                    {
                        AddDataRow(returnDataTable, addedString, (int)level, ColorforAddedItem);
                        break;
                    }
                case TweakType.Deleted:
                    {
                        AddDataRow(returnDataTable, deletedString, (int)level, ColorforDeletedItem);
                        break;
                    }
            }
        }

        /// <summary>
        /// Adding a datatable in temporary report
        /// This method is used to write the presets and fading assignment changes
        /// </summary>
        protected void AddProgrammingChangesToDataTable(Dictionary<TweakType, List<ReportInformation>> presetsDictionary, DataTable returnDataTable, IndentationLevel level)
        {
            // Without the programming heading, item groups start at the given level.
            AddProgrammingChangesToDataTable(presetsDictionary, returnDataTable, level, false);
        }

        protected void AddProgrammingChangesToDataTable(Dictionary<TweakType, List<ReportInformation>> presetsDictionary, DataTable returnDataTable, IndentationLevel level, bool showProgrammingText)
        {
            //Collect responsible for presets
            if (presetsDictionary.Count > 0)
            {
                // When the heading is shown, every item group is written one level below it.
                if (showProgrammingText)
                {
                    AddFormattedTextToDataRow(returnDataTable, programmingString, level);
                    level = level.GetNextLevel();
                }

                // Flattens every tweak list, keeps only items whose runtime type is exactly
                // PresetReportInformation, and groups them by assignable item name; GroupBy keeps
                // the order in which each name first appears.
                var groupedAssignableItemsPreset = presetsDictionary.SelectMany(item => item.Value).Where(item => item.GetType() == typeof(PresetReportInformation)).Cast<PresetReportInformation>().ToList().GroupBy(preset => preset.AssignableItemName).Select(group => new { AssignableItemName = group.Key, ReportInformations = group.ToList() });

                foreach (var presetGroup in groupedAssignableItemsPreset)
                {
                    List<PresetReportInformation> modifiedPresetReportInfo = new List<PresetReportInformation>();
                    List<PresetReportInformation> addedPresetReportInfo = new List<PresetReportInformation>();
                    List<PresetReportInformation> deletedPresetReportInfo = new List<PresetReportInformation>();

                    //Group these as added/deleted/updated...
                    foreach (PresetReportInformation presetReportInfo in presetGroup.ReportInformations)
                    {
                        // Finds the tweak type again by searching for the dictionary entry whose
                        // list contains this item, so an item in several lists goes only to the
                        // first entry found.
                        TweakType tweakType = presetsDictionary.Where(preset => preset.Value.Contains(presetReportInfo)).FirstOrDefault().Key;
                        switch (tweakType)
                        {
                            // Forced updates are reported together with ordinary updates, and
                            // tweak types other than these four are left out.
                            case TweakType.ForcedUpdate:
                            case TweakType.Updated:
                                {
                                    modifiedPresetReportInfo.Add(presetReportInfo);
                                    break;
                                }
                            case TweakType.Added:
                                {
                                    addedPresetReportInfo.Add(presetReportInfo);
                                    break;
                                }
                            case TweakType.Deleted:
                                {
                                    deletedPresetReportInfo.Add(presetReportInfo);
                                    break;
                                }
                        }
                    }

                    //Adding the header of assignableitem for which these changes are done
                    IndentationLevel subLevel = level;

                    // The item name is a bulleted heading, and its changes sit one level deeper,
                    // in the order updated, added, deleted.
                    AddFormattedTextToDataRow(returnDataTable, presetGroup.AssignableItemName, subLevel);
                    subLevel = subLevel.GetNextLevel();

                    AddPresetChangesToDataTable(modifiedPresetReportInfo, TweakType.Updated, returnDataTable, subLevel);

                    AddPresetChangesToDataTable(addedPresetReportInfo, TweakType.Added, returnDataTable, subLevel);

                    AddPresetChangesToDataTable(deletedPresetReportInfo, TweakType.Deleted, returnDataTable, subLevel);
                }
            }
        }

        /// <summary>
        /// This method adds a row in datatable base on cell content and indentation
        /// Use to add Added, Deleted and Updated rows for preset and fading reports
        /// </summary>
        /// <param name="presetsReportInfo">Contains preset rowNumber</param>
        /// <param name="tweakType">TweakType</param>
        /// <param name="returnDataTable">Final returned dataTable in report</param>
        /// <param name="level">Indentation level of the rows</param>
        protected void AddPresetChangesToDataTable(IEnumerable<PresetReportInformation> presetsReportInfo, TweakType tweakType, DataTable returnDataTable, IndentationLevel level)
        {
            // An empty list writes nothing, not even the added or deleted heading.
            if (presetsReportInfo.Any())
            {
                AddAddedDeletedHeader(tweakType, returnDataTable, level);

                // Entries are sorted by display name so the output does not depend on the order in
                // the dictionary.
                foreach (ReportInformation reportInformation in presetsReportInfo.OrderBy(item => item.DisplayName))
                {
                    if (tweakType == TweakType.Deleted)
                    {
                        // Deleted entries show only their display name, without property details.
                        AddFormattedTextToDataRow(returnDataTable, reportInformation.DisplayName, level);
                    }
                    else
                    {
                        // Added entries also read their details from the Updated key of
                        // PropertyReportDetails.
                        if (reportInformation.PropertyReportDetails.Count > 0)
                        {
                            foreach (object reportString in reportInformation.PropertyReportDetails[TweakType.Updated])
                            {
                                // Report displays the value modified only( Ex: Preset ABC : 1 to 2 displays if assignable value 1 changes to 2 )
                                if (reportString is string)
                                {
                                    // Text details follow the display name on one bulleted row,
                                    // for example "<name> Level: 1 to 2".
                                    var addRemoveItemString = string.Format("{0} {1}", reportInformation.DisplayName, reportString);
                                    AddFormattedTextToDataRow(returnDataTable, addRemoveItemString, level);
                                }
                                else if (reportString is List<object>)
                                {
                                    // Follwing code is used to display propertyName whose property value got updated
                                    // Using AddFormattedTextToDataRow method we can inserting "[*]" before reportInformation.DisplayName
                                    // but list of parameters(which is generally colors) remains same.
                                    List<object> propertyReportData = new List<object>();
                                    // The detail list is copied so that inserting the name does
                                    // not change the list held by the report information.
                                    propertyReportData.AddRange(reportString as List<object>);
                                    // The bulleted name goes in first, and the whole list is
                                    // stored as one object cell, which the object-typed text
                                    // column allows.
                                    propertyReportData.Insert(0, string.Format("{0} ", GetFormattedStringForDataRow(reportInformation.DisplayName, level)));
                                    AddDataRow(returnDataTable, propertyReportData, (int)level);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
