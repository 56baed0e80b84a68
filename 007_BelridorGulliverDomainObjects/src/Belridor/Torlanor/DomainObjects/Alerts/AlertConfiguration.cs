/*
 * Holds one alert type's settings under an AlertSettings parent: an on/off flag, a comma-separated
 * string of extra parameters and a lazily loaded list of area links. Objects come from the
 * factory, which fills default parameters, or from the project database through FetchInternal,
 * which checks the delete manager, then the cache, and only then reads a row;
 * InitializeFromDatabase adds each loaded object to the cache so later fetches of that id return
 * it. Changes pass through SetPropertyInternal, which prevalidates business rules and marks dirty
 * only on a real change. WriteProperties and CompileProcessorsToTransferTo serialize the object
 * and pick its target processors.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects.Alerts
{
    [BelridorLogging]
    public class AlertConfiguration : ProjectDomainObjectBase
    {
        /// <summary>
        /// Positions of the values inside the comma-separated AssortedData string as
        /// RetrieveParameterData splits it: for "1,7", position 0 holds "1" and position 1 holds
        /// "7".
        /// </summary>
        public static class AssortedDataIndex
        {
            public const int LampResetParameter = 0;
            public const int LampResetAfterDaysParameter = 1;
        }

        /// <summary>
        /// Defaults written for a new DidLampsNotReset configuration: the reset flag 1 and 7 days,
        /// which GetDefaultAssortedData composes into "1,7".
        /// </summary>
        public static class AssortedDataDefaultConfiguration
        {
            public const int AutomaticLampReset = 1;
            public const int AutomaticLampResetAfterDays = 7;
        }

        AlertTypes alertType;
        bool isEnabled;
        protected const string ALERT_CONFIGURATION_NAME = "Alert Configuration";
        AreaAlertConfigurationAssociationList childAreaAlertConfigurationAssociations;
        string assortedData;

        /// <summary>
        /// Used both when composing and when splitting AssortedData, so a parameter whose text
        /// contains a comma comes back as two parameters.
        /// </summary>
        const char ParameterDataSeparator = ',';
        const string IdPropertyName = "Id";
        const string ObjectTypePropertyName = "ObjectType";
        const string DatabaseRevisionPropertyName = "DatabaseRevision";
        const string ParentTypePropertyName = "ParentType";
        const string SortOrderPropertyName = "SortOrder";
        const string AlertConfigTypePropertyName = "AlertConfigType";
        const string IsEnabledPropertyName = "IsEnabled";
        const string ParentIdPropertyName = "ParentId";
        const string AssortedDataPropertyName = "AssortedData";

        /// <summary>
        /// Reached only from FetchInternal; the fields keep their defaults until
        /// InitializeFromDatabase fills them.
        /// </summary>
        AlertConfiguration() :
            base()
        {
            ObjectType = ObjectType.AlertConfiguration;
        }

        /// <summary>
        /// Used by Create for new objects; isEnabled keeps its default of false, and only
        /// DidLampsNotReset gets non-empty assorted data.
        /// </summary>
        AlertConfiguration(AlertSettings belridorParent, AlertTypes alertType) :
            base(ObjectType.AlertConfiguration, ALERT_CONFIGURATION_NAME, belridorParent)
        {
            this.alertType = alertType;
            //Intialize assorted data
            assortedData = GetDefaultAssortedData(alertType);
        }

        #region Public Property
        public AlertTypes AlertType
        {
            get
            {
                return alertType;
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            // The setter does not write the field itself; SetPropertyInternal handles this name,
            // prevalidates it and marks the object dirty only when the value differs.
            set
            {
                SetProperty(IsEnabledPropertyName, value);
            }
        }

        AreaAlertConfigurationAssociationList ChildAreaAlertConfigurationAssociations
        {
            // Created and fetched on first access and reused afterwards, so area links are queried
            // at most once per instance.
            get
            {
                if (childAreaAlertConfigurationAssociations == null)
                {
                    childAreaAlertConfigurationAssociations = new AreaAlertConfigurationAssociationList(this, "childAreaAlertConfigurationAssociations");
                    childAreaAlertConfigurationAssociations.Fetch();
                }

                return childAreaAlertConfigurationAssociations;
            }
        }

        public BelridorObservableReadOnlyCollection<AreaAlertConfigurationAssociation> ObservableChildAreaAlertConfigurationAssociations
        {
            get { return this.ChildAreaAlertConfigurationAssociations.GetObservableContents(); }
        }

        public string AssortedData
        {
            get { return assortedData; }
            set
            {
                // An unchanged value skips SetProperty entirely, so no prevalidation or change
                // notification happens; SetPropertyInternal repeats the comparison for callers
                // that bypass this setter.
                if (value != assortedData)
                {
                    SetProperty(AssortedDataPropertyName, value);
                }
            }
        }
        #endregion

        #region Database
        /// <summary>
        /// Returns null for an id queued in DeleteManager, the cached instance if there is one, and
        /// otherwise a new object filled either by its own query (reader null) or from the current
        /// row of the given reader. Every path except the deleted one passes through
        /// ValidateAndReturn.
        /// </summary>
        static AlertConfiguration FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.AlertConfiguration, id))
            {
                return null;
            }

            AlertConfiguration result = Cache.GetCache().Get(ObjectType.AlertConfiguration, id) as AlertConfiguration;
            if (result == null)
            {
                result = new AlertConfiguration();
                if (reader == null)
                {
                    result.DBFetch(id);
                }
                else
                {
                    result.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(result);
        }
        #endregion

        #region FactoryMethods
        internal static AlertConfiguration Create(AlertSettings belridorParent, AlertTypes alertType)
        {
            AlertConfiguration AlertConfiguration = new AlertConfiguration(belridorParent, alertType);
            return AlertConfiguration;
        }
        #endregion

        #region CacheManagement
        internal static AlertConfiguration CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetAlertConfigurationIdFromReader(reader), reader);
        }
        #endregion

        #region DomainObjectBaseType
        public static AlertConfiguration Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetAlertConfigurationIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("AlertConfigID").Value;
        }

        /// <summary>
        /// Runs sel_AlertConfig for one id; if no row comes back, InitializeFromDatabase never
        /// runs, so the object keeps default fields and is not added to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_AlertConfig"))
            {
                provider.Add("@InpAlertConfigID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        public override bool CanBeDeletedExternally()
        {
            return false;
        }
        #endregion

        #region IPersistence

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // SuppressEvent stays true across every assignment below, including the AssortedData
            // setter, and is cleared only after MarkOld.
            SuppressEvent = true;
            id = GetAlertConfigurationIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            name = ALERT_CONFIGURATION_NAME;
            alertType = (AlertTypes)reader.GetNotNullUInt16(AlertConfigTypePropertyName);
            databaseRevision = reader.GetNotNullUInt16(DatabaseRevisionPropertyName);
            sortOrder = reader.GetNotNullInt32(SortOrderPropertyName);
            // The parent is not fetched here; it is wrapped in a lazy reference built from
            // ParentID and AlertSettings.Fetch.
            SetParent(new Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), AlertSettings.Fetch));
            isEnabled = reader.GetBool(IsEnabledPropertyName);
            // This assignment goes through the property, not the field. The starting value is
            // null, so a null column changes nothing, while any other value runs
            // SetPropertyInternal and its mark-dirty call before MarkOld below.
            AssortedData = reader.GetString(AssortedDataPropertyName);
            MarkOld();
            SuppressEvent = false;
            // Added to the cache only after every field is filled, so later FetchInternal calls
            // for this id return this instance.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Deleting the configuration also deletes all of its area links, fetching them first if
        /// they were not loaded yet.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.ChildAreaAlertConfigurationAssociations.DeleteAll();
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs for every property name before the switch, including names passed
            // on to the base class.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case IsEnabledPropertyName:
                    // Returns the value held before the call, whether or not it changed; a
                    // non-bool value makes the cast throw InvalidCastException.
                    object previousResult = this.isEnabled;
                    if (isEnabled != (bool)propertyValue)
                    {
                        isEnabled = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty(IsEnabledPropertyName);
                    }
                    return previousResult;
                case AssortedDataPropertyName:
                    object previousResultString = this.assortedData;
                    // The as cast turns a non-string value into null; a null is stored like any
                    // other value, but the id and the current stack trace are logged first.
                    if (assortedData != propertyValue as string)
                    {
                        if (propertyValue == null)
                        {
                            Log.LogInformation("Assorted data is being set to null for alert configuration : {AlertConfigurationId}", id);
                            Log.LogInformation("{StackTrace}", System.Environment.StackTrace);
                        }
                        assortedData = propertyValue as string;
                        RaisePropertyChangeAndMarkDirty(AssortedDataPropertyName);
                    }
                    return previousResultString;
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }

        }

        #endregion

        #region ObjectToProcessorMap
        public override void CompileProcessorsToTransferTo()
        {
            uint? masterProcessorId = default(uint?);

            masterProcessorId = ((AlertSettings)BelridorParent).MasterProcessorId;

            // The object is mapped to the parent's transfer list and master processor only when
            // both are present; otherwise only its id is registered with ObjectToProcessorMap.
            if (((AlertSettings)BelridorParent).ProcessorsToTransferToIds != null && masterProcessorId != null)
            {
                ObjectToProcessorMap.Add(this, ((AlertSettings)BelridorParent).ProcessorsToTransferToIds, masterProcessorId);
            }
            else
            {
                ObjectToProcessorMap.Add(Id);
            }
        }
        #endregion

        #region Assorted Data Methods

        /// <summary>
        /// Appends each value's ToString followed by a comma, then trims all trailing commas:
        /// ComposeData(1, 7) builds "1,7," and returns "1,7". Null values become empty, and
        /// trailing empty values vanish, so ComposeData(1, null) returns "1" and ComposeData()
        /// returns an empty string.
        /// </summary>
        public static string ComposeData(params object[] data)
        {
            StringBuilder assortedData = new StringBuilder();
            foreach (object d in data)
            {
                assortedData.Append(d?.ToString() + ParameterDataSeparator);
            }
            return assortedData.ToString().TrimEnd(ParameterDataSeparator);
        }

        public static IEnumerable<object> RetrieveParameterData(string data)
        {
            // Returns strings boxed as objects, one per comma-separated piece: "1,7" gives "1" and
            // "7", an empty string gives one empty piece, and null throws NullReferenceException.
            return data.Split(ParameterDataSeparator).ToList<object>();
        }

        /// <summary>
        /// This method returns the Default Assorted Data that needs to be set in the table for the Alert Configuration.
        /// </summary>
        public static string GetDefaultAssortedData(AlertTypes alertType)
        {
            string assortedData = string.Empty;
            // Every other alert type starts with an empty string.
            if (alertType == AlertTypes.DidLampsNotReset)
            {
                assortedData = ComposeData(AssortedDataDefaultConfiguration.AutomaticLampReset, AssortedDataDefaultConfiguration.AutomaticLampResetAfterDays);
            }
            return assortedData;
        }
        #endregion

        public ReadOnlyCollection<AreaAlertConfigurationAssociation> GetChildAreaAlertConfigurationAssociations()
        {
            return ChildAreaAlertConfigurationAssociations.GetContents();
        }

        #region Writer
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write(IdPropertyName, Id);
            // A deleted object writes only its Id.
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write(ObjectTypePropertyName, (ushort)ObjectType);
                writer.Write(ParentIdPropertyName, BelridorParent.Id);
                writer.Write(ParentTypePropertyName, (ushort)BelridorParent.ObjectType);
                writer.Write(DatabaseRevisionPropertyName, DatabaseRevision);
                writer.Write(SortOrderPropertyName, (int)SortOrder);
                writer.Write(IsEnabledPropertyName, IsEnabled);
                writer.Write(AlertConfigTypePropertyName, (int)AlertType);
                writer.Write(AssortedDataPropertyName, AssortedData);
            }
        }
        #endregion

        #region Datareader
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {

            // A null reader is rejected with BelridorInvalidArgumentException before any read.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKeys.InvalidReader, "reader");
            }

            // Walks every result set of the reader. The returned objects are dropped because
            // InitializeFromDatabase has already put each new one in the cache, and rows for
            // cached or delete-pending ids add nothing.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }//movie the reader the end of current result set
            while (reader.NextResult());
        }
        #endregion

        #region Add New Commands
        public AreaAlertConfigurationAssociation AddNewAreaAlertConfigurationAssociation(Area area)
        {
            AddNewAreaAlertConfigurationAssociationCommand command = new AddNewAreaAlertConfigurationAssociationCommand(this, area);

            AlertConfiguration target = (AlertConfiguration)command.Execute();

            // Takes the newest link as the last entry of the list on the object the command
            // returns, with the position counted from this instance's list. The two agree when the
            // command returns this object and AddNew appends at the end.
            return target.ChildAreaAlertConfigurationAssociations[ChildAreaAlertConfigurationAssociations.Count - 1];
        }

        internal AreaAlertConfigurationAssociation AddNewAreaAlertConfigurationAssociationInternal(Area area)
        {
            // Performs the actual add with no command around it; the public method above wraps it
            // in AddNewAreaAlertConfigurationAssociationCommand.
            return ChildAreaAlertConfigurationAssociations.AddNew(area);
        }
        #endregion

        /// <summary>
        /// Static accessor that SetPropertyInternal uses to log null assorted-data writes.
        /// </summary>
        static ILogger<AlertConfiguration> Log { get { return BelridorLogging<AlertConfiguration>.Log; } }
    }

}
