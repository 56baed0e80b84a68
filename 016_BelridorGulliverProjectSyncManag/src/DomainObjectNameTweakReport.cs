/*
 * Lists renamed tweakable objects under a localized heading for each object type.
 * PopulateDomainObjectsCollection reads the sync manager's tweakable sync data and resolves each
 * entry to its domain object. It files the objects by type, and processor devices are filed as
 * areas. FillDataTableForTweakReport then writes one heading row per type and one row per object.
 * Each object row shows the path with the old and new alias for an alias change, or the path plus
 * a localized suffix when the synced object is invalid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    internal class DomainObjectNameTweakReport : TweaksReportBase
    {
        private const IndentationLevel headingIndentation = IndentationLevel.Level1;
        private const IndentationLevel valueIndentation = IndentationLevel.Level2;

        /// <summary>
        /// Maps each object type to its domain objects and their synced data. It is rebuilt from
        /// scratch on every Execute.
        /// </summary>
        private IDictionary<ObjectType, Dictionary<ProjectDomainObjectBase, SyncedObject>> ObjectTypeToTweakedObjectsMap
        {
            get;
            set;
        }

        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            return GetDomainObjectNameTweaksReport(reportTemplate);
        }

        private DataTable GetDomainObjectNameTweaksReport(ReportTemplate reportTemplate)
        {
            // The map must be populated before FillDataTableForTweakReport runs, because that step
            // reads it.
            PopulateDomainObjectsCollection();
            DataTable returnDataTable = InitializeReturnDataTable(reportTemplate, true);
            FillDataTableForTweakReport(returnDataTable);

            return returnDataTable;
        }

        private void PopulateDomainObjectsCollection()
        {
            ProjectSyncManager psm = ProjectSyncManager.Instance;
            var syncDataForTweakableObjects = psm.SyncDataForTweakableObjects;

            ObjectTypeToTweakedObjectsMap = new Dictionary<ObjectType, Dictionary<ProjectDomainObjectBase, SyncedObject>>();

            foreach (SyncedObject syncedObject in syncDataForTweakableObjects)
            {
                switch (syncedObject.ObjectType)
                {
                    case ObjectType.Area:
                    case ObjectType.LampGroup:
                    case ObjectType.ProgrammingModel:
                    case ObjectType.Area_Base:
                    case ObjectType.ShadeGroup:
                        // The cast throws InvalidCastException if the synced domain object is not
                        // a ProjectDomainObjectBase.
                        ProjectDomainObjectBase domainObject = (ProjectDomainObjectBase)psm.GetSyncedDomainObject(syncedObject);
                        AddEntryToObjectTypeToTweakedObjectsMap(syncedObject.ObjectType, domainObject, syncedObject);
                        break;
                    //Processor object is being rendered as area in tweaks
                    case ObjectType.Processor:
                        ProjectDomainObjectBase PdomainObject = (ProjectDomainObjectBase)psm.GetSyncedDomainObject(syncedObject);
                        // Filed under Area, so processor renames appear under the area heading and
                        // use the area template.
                        AddEntryToObjectTypeToTweakedObjectsMap(ObjectType.Area, PdomainObject, syncedObject);
                        break;
                    default:
                        // Unsupported types are only logged and are left out of the report.
                        Log.LogInformation("Domain object Tweak Report doesn't support object: {ObjectId} of object type: {ObjectType}", syncedObject.ObjectId, syncedObject.ObjectType);
                        break;
                }
            }
        }

        /// <summary>
        /// Creates the inner dictionary for a type the first time that type is seen. Dictionary.Add
        /// throws ArgumentException if the same domain object arrives twice for one type.
        /// </summary>
        private void AddEntryToObjectTypeToTweakedObjectsMap(ObjectType objectType, ProjectDomainObjectBase domainObject, SyncedObject syncedObject)
        {
            if (!ObjectTypeToTweakedObjectsMap.ContainsKey(objectType))
            {
                ObjectTypeToTweakedObjectsMap.Add(objectType, new Dictionary<ProjectDomainObjectBase, SyncedObject>());
            }
            ObjectTypeToTweakedObjectsMap[objectType].Add(domainObject, syncedObject);
        }

        private void FillDataTableForTweakReport(DataTable returnDataTable)
        {
            // Types are ordered by their ObjectType enum value. Each gets a heading row at Level1
            // and its objects at Level2.
            foreach (var objectTypeToMap in ObjectTypeToTweakedObjectsMap.OrderBy(key => key.Key))
            {
                AddFormattedTextToDataRow(returnDataTable, GetHeadingText(objectTypeToMap.Key), headingIndentation, true);

                foreach (var domainObjectAndSyncedObject in ObjectTypeToTweakedObjectsMap[objectTypeToMap.Key])
                {
                    AddFormattedTextToDataRow(returnDataTable, GetTweakDisplayText(domainObjectAndSyncedObject.Key, domainObjectAndSyncedObject.Value), valueIndentation);
                }
            }
        }

        /// <summary>
        /// By default returns the path followed by a space. For an alias change, it builds an old
        /// and a new fragment, each made of the path, a localized label and the value, and formats
        /// them into the template for the type. An invalid synced object overrides both results.
        /// </summary>
        private string GetTweakDisplayText(ProjectDomainObjectBase domainObject, SyncedObject syncedObject)
        {
            string objectName = $"{domainObject.Path.FullPathWithoutRootAreaAndProcessorSystemAndItemNameWithAngleSeparator} ";
            if (syncedObject.PropertyNumber == ConfigurationPropertyNumberEnum.Alias)
            {
                // Convert.ToString turns a null original or updated value into an empty string, so
                // a missing value still formats.
                string oldValue = $" {objectName}{VisualIdManager.GetManager().GetString(I18NStringKey.StringId_7641)} {Convert.ToString(syncedObject.OriginalValue).ToString(I18NManager.CurrentCulture)} ";
                string newValue = $" {objectName}{VisualIdManager.GetManager().GetString(I18NStringKey.StringId_7641)} {Convert.ToString(syncedObject.UpdatedValue).ToString(I18NManager.CurrentCulture)} ";
                objectName = GetTweakStringForObjectType(domainObject.ObjectType, oldValue, newValue);
            }
            // The invalid case uses a different path property and appends a localized suffix,
            // whatever property changed.
            return !syncedObject.IsValid ? domainObject.Path.FullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringId_23104) : objectName;
        }

        /// <summary>
        /// Returns an empty heading for any type not listed. ProcessorDevice entries never reach
        /// here, because they are filed as Area.
        /// </summary>
        private string GetHeadingText(ObjectType objectType)
        {
            string heading = string.Empty;
            switch (objectType)
            {
                case ObjectType.Area:
                    heading = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringId_20153);
                    break;

                case ObjectType.ShadeGroup:
                    heading = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringId_15768);
                    break;

                case ObjectType.LampGroup:
                    heading = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringId_2261);
                    break;

                case ObjectType.ProgrammingModel:
                    heading = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringId_11780);
                    break;

                case ObjectType.Area_Base:
                    heading = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringId_31917);
                    break;

            }
            return heading;
        }

        private string GetTweakStringForObjectType(ObjectType objectType, params object[] args)
        {
            // Starts with the Area template key, so an unmatched type falls back to it.
            I18NStringKey type = I18NStringKey.StringId_34867;
            switch (objectType)
            {
                case ObjectType.Area:
                    type = I18NStringKey.StringId_34867;
                    break;

                case ObjectType.ShadeGroup:
                    type = I18NStringKey.StringId_34872;
                    break;

                case ObjectType.LampGroup:
                    type = I18NStringKey.StringId_34871;
                    break;

                case ObjectType.ProgrammingModel:
                    type = I18NStringKey.StringId_35791;
                    break;

                case ObjectType.Area_Base:
                    type = I18NStringKey.StringId_35792;
                    break;

            }

            // The args are passed in order as format arguments: the old fragment first, then the
            // new one.
            return BelridorI18NReader.GetReader().GetInstance().GetString(type, args);
        }

        /// <summary>
        /// Logger taken from BelridorLogging and used for the unsupported-type messages.
        /// </summary>
        private static ILogger<DomainObjectNameTweakReport> Log
        {
            get
            {
                return BelridorLogging<DomainObjectNameTweakReport>.Log;
            }
        }
    }
}
