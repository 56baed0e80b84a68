/*
 * Holds a saved report template: a validated name, a report function, and one parameter value per
 * function parameter. Templates are built new or read from the project database; reads go through
 * the deletion list and the object cache, so each id maps to one live instance. Changing the
 * report function replaces the parameter value list, while the first read of the list fetches it
 * lazily and, for load-schedule reports, fills missing parameters and defaults. Running the report
 * fills `dataset` and `data`, and engraving-order results are trimmed in memory. Validity checks
 * resolve each selected id to a domain object through the function-type extension.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class ReportTemplate : ProjectDomainObjectBase
    {
        #region Private Members

        /// <summary>
        /// Null until a function is assigned or read from the database; the getter and setter below
        /// treat null as "no report function".
        /// </summary>
        private ReferenceLazyLoad<uint, ReferenceInfoObjectType, ReportFunctionInfo> reportFunction = null;

        /// <summary>
        /// Parameter values, created lazily by the ParameterList getter or rebuilt by the
        /// ReportFunction setter; null means "not yet loaded".
        /// </summary>
        private ReportTemplateParameterValueList parameterList;
        /// <summary>
        /// Table produced by the last runtime report run, possibly trimmed for engraving orders.
        /// </summary>
        private DataTable data;
        /// <summary>
        /// Tables from the last runtime report run, keyed by name; Execute picks the one keyed by
        /// the function type.
        /// </summary>
        private Dictionary<string, DataTable> dataset;
        /// <summary>
        /// Guards the lazy creation in ParameterList so concurrent first reads build and fetch only
        /// one list.
        /// </summary>
        private readonly object parameterListLock = new();
        private bool isOpenForcefully;

        #endregion Private Members

        /// <summary>
        /// Registers the Name rules once per type: unique name, plus five pattern rules that
        /// PreValidate applies in SetPropertyInternal before any change is stored.
        /// </summary>
        static ReportTemplate()
        {
            UniqueName.Create(typeof(ReportTemplate), "Name", I18NStringKey.ReportTemplate_UniqueName);
            // At least one character on a single line.
            StringValidationRules.Create(typeof(ReportTemplate), "Name", I18NStringKey.ReportTemplate_ValidName_01,
                "^.+$");
            // Only word characters, punctuation, whitespace and symbols, so control characters
            // fail.
            StringValidationRules.Create(typeof(ReportTemplate), "Name", I18NStringKey.ReportTemplate_ValidName_02,
                "^[\\w\\p{P}\\s\\p{S}]*$");
            // No leading or trailing whitespace: "A" and "A B" pass, " A" and "A " fail.
            StringValidationRules.Create(typeof(ReportTemplate), "Name", I18NStringKey.ReportTemplate_ValidName_03,
                "^\\S.*\\S$|^\\S$");
            // Backslash is rejected here even though it counts as punctuation under the previous
            // rule, so "A\B" fails.
            StringValidationRules.Create(typeof(ReportTemplate), "Name", I18NStringKey.ReportTemplate_ValidName_04,
                "^[^\\\\]*$");
            // At most 100 characters.
            StringValidationRules.Create(typeof(ReportTemplate), "Name", I18NStringKey.ReportTemplate_ValidName_05,
                "^.{0,100}$");
        }

        /// <summary>
        /// Used only when reading from the database; InitializeFromDatabase replaces the empty
        /// parent reference with a Project or User reference.
        /// </summary>
        private ReportTemplate()
        {
            ObjectType = ObjectType.ReportTemplate;
            parameterList = null;

            // A ReportTemplate is always parented by a Project.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(null));
        }

        /// <summary>
        /// Sets ReportFunction before Name, so the parameter value list already exists when the
        /// name's property change is raised.
        /// </summary>
        public ReportTemplate(ReportFunctionInfo reportFunction, string name, ProjectDomainObjectBase lutronparent)
            : base(ObjectType.ReportTemplate, "Report", lutronparent)
        {
            ReportFunction = reportFunction;
            Name = name;
        }

        // Properties:-------------
        private ReportTemplateParameterValueList ParameterList
        {
            get
            {
                lock (parameterListLock)
                {
                    // The list is built at most once here; the ReportFunction setter can replace
                    // it later.
                    if (parameterList == null)
                    {
                        parameterList = new ReportTemplateParameterValueList(this, "parameterList");
                        parameterList.Fetch();

                        // If new report function type is multi parameter area report, the values are not being saved because of it's dependency on "ParameterList". 
                        // To address this, here we get the function type is AreasWithRequestedDeviceTypesForLoadSchedule, the framework 
                        // manually updates "parameterList" and "ReportTemplateParameterValue" table. 

                        if (ReportFunction != null && ReportFunction.FunctionType == ReportFunctionType.LoadSchedule)
                        {
                            // Removes at most one entry with no parameter info, the first one
                            // found, before matching entries by parameter type.
                            var parameterToDelete = parameterList.Where(reportTemplateParameterValue => reportTemplateParameterValue.ReportFunctionParameterInfo == null).FirstOrDefault();
                            if (parameterToDelete != null)
                            {
                                parameterList.Remove(parameterToDelete);
                            }
                            // Default applied to area-group parameters that have no value yet; its
                            // string form "100" is stored.
                            var groupByOptionValue = 100;

                            // Makes sure each function parameter has a matching value, matched by
                            // ParameterType, and adds a new one when none exists.
                            foreach (var functionParameter in ReportFunction.ReportFunctionParameters)
                            {
                                // do we have a ReportTemplateParameterValue for this ReportParameterInfo
                                var reportTemplateParameterValue = parameterList.Where(reportTemplateParameterValue => reportTemplateParameterValue.ReportFunctionParameterInfo.ParameterType == functionParameter.ParameterType).FirstOrDefault();

                                // No ReportTemplateParameterValue
                                if (reportTemplateParameterValue == null)
                                {
                                    var newReportTemplateParameterValue = new ReportTemplateParameterValue("ReportTemplateParameterValue", functionParameter, this);
                                    parameterList.Add(newReportTemplateParameterValue);
                                    reportTemplateParameterValue = newReportTemplateParameterValue;
                                }

                                // If not value then apply default values
                                if (!reportTemplateParameterValue.HasValueBeenSet())
                                {
                                    // Only area-group and group-by parameters get defaults; other
                                    // types stay unset.
                                    switch (reportTemplateParameterValue.ReportFunctionParameterInfo.ParameterType)
                                    {
                                        case ReportFunctionParameterType.AreaGroup:
                                        case ReportFunctionParameterType.AreaGroupWithRow:
                                        case ReportFunctionParameterType.AreaGroupWithRowByDeviceType:
                                            reportTemplateParameterValue.SetValue(groupByOptionValue.ToString());
                                            break;
                                        case ReportFunctionParameterType.GroupByValue:
                                            // Stores the enum member name, so the value reads back
                                            // as "Area".
                                            reportTemplateParameterValue.SetValue(ReportGroupBy.Area.ToString());
                                            break;
                                    }
                                }
                            }
                        }


                    }
                    return parameterList;
                }
            }
        }

        public ReportFunctionInfo ReportFunction
        {
            get { return reportFunction?.Value; }
            internal set
            {
                // Three cases: null to non-null wraps the new value; a different value drops the
                // old parameter values; the same value changes nothing and raises no event.
                bool changed = false;
                // if current is null and new is not - change it. 
                if (reportFunction == null)
                {
                    if (value != null)
                    {
                        reportFunction = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, ReportFunctionInfo>(value);
                        changed = true;
                    }
                }
                else if (reportFunction.Value != value)
                {
                    // DeleteAll marks the old values for deletion before the reference is dropped,
                    // so stale parameters of the old function are removed on save.
                    if (parameterList != null)
                    {
                        parameterList.DeleteAll();
                        parameterList = null;
                    }


                    if (value == null)
                    {
                        reportFunction = null;
                    }
                    else
                    {
                        reportFunction.Value = value;
                    }

                    changed = true;
                }

                // Builds a fresh list with one unset value per parameter of the new function;
                // nothing is fetched, so defaults from the ParameterList getter are not applied.
                if (reportFunction != null && changed)
                {
                    parameterList = new ReportTemplateParameterValueList(this, "parameterList");
                    foreach (var functionParameter in reportFunction.Value.ReportFunctionParameters)
                    {
                        var parameterValue = new ReportTemplateParameterValue("ReportTemplateParameterValue",
                            functionParameter, this);
                        // The field was set just above, so this getter returns that list without
                        // fetching.
                        ParameterList.Add(parameterValue);
                    }
                }

                if (changed)
                {
                    RaisePropertyChangeAndMarkDirty("ReportFunction");
                }
            }
        }

        public DataTable Data
        {
            get
            {
                // Never returns null to callers: an empty table is created on first read unless a
                // null was assigned through the setter.
                if (data == null)
                {
                    data = new DataTable();
                }

                return data;
            }

            set
            {
                data = value;
            }

        }

        public override string Name
        {
            get { return name; }
            set { SetProperty("Name", value); }
        }

        public bool IsOpenForcefully
        {
            get
            {
                return isOpenForcefully;
            }
            set
            {
                isOpenForcefully = value;
            }
        }

        #region Fetch

        /// <summary>
        /// Shared by both fetch paths: `reader` null means read by id from the database; otherwise
        /// build from the current reader row.
        /// </summary>
        private static ReportTemplate FetchInternal(uint id, IBelridorDataReader reader)
        {
            // This check needs to be done first
            if (DeleteManager.IsContained((ObjectType)ObjectType.ReportTemplate, id))
                return null;

            // A cached instance is returned as is; the reader row is not reapplied to it.
            var returnedObj =
                Cache.GetCache().Get(ObjectType.ReportTemplate, Convert.ToUInt32(id)) as ReportTemplate;
            if (returnedObj == null)
            {
                returnedObj = new ReportTemplate();
                // DBFetch and InitializeFromDatabase add the new object to the cache, so later
                // fetches of the same id hit the cache.
                if (reader == null)
                {
                    returnedObj.DBFetch(id);
                }
                else
                {
                    returnedObj.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(returnedObj);
        }

        internal static ReportTemplate
            CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader must be positioned on a row that has a TemplateID column.
            var id = reader.GetUInt32("TemplateID");
            return FetchInternal(id.Value, reader);
        }

        public static ReportTemplate Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static ReportTemplate Create(string name, ReportFunctionInfo function, ProjectDomainObjectBase belridorParent)
        {
            return new ReportTemplate(function, name, belridorParent);
        }

        private static uint GetFunctionIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("TemplateID").Value;
        }


        /// <summary>
        /// If the stored procedure returns no row, the object stays uninitialized and is not added
        /// to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using var dbProvider = DataAccessManager.NewProjectProvider("sel_ReportTemplate");
            dbProvider.Add("@InpTemplateID", id);
            var reader = dbProvider.ExecuteReader();
            if (reader.Read())
            {
                InitializeFromDatabase(reader);
            }
        }

        /// <summary>
        /// Walks every result set and row; the returned templates are discarded because loading
        /// them registers each one in the cache.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.BelridorException_InvalidArguments, "reader");
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        public ReadOnlyCollection<ReportTemplateParameterValue> GetReportTemplateParameterValues()
        {
            // Goes through the lazy getter, so the first call may fetch from the database.
            return ParameterList.GetContents();
        }

        public BelridorObservableReadOnlyCollection<ReportTemplateParameterValue>
            ObservableReportTemplateParameterValues
        {
            get { return ParameterList.GetObservableContents(); }
        }

        #endregion Fetch

        #region public override Methods 

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules, including the Name patterns, run before the switch; a rule that
            // fails stops the change.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case "ReportFunction":
                    {
                        var oldVal = ReportFunction;
                        ReportFunction = (ReportFunctionInfo)propertyValue;
                        return oldVal;
                    }
                case "Name":
                    {
                        var oldval = Name;
                        var val = (string)propertyValue;
                        // Returns early when the value is unchanged, so no change event is raised
                        // and the object is not marked dirty.
                        if (val == name)
                            return oldval;
                        name = val;
                        RaisePropertyChangeAndMarkDirty("Name");
                        return oldval;
                    }
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }
        #endregion public override Methods

        #region Private Methods

        #region InitializeFromDatabase

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are filled, so loading raises no property
            // changes.
            SuppressEvent = true;
            id = reader.GetUInt32("TemplateID").Value;
            var whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetInt32("SortOrder").Value;
            name = reader.GetString("TemplateName");

            var functionId = reader.GetNotNullUInt32("FunctionID");

            // Stores only the function id; ReportFunctionInfo.Fetch runs when the value is first
            // read.
            reportFunction = new ReferenceLazyLoad<uint, ReferenceInfoObjectType, ReportFunctionInfo>((uint?)functionId, ReportFunctionInfo.Fetch);
            var parentId = reader.GetNotNullUInt32("ParentID");
            var parentType = (ObjectType)(reader.GetInt32("ParentType").Value);

            // Parent types other than Project or User leave the parent set by the private
            // constructor.
            if (parentType == ObjectType.Project)
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>((uint?)parentId, Project.Fetch));
            else if (parentType == ObjectType.User)
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>((uint?)parentId, User.Fetch));

            // MarkOld makes IsDirty False and sets the ObjectState.  When an object if fetched at runtime, by default the object is in an "Old" state - not modified.
            MarkOld();
            SuppressEvent = false;
            // Cached only after MarkOld, so cached copies read from the database start unmodified.
            Cache.GetCache().Add(this);
        }
       

        #endregion InitializeFromDatabase

        protected override void DeleteDescendants()
        {
            // Reads through the lazy getter, so saved parameter values are fetched first and then
            // deleted with the template.
            ParameterList.DeleteAll();
        }

        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written; a deleted template writes nothing else.
            writer.Write(nameof(Id), Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("TemplateName", Name);
                // FunctionID is left out when there is no report function.
                if (reportFunction != null && reportFunction.Value != null)
                {
                    writer.Write("FunctionID", reportFunction.Value.Id);
                }

                writer.Write("ParentID", BelridorParent.Id);

                // DesignRevision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                // Written as the parent's ObjectType number, which InitializeFromDatabase reads
                // back to choose Project.Fetch or User.Fetch.
                writer.Write("ParentType", (int)BelridorParent.ObjectType);
            }
        }
        #endregion Private Methods
        /// <summary>
        /// Raises ProgressChanged with the same progress object the caller passed, so handlers see
        /// its later changes.
        /// </summary>
        internal void UpdateProgress(ReportProgressBase reportProgressObject)
        {
            // Push reportProgressObject for future changes made to it.
            if (ProgressChanged != null) ProgressChanged.Invoke(this, new ReportProgressChangedEventArgs(reportProgressObject));
        }
        public event EventHandler<ReportProgressChangedEventArgs> ProgressChanged;

        /// <summary>
        /// Executes the report & returns the DataTable for data binding
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable Execute()
        {
            // Returns the field, not the Data property, so it can be null when no runtime table
            // was produced and none was set before.
            ExecuteDataSet();
            return data;
        }

        /// <summary>
        /// Executes the report & returns the DataSet for external consumption
        /// </summary>
        /// <returns>DataSet</returns>
        public Dictionary<string, DataTable> ExecuteDataSet()
        {
            // Only runtime-sourced functions produce data; for other sources the previous dataset
            // and data are left unchanged and returned.
            if (ReportFunction.ReportSourceType == ReportSourceType.RuntimeReport)
            {
                dataset = RuntimeReportManager.GetReport(this);
                if (dataset.ContainsKey(ReportFunction.FunctionType.ToString()))
                {
                    // Copied so that deleting engraving rows does not alter the table kept in
                    // `dataset`.
                    data = dataset[ReportFunction.FunctionType.ToString()].Copy();
                    if (ReportFunction.FunctionType == ReportFunctionType.GenerateCustomerEnhancementOrder || ReportFunction.FunctionType == ReportFunctionType.GenerateEngravedFaceplateOrder)
                    {
                        FilterReportDataForEngraving();
                    }
                }
            }
            // Holds every table from the run, not only the one copied into `data`.
            return dataset;
        }

        /// <summary>
        /// Generate Report user interface specific data which is not required in datatable, Project level fetch
        /// </summary>
        /// <param name="applyDeviceFilter"></param>
        /// <param name="applyReportGroupByFilter"></param>
        /// <param name="areaGroups"></param>
        /// <param name="includePricing"></param>
        /// <returns></returns>
        public ProjectReportData GenerateReport(bool applyDeviceFilter = true, bool applyReportGroupByFilter = true, List<AreaGroup> areaGroups = null, bool includePricing = true)
        {
            // Returns null for functions whose source is not runtime.
            if (ReportFunction.ReportSourceType == ReportSourceType.RuntimeReport)
            {
                return ProjectReportManager.GenerateBOMReport(this, applyDeviceFilter, applyReportGroupByFilter, areaGroups, includePricing);
            }
            return null;
        }

        /// <summary>
        /// Generate Report user interface specific data which is not required in datatable, part reload
        /// </summary>
        /// <param name="projectReportData"></param>
        /// <returns></returns>
        public ProjectReportData ApplyFilters(ProjectReportData projectReportData)
        {
            // Builds a new report object on each call and filters the given data against this
            // template's parameters.
            var report = new BillOfMaterialReport(true);
            return report.ApplyFilter(this, projectReportData);
        }

        /// <summary>
        /// This function will check if the parameter valuse set are still valid in the database
        /// </summary>
        /// <param name="currentUser"></param>                
        /// <returns>
        /// Return the test for the parameter validity viz: valid, deleted or inaccessible
        /// </returns>
        public ParameterValidity CheckParameterValidity(User currentUser)
        {
            // Stops at the first problem; if any id is missing, Deleted is returned before any
            // later accessibility check.
            foreach (var templateParameterValue in GetReportTemplateParameterValues())
            {
                // Only multiple-area parameters that have a value are checked; others always pass.
                if (templateParameterValue.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.MultipleArea && (templateParameterValue.HasValueBeenSet()))
                {
                    foreach (var templateValue in templateParameterValue.GetValuesAsIds())
                    {
                        // The function type decides what kind of object each id refers to, such as
                        // a sensor, shade zone or area.
                        var domainObject = ReportFunction.FunctionType.GetDomainObject(templateValue);
                        if (domainObject == null)
                        {
                            return ParameterValidity.Deleted;
                        }
                        // Areas are checked directly for access by the current user.
                        if (domainObject.ObjectType == ObjectType.Area && (!((Area)domainObject).IsAccessibleForCurrentUser(currentUser)))
                        {
                            return ParameterValidity.Inaccessible;
                        }
                        // Other objects are checked through their nearest Area ancestor.
                        if (domainObject.ObjectType != ObjectType.Area && (!((Area)domainObject.GetAncestorObject(ObjectType.Area)).IsAccessibleForCurrentUser(currentUser)))
                        {
                            return ParameterValidity.Inaccessible;
                        }
                    }
                }
            }
            return ParameterValidity.Valid;
        }

        /// <summary>
        /// To remove non engraved faceplates and non downloaded devices while displaying the data.However actual data in the Database will remain unchanged.
        /// </summary>
        private void FilterReportDataForEngraving()
        {
            // With engraving-order splitting off, all rows are kept.
            if (ReportUtilities.ShouldSplitEngravingOrder)
            {
                // Runs backward so that deleting a row does not shift the rows still to be
                // visited.
                for (int i = data.Rows.Count - 1; i >= 0; i--)
                {
                    var row = data.Rows[i];
                    // Unboxing cast: the ControlStationID column must hold uint values.
                    var controlStation = ControlStation.Fetch((uint)row["ControlStationID"]);
                    if (ReportFunction.FunctionType == ReportFunctionType.GenerateEngravedFaceplateOrder)
                    {
                        // Faceplate orders drop a station when none of its devices supports
                        // standard personalization; a station with no devices is also dropped,
                        // because All is true for an empty set.
                        if (controlStation.ObservableControlStationDevices.All(p => !p.DeviceClassType.IsStandardPersonalizationSupported()))
                        {
                            row.Delete();
                            continue;
                        }
                    }
                    if (ReportFunction.FunctionType == ReportFunctionType.GenerateCustomerEnhancementOrder)
                    {
                        // Enhancement orders drop a station when every device supports standard
                        // personalization and its faceplate is not ordered for engraving. Example:
                        // two supported devices and not ordered, dropped; one unsupported device,
                        // kept.
                        if (controlStation.ObservableControlStationDevices.All(p => p.DeviceClassType.IsStandardPersonalizationSupported()) && !controlStation.IsFaceplateOrderedForEngraving)
                        {
                            row.Delete();
                        }
                    }
                }
                // Commits the deletions, so rows marked deleted leave the table and the row count
                // is final.
                data.AcceptChanges();
            }
        }
    }

    /// <summary>
    /// Carries a report progress object to ProgressChanged handlers; it keeps the reference passed
    /// in.
    /// </summary>
    public class ReportProgressChangedEventArgs : EventArgs
    {
        private readonly ReportProgressBase changedObject;

        internal ReportProgressChangedEventArgs(ReportProgressBase reportProgressObject)
        {
            changedObject = reportProgressObject;
        }

        public ReportProgressBase ChangedObject
        {
            get { return changedObject; }
        }
    }

    public static class ReportFunctionTypeExtensions
    {
        /// <summary>
        /// Resolves a selected id to its domain object for validity checks; the function type
        /// decides which fetch is used.
        /// </summary>
        public static DomainObjectBase GetDomainObject(this ReportFunctionType reportFunctionType, uint id)
        {
            switch (reportFunctionType)
            {
                case ReportFunctionType.IntensityMonitor:
                    {
                        return SensorBase.FetchItem(id);
                    }
                case ReportFunctionType.ShadeZonePosition:
                case ReportFunctionType.ShadeZoneSystemStatusReport:
                    {
                        // The fetched zone is cast to ShadeZone, so the id must refer to a shade
                        // zone.
                        return (ShadeZone)Zone.Fetch(id);
                    }
                default:
                    {
                        // All other function types treat the id as an Area id.
                        return Area.Fetch(id);
                    }
            }
        }
    }

}
