/*
 * Loads desktop and server hardware model rows from the model-info database into one DataTable per
 * model info id, caches them, and turns single rows into DesktopModelSolution or
 * ServerModelSolution objects. One shared instance holds two caches keyed by model info id, the
 * raw tables from GetDesktopServerInfo and the filtered tables from GetFilteredDesktopServerInfo,
 * plus two visibility flags computed once from the current project and user. The filtered tables
 * feed the model number and type lists offered to a user. GetDesktopModelSolution and
 * GetServerModelSolution take the current choice and the one property that changed, then return
 * the first row that matches the new value together with the kept values. Clear drops every cache
 * and both flags, and until it is called, later changes to the project or user are not picked up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class DesktopServerCalculator
    {
        /// <summary>
        /// Created on first read of Instance and then shared by every caller, so all callers see
        /// the same caches.
        /// </summary>
        private static DesktopServerCalculator instance;
        /// <summary>
        /// Null means not yet computed: the property fills it on first read and Clear sets it back
        /// to null.
        /// </summary>
        private bool? shouldIncludeDesktopBelridorModels;
        private bool? shouldIncludeServerBelridorModels;
        private const string desktopServerInfoIdColumnName = "DESKTOPSERVERMODELID";
        private const string modelNumberColumnName = "MODELNUMBER";
        private const string descriptionVisualIdColumnName = "DESCRIPTIONVISUALID";
        private const string descriptionStringIdColumnName = "DESCRIPTIONSTRINGID";
        private const string descriptionStringKeyColumnName = "DESCRIPTIONSTRINGKEY";
        private const string typeColumnName = "TYPE";
        private const string byOthersColumnName = "ISTHIRDPARTY";
        private const string virtualServerColumnName = "VIRTUALSERVER";
        private const string highReliabilityServerColumnName = "HIGHRELIABILITYSERVER";
        private const string includeAccessoriesColumnName = "INCLUDEACCESSORIES";
        private const string cutSheetInfoColumnName = "CUTSHEETINFO";
        /// <summary>
        /// Default row ids for GetDefaultModelSolution, compared against the DESKTOPSERVERMODELID
        /// column of the desktop and server tables.
        /// </summary>
        private const uint defaultDesktopModelId = 3;
        private const uint defaultServerModelId = 11;
        /// <summary>
        /// Model info ids passed as MODELINFOID to the stored procedure. The generic methods pick
        /// the server id when T is ServerType and the desktop id for any other T.
        /// </summary>
        private const uint desktopModelInfoId = 2613;
        private const uint serverModelInfoId = 2614;
        
        /// <summary>
        /// Unfiltered tables, each filled once per model info id by GetDesktopServerInfo and
        /// emptied only by Clear.
        /// </summary>
        private Dictionary<uint, DataTable> desktopServerInfoDataTable = new Dictionary<uint, DataTable>();
        /// <summary>
        /// Filtered tables, each added the first time GetFilteredDesktopServerInfo runs for a model
        /// info id. It is not keyed by the include flag, so the flag in force at that first call
        /// decides the cached content until Clear.
        /// </summary>
        private Dictionary<uint, DataTable> filteredDesktopServerInfoDataTable = new Dictionary<uint, DataTable>();
        
        private static object syncObject = new object();
        
        #region Constructors
        private DesktopServerCalculator()
        {
        }

        /// <summary>
        /// Double-checked creation. The outer test skips the lock once the instance exists, and the
        /// inner test stops two threads that both saw null from building two instances.
        /// </summary>
        public static DesktopServerCalculator Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncObject)
                    {
                        if (instance == null)
                        {
                            instance = new DesktopServerCalculator();
                        }
                    }
                }

                return instance;
            }
        }
        #endregion Constructors

        #region Properties
        public bool ShouldIncludeDesktopBelridorModels
        {
            get
            {
                // Computed on first read only. The result stays fixed until Clear, even if the
                // project's country or demo state changes later.
                if (this.shouldIncludeDesktopBelridorModels == null)
                {
                    Project project = Project.Fetch();
                    // True when the project's location country id equals 1 or the project is a
                    // demo project.
                    this.shouldIncludeDesktopBelridorModels = project.SelectedState.LocationCountry.Id == 1 || project.IsDemoProject;
                }
                return (bool)this.shouldIncludeDesktopBelridorModels;
            }
        }
        
        public bool ShouldIncludeServerBelridorModels
        {
            get
            {
                if (this.shouldIncludeServerBelridorModels == null)
                {
                    Project project = Project.Fetch();
                    ChannelTypes channelTypes = UserManager.Instance.GetCurrentUser().ChannelTypes;
                    // The same country-or-demo rule as the desktop flag, but forced to false when
                    // the current user's channel types report IsOnlyViveChannel as true.
                    this.shouldIncludeServerBelridorModels = (project.SelectedState.LocationCountry.Id == 1 || project.IsDemoProject) && channelTypes.IsOnlyViveChannel() == false;
                }
                return (bool)this.shouldIncludeServerBelridorModels;
            }
        }
        #endregion Properties

        #region Private Methods
        /// <summary>
        /// Returns the cached table for a model info id, loading it on first use. Later calls for
        /// the same id return the same DataTable object without another database call, and an empty
        /// result is cached too.
        /// </summary>
        private DataTable GetDesktopServerInfo(uint modelInfoId)
        {
            if (!desktopServerInfoDataTable.ContainsKey(modelInfoId))
            {
                // Create the Schema
                DataTable dt = new DataTable();
                // The schema is declared before loading so that the Field<int> and Field<string>
                // reads elsewhere in this class find these exact column types. The flag columns
                // hold integers that the code treats as 0 for false and nonzero for true.
                dt.Columns.Add(desktopServerInfoIdColumnName, typeof(int));
                dt.Columns.Add(modelNumberColumnName, typeof(string));
                dt.Columns.Add(descriptionVisualIdColumnName, typeof(int));
                dt.Columns.Add(descriptionStringIdColumnName, typeof(int));
                dt.Columns.Add(descriptionStringKeyColumnName, typeof(string));
                dt.Columns.Add(typeColumnName, typeof(int));
                dt.Columns.Add(byOthersColumnName, typeof(int));
                dt.Columns.Add(virtualServerColumnName, typeof(int));
                dt.Columns.Add(highReliabilityServerColumnName, typeof(int));
                dt.Columns.Add(includeAccessoriesColumnName, typeof(int));
                dt.Columns.Add(cutSheetInfoColumnName, typeof(string));

                // Get Belridor Model Collection
                using (IDBProvider instance = DataAccessManager.NewModelInfoDataSetProvider("SEL_DESKTOPSERVERINFO"))
                {
                    Dictionary<string, object> prefDictionary = new Dictionary<string, object>();
                    // The uint id is passed to the stored procedure as an int parameter.
                    prefDictionary.Add("MODELINFOID", (int) modelInfoId);
                    instance.LoadDataTable(dt, prefDictionary);
                }

                // The table is cached only after a successful load, so a load that throws leaves
                // no entry and the next call tries again.
                desktopServerInfoDataTable.Add(modelInfoId, dt);
            }
            
            return desktopServerInfoDataTable[modelInfoId];
        }
        
        /// <summary>
        /// Copies one row into a desktop solution, turning the integer third-party flag into a bool
        /// (0 gives false, any other value gives true). ISTHIRDPARTY is read as a non-nullable int
        /// here, so the row must hold a value in that column.
        /// </summary>
        private DesktopModelSolution CreateDesktopModelSolution(DataRow selectedModel, uint modelInfoId)
        {
            return new DesktopModelSolution()
            {
                DesktopServerInfoId = selectedModel.Field<int>(desktopServerInfoIdColumnName),
                DesktopType = (DesktopType)selectedModel.Field<int>(typeColumnName),
                ByOthers = Convert.ToBoolean(selectedModel.Field<int>(byOthersColumnName)),
                ModelNumber = selectedModel.Field<string>(modelNumberColumnName),
                DescriptionStringKey = selectedModel.GetNotNullI18NStringKey(descriptionStringKeyColumnName, descriptionStringIdColumnName),
                ModelInfoId = modelInfoId
            };
        }

        /// <summary>
        /// Copies one row into a server solution. Each of the three option flags is read as a
        /// nullable int, and null is treated as 0, so a null VIRTUALSERVER gives VirtualServer
        /// false.
        /// </summary>
        private ServerModelSolution CreateServerModelSolution(DataRow selectedModel, uint modelInfoId)
        {
            return new ServerModelSolution()
            {
                DesktopServerInfoId = selectedModel.Field<int>(desktopServerInfoIdColumnName),
                ServerType = (ServerType)selectedModel.Field<int>(typeColumnName),
                VirtualServer = Convert.ToBoolean(selectedModel.Field<int?>(virtualServerColumnName) ?? 0),
                HighReliabilityServer = Convert.ToBoolean(selectedModel.Field<int?>(highReliabilityServerColumnName) ?? 0),
                IncludeAccessories = Convert.ToBoolean(selectedModel.Field<int?>(includeAccessoriesColumnName) ?? 0),
                ModelNumber = selectedModel.Field<string>(modelNumberColumnName),
                DescriptionStringKey = selectedModel.GetNotNullI18NStringKey(descriptionStringKeyColumnName, descriptionStringIdColumnName),
                CutSheetInfo = selectedModel.Field<string>(cutSheetInfoColumnName),
                ModelInfoId = modelInfoId
            };
        }
        #endregion Private Methods

        #region Public Methods
        public ReadOnlyCollection<string> GetFilteredModelNumbers<T>(Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType enclosureType)
        {
            // A T of ServerType selects the server flag and table, and any other T selects the
            // desktop ones.
            var shouldIncludeBelridorModels = typeof(T) == typeof(ServerType) ? ShouldIncludeServerBelridorModels : ShouldIncludeDesktopBelridorModels;
            var internalModelInfoId = typeof(T) == typeof(ServerType) ? serverModelInfoId : desktopModelInfoId;

            // Returns distinct model numbers in the row order of the filtered table, so hidden
            // rows never show up in the list.
            return GetFilteredDesktopServerInfo(internalModelInfoId, shouldIncludeBelridorModels)
                .AsEnumerable()
                .Select(desktop => desktop.Field<string>(modelNumberColumnName))
                .Distinct()
                .ToList()
                .AsReadOnly();
        }

        /// <summary>
        /// Same selection as GetFilteredModelNumbers, but it projects the TYPE column through
        /// Field&lt;T&gt; and keeps each type value once, in first-seen order.
        /// </summary>
        public ReadOnlyCollection<T> GetFilteredTypes<T>(Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType enclosureType)
        {
            var internalModelInfoId = typeof(T) == typeof(ServerType) ? serverModelInfoId : desktopModelInfoId;
            var shouldIncludeBelridorModels = typeof(T) == typeof(ServerType) ? ShouldIncludeServerBelridorModels : ShouldIncludeDesktopBelridorModels;

            return GetFilteredDesktopServerInfo(internalModelInfoId, shouldIncludeBelridorModels)
                .AsEnumerable()
                .Select(desktop => desktop.Field<T>(typeColumnName))
                .Distinct()
                .ToList()
                .AsReadOnly();
        }

        public HardwareModelSolution GetDefaultModelSolution<T>(Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType enclosureType)
        {
            // For example, a T of ServerType looks up the row whose DESKTOPSERVERMODELID is 11,
            // and any other T looks up row 3.
            uint defaultModelId = (uint) (typeof(T) == typeof(ServerType) ? defaultServerModelId : defaultDesktopModelId);
            return GetModelSolution<T>(defaultModelId, enclosureType);
        }
        
        /// <summary>
        /// Reads the table for the current solution's ModelInfoId, not the filtered one. It keeps
        /// the unchanged option and matches the changed one. First throws InvalidOperationException
        /// when no row matches, and a ChangedProperty other than the three handled leaves
        /// selectedModel null, so an empty DesktopModelSolution with default values is returned.
        /// </summary>
        public DesktopModelSolution GetDesktopModelSolution(DesktopServerPropertyChangeArguments drivingProperty,
            DesktopModelSolution desktopModelSolution)
        {
            DataTable desktopServerInfo = GetDesktopServerInfo(desktopModelSolution.ModelInfoId);
            DataRow selectedModel = null;
            DesktopModelSolution newModel = new DesktopModelSolution();

            switch (drivingProperty.ChangedProperty)
            {
                case DesktopServerProperty.Type:
                    // Type change: keeps the current ByOthers. For example, if ByOthers is false
                    // and the new type is 2, this takes the first row with ISTHIRDPARTY 0 and TYPE
                    // 2. The HasValue test skips rows whose flag is null before the non-nullable
                    // read.
                    selectedModel = desktopServerInfo.AsEnumerable().First(desktop =>
                        desktop.Field<int?>(byOthersColumnName).HasValue &&
                        Convert.ToBoolean(desktop.Field<int>(byOthersColumnName)) == desktopModelSolution.ByOthers &&
                        desktop.Field<int>(typeColumnName) == (int)drivingProperty.NewValueForChangedProperty);
                    break;

                case DesktopServerProperty.ByOthers:
                    // Third-party change: keeps the current DesktopType and expects
                    // NewValueForChangedProperty to be a boxed bool.
                    selectedModel = desktopServerInfo.AsEnumerable().First(desktop =>
                        desktop.Field<int?>(byOthersColumnName).HasValue &&
                        Convert.ToBoolean(desktop.Field<int>(byOthersColumnName)) ==
                        (bool)drivingProperty.NewValueForChangedProperty &&
                        desktop.Field<int>(typeColumnName) == (int)desktopModelSolution.DesktopType);
                    break;

                case DesktopServerProperty.ModelNumber:
                    // Model number change: the new value is turned into a string and compared
                    // exactly against MODELNUMBER.
                    selectedModel = desktopServerInfo.AsEnumerable()
                        .First(desktop => desktop.Field<string>(
                            modelNumberColumnName) ==
                                          drivingProperty.NewValueForChangedProperty.ToString());
                    break;
            }

            if (selectedModel != null)
            {
                newModel = CreateDesktopModelSolution(selectedModel, desktopModelInfoId);
            }
            
            return newModel;
        }

        /// <summary>
        /// Server counterpart of GetDesktopModelSolution, reading the table for the current
        /// solution's ModelInfoId. Each case keeps some current options, matches the changed one,
        /// and takes the first matching row. Unhandled properties return an empty
        /// ServerModelSolution.
        /// </summary>
        public HardwareModelSolution GetServerModelSolution(DesktopServerPropertyChangeArguments drivingProperty,
            ServerModelSolution serverModelSolution)
        {
            DataTable serverInfo = GetDesktopServerInfo(serverModelSolution.ModelInfoId);
            DataRow selectedModel = null;
            ServerModelSolution newModel = new ServerModelSolution();

            switch (drivingProperty.ChangedProperty)
            {
                case DesktopServerProperty.Type:
                    ServerType selectedType = (ServerType)drivingProperty.NewValueForChangedProperty;
                    // The extra filter depends on the new type. ByOthers needs a non-virtual row,
                    // Tower needs a non-high-reliability row, and every other type needs a
                    // non-high-reliability row that includes accessories. The .Value reads throw
                    // if a row checked before the match has null in that column.
                    if (selectedType == ServerType.ByOthers)
                    {
                        selectedModel = serverInfo
                            .AsEnumerable()
                            .First(server =>
                                server.Field<int>(typeColumnName) == Convert.ToInt32(selectedType) &&
                                server.Field<int?>(virtualServerColumnName).Value == 0);
                    }
                    else if (selectedType == ServerType.Tower)
                    {
                        selectedModel = serverInfo
                            .AsEnumerable()
                            .First(server =>
                                server.Field<int>(typeColumnName) == Convert.ToInt32(selectedType) &&
                                server.Field<int?>(highReliabilityServerColumnName).Value == 0);
                    }
                    else
                    {
                        selectedModel = serverInfo
                            .AsEnumerable()
                            .First(server =>
                                (server.Field<int>(typeColumnName) == Convert.ToInt32(selectedType))
                                && (server.Field<int?>(highReliabilityServerColumnName).Value == 0)
                                && (server.Field<int?>(includeAccessoriesColumnName).Value == 1));
                    }

                    break;

                case DesktopServerProperty.VirtualServer:
                    // Keeps only the current ServerType, so the high-reliability and accessory
                    // options come from whichever matching row comes first.
                    selectedModel = serverInfo.AsEnumerable().First(server =>
                        server.Field<int>(typeColumnName) == Convert.ToInt32(serverModelSolution.ServerType) &&
                        Convert.ToBoolean(server.Field<int?>(virtualServerColumnName).Value) ==
                        (bool)drivingProperty.NewValueForChangedProperty);
                    break;

                case DesktopServerProperty.HighReliabilityServer:
                    // Keeps the current type and IncludeAccessories. Rows whose accessory flag is
                    // null fail the HasValue test and are skipped.
                    selectedModel = serverInfo.AsEnumerable().First(server =>
                        server.Field<int>(typeColumnName) == Convert.ToInt32(serverModelSolution.ServerType) &&
                        Convert.ToBoolean(server.Field<int?>(highReliabilityServerColumnName).Value) ==
                        (bool)drivingProperty.NewValueForChangedProperty &&
                        (server.Field<int?>(includeAccessoriesColumnName)).HasValue &&
                        Convert.ToBoolean((server.Field<int?>(includeAccessoriesColumnName))) ==
                        serverModelSolution.IncludeAccessories
                    );
                    break;

                case DesktopServerProperty.IncludeAccessories:
                    // Keeps the current type and HighReliabilityServer. Here Convert.ToBoolean
                    // receives a boxed nullable int, and a null flag converts to false instead of
                    // throwing.
                    selectedModel = serverInfo.AsEnumerable().First(server =>
                        server.Field<int>(typeColumnName) == (int)serverModelSolution.ServerType &&
                        Convert.ToBoolean(server.Field<int?>(highReliabilityServerColumnName)) ==
                        serverModelSolution.HighReliabilityServer &&
                        Convert.ToBoolean(server.Field<int?>(includeAccessoriesColumnName)) ==
                        (bool)drivingProperty.NewValueForChangedProperty
                    );
                    break;

                case DesktopServerProperty.ModelNumber:
                    selectedModel = serverInfo
                        .AsEnumerable()
                        .First(server => server.Field<string>(
                            modelNumberColumnName) ==
                            drivingProperty.NewValueForChangedProperty.ToString());
                    break;
            }

            if (selectedModel != null)
            {
                // Unlike the desktop path, the result carries the input solution's ModelInfoId.
                newModel = CreateServerModelSolution(selectedModel, serverModelSolution.ModelInfoId);
            }

            return newModel;
        }
        
        /// <summary>
        /// Finds a row by its DESKTOPSERVERMODELID in the unfiltered table, so rows hidden from the
        /// filtered lists can still be resolved by id. The table is chosen by testing T against
        /// ServerType, but the result type is chosen by testing T against DesktopType.
        /// </summary>
        public HardwareModelSolution GetModelSolution<T>(uint desktopServerInfoId, Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType enclosureType)
        {
            uint modelInfoId = typeof(T) == typeof(ServerType) ? serverModelInfoId : desktopModelInfoId;
            DataRow selectedModel = GetDesktopServerInfo(modelInfoId).AsEnumerable().FirstOrDefault(desktop =>
                    desktop.Field<int>(desktopServerInfoIdColumnName) == desktopServerInfoId);
            
            return typeof(T) == typeof(DesktopType)
                ? (HardwareModelSolution)this.CreateDesktopModelSolution(selectedModel, modelInfoId)
                : this.CreateServerModelSolution(selectedModel, modelInfoId);
        }

        /// <summary>
        /// When the include flag is false, removes every row whose ISTHIRDPARTY is 0, leaving only
        /// third-party rows. When it is true, the loaded table is cached unchanged.
        /// </summary>
        private DataTable GetFilteredDesktopServerInfo(uint modelInfoId, bool shouldIncludeBelridorModels)
        {
            if (!filteredDesktopServerInfoDataTable.ContainsKey(modelInfoId))
            {
                var filteredDesktopServer = GetDesktopServerInfo(modelInfoId).Copy();

                if (!shouldIncludeBelridorModels)
                {
                    foreach (DataRow thirdPartyOnlyModels in filteredDesktopServer.Rows)
                    {
                        if ((int)thirdPartyOnlyModels[byOthersColumnName] == 0)
                        {
                            thirdPartyOnlyModels.Delete();
                        }
                    }

                    // Commits the deletions so that rows marked deleted leave the Rows collection
                    // and are no longer seen by AsEnumerable.
                    filteredDesktopServer.AcceptChanges();
                }
                
                filteredDesktopServerInfoDataTable.Add(modelInfoId, filteredDesktopServer);
            }
            
            return filteredDesktopServerInfoDataTable[modelInfoId];
        }

        /// <summary>
        /// Collects one PMSServerInfo per model info id in the family category, in the order the
        /// controller returns them. Obsolete ids are skipped unless includeObsolete is true, and
        /// ids whose table is empty are left out.
        /// </summary>
        public List<PMSServerInfo> GetPMSModels(uint familyCategoryInfoListId, bool includeObsolete = false)
        {
            var models = new List<PMSServerInfo>();
            IList<uint> modelInfoIds = ModelInfoController.GetController().GetAllModelInfosFromFamilyCategoryInfo(familyCategoryInfoListId);
            foreach (var modelinfoId in modelInfoIds)
            {
                if (includeObsolete || !ModelInfoController.GetController().GetModelInfo(modelinfoId).IsObsolete)
                {
                    PMSServerInfo model = GetPMSServerInfo(modelinfoId);
                    if (model != null)
                    {
                        models.Add(model);
                    }
                }
            }

            return models;
        }

        public PMSServerInfo GetPMSServerInfo(uint modelInfoId)
        {
            // Only the first row of the id's table is used, and null comes back when the table has
            // no rows. Either way the table stays cached.
            var selectedModel = GetDesktopServerInfo(modelInfoId).AsEnumerable().FirstOrDefault();
            if (selectedModel == null)
                return null;
            
            return new PMSServerInfo()
            {
                ModelInfoId = modelInfoId,
                ModelNumber = selectedModel.Field<string>(modelNumberColumnName),
                PMSServerType = (PMSServerType)selectedModel.Field<int>(typeColumnName),
                CutSheetInfo = selectedModel.Field<string>(cutSheetInfoColumnName)
            };
        }

        /// <summary>
        /// Clears all cached data
        /// </summary>
        public void Clear()
        {
            desktopServerInfoDataTable.Clear();
            filteredDesktopServerInfoDataTable.Clear();
            // Resetting the flags to null makes the next read of each property fetch the project
            // and user again.
            shouldIncludeServerBelridorModels = null;
            shouldIncludeDesktopBelridorModels = null;
        }
        #endregion Public Methods
    }
}
