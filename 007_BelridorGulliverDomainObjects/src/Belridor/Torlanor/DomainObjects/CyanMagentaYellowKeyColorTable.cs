/*
 * Models one CMYK color table owned by an enclosure device, holding an ordered list of rows and a
 * stored row count. Loading goes through FetchInternal, which skips deleted ids, reuses cached
 * instances and otherwise builds one from a database reader or a fresh query.
 * InitializeFromDatabase fills fields with events suppressed and then adds the table to the cache.
 * The row list is created lazily on first access, and from then on every collection change
 * rewrites NumberOfRows. Row add and move requests go through command objects, and the internal
 * overrides apply them to the row list.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class CyanMagentaYellowKeyColorTable : ProjectDomainObjectBase
    {
        /// <summary>
        /// Persisted row count, kept in step with the row list by the CollectionChanged handler
        /// once the list has been loaded.
        /// </summary>
        private int numberOfRows;
        private CyanMagentaYellowKeyColorTableRowList childCyanMagentaYellowKeyColorTableRows;

        public int NumberOfRows
        {
            get => numberOfRows;
            // The setter always raises the change and marks the table dirty, even when the value
            // is unchanged, which is why database loading writes the field directly instead.
            private set { numberOfRows = value; RaisePropertyChangeAndMarkDirty(nameof(NumberOfRows)); }
        }

        #region Child Operations
                
        /// <summary>
        /// Lazily creates and fetches the row list on first access, so tables that are never opened
        /// don't query their rows.
        /// </summary>
        private CyanMagentaYellowKeyColorTableRowList ChildCyanMagentaYellowKeyColorTableRows
        {
            get
            {
                if (childCyanMagentaYellowKeyColorTableRows == null)
                {
                    childCyanMagentaYellowKeyColorTableRows = new CyanMagentaYellowKeyColorTableRowList(this,
                        nameof(ChildCyanMagentaYellowKeyColorTableRows));
                    childCyanMagentaYellowKeyColorTableRows.Fetch();

                    // The handler is attached only after Fetch, so loading the stored rows doesn't
                    // rewrite NumberOfRows or mark the table dirty. Reading the observable
                    // contents here re-enters this getter, but the field is already set, so it
                    // returns at once instead of recursing.
                    ObservableCyanMagentaYellowKeyColorTableRows.CollectionChanged +=
                        ObservableCyanMagentaYellowKeyColorTableRows_CollectionChanged;
                }
                return childCyanMagentaYellowKeyColorTableRows;
            }
        }

        private void ObservableCyanMagentaYellowKeyColorTableRows_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any add, insert, move or removal resets the count to the live row total, for example
            // inserting a fourth row sets NumberOfRows to 4.
            NumberOfRows = ObservableCyanMagentaYellowKeyColorTableRows.Count;
        }

        #endregion

        #region Constructors

        private CyanMagentaYellowKeyColorTable()
        {
            ObjectType = ObjectType.CyanMagentaYellowKeyColorTable;
        }

        private CyanMagentaYellowKeyColorTable(string name, DomainDeviceBase belridorParent)
            : base(ObjectType.CyanMagentaYellowKeyColorTable, name, belridorParent)
        {
        }

        #endregion Constructors

        #region Factory Methods
        
        /// <summary>
        /// Resolution order: an id queued for deletion yields null, a cached instance is reused,
        /// and otherwise a new instance is filled from the given reader or, with no reader, from
        /// its own query.
        /// </summary>
        private static CyanMagentaYellowKeyColorTable FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.CyanMagentaYellowKeyColorTable, id))
            {
                return null;
            }

            if (Cache.GetCache().Get(ObjectType.CyanMagentaYellowKeyColorTable, id) is not CyanMagentaYellowKeyColorTable cachedCyanMagentaYellowKeyColorTable)
            {
                // The parameterless constructor only sets ObjectType; all other state comes from
                // DBFetch or InitializeFromDatabase below.
                cachedCyanMagentaYellowKeyColorTable = new CyanMagentaYellowKeyColorTable();

                if (reader == null)
                {
                    // If the query returns no row, this instance stays uninitialized and never
                    // reaches the cache, yet it is still passed to ValidateAndReturn.
                    cachedCyanMagentaYellowKeyColorTable.DBFetch(id);
                }
                else
                {
                    cachedCyanMagentaYellowKeyColorTable.InitializeFromDatabase(reader);
                }
            }
            
            return ValidateAndReturn(cachedCyanMagentaYellowKeyColorTable);
        }
        
        internal static CyanMagentaYellowKeyColorTable Create(string name, DomainDeviceBase belridorParent)
        {
            return new CyanMagentaYellowKeyColorTable(name, belridorParent);
        }

        /// <summary>
        /// The id is read from the current reader row first, so a table already in the cache is
        /// returned as is and the rest of the row is ignored.
        /// </summary>
        internal static CyanMagentaYellowKeyColorTable CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            var id = GetCyanMagentaYellowKeyColorTableIdFromReader(reader);

            return FetchInternal(id, reader);
        }

        public static CyanMagentaYellowKeyColorTable Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetCyanMagentaYellowKeyColorTableIdFromReader(IBelridorDataReader reader) =>
            (uint)reader.GetUInt32("CmykColorTableID")!;

        #endregion

        #region DBFetch

        /// <summary>
        /// Queries a single table by id; only the first row read is used.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_CmykColorTable");
            
            dbProvider.Add("@InpCmykColorTableID", id);

            IBelridorDataReader reader = dbProvider.ExecuteReader();

            if (reader.Read())
            {
                InitializeFromDatabase(reader);
            }
            
            
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            //All property initialization should be done while the event is suppressed to prevent the product datastore
            //being marked dirty and a save being prompted when loading the project.
            SuppressEvent = true;

            // Everything below is assigned to backing fields rather than properties, so no change
            // or dirty notifications fire while the stored state is restored.
            id = GetCyanMagentaYellowKeyColorTableIdFromReader(reader);
            uint where_usedid = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(where_usedid);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            numberOfRows = reader.GetNotNullInt32("NumberOfRows");
            // The parent enclosure device is kept as a lazy reference and fetched through
            // EnclosureDevice.Fetch only when first needed.
            var parentId = reader.GetUInt32("ParentEnclosureDeviceID");
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId,
                EnclosureDevice.Fetch));
            
            MarkOld();//Set all new IDomainObject properties to Valid with an Undirty DomainState
            SuppressEvent = false;
            
            // The table is cached only after it is fully initialized and marked clean, so later
            // fetches of the same id get this complete instance.
            Cache.GetCache().Add(this);
        }

        #endregion DBFetch
        
        #region Delete
        
        /// <summary>
        /// Deletes all rows through the row list; because the getter builds the list on demand,
        /// this may first load the rows from the database.
        /// </summary>
        protected override void DeleteDescendants()
        {
            if (ChildCyanMagentaYellowKeyColorTableRows != null)
            {
                // Detaching the count handler first means row removals during DeleteAll don't
                // write NumberOfRows back onto a table that is itself being deleted.
                ObservableCyanMagentaYellowKeyColorTableRows.CollectionChanged -= ObservableCyanMagentaYellowKeyColorTableRows_CollectionChanged;
                ChildCyanMagentaYellowKeyColorTableRows.DeleteAll();
            }
            else
            {
                DeleteManager.AllDescendantsDeleted = false;
            }
        }
        
        #endregion Delete

        #region Copy
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            var targetEntity = (CyanMagentaYellowKeyColorTable)target;
            // The row count is copied before the rows themselves; the loop pairs rows by position,
            // so the target must already hold at least as many rows as this table.
            targetEntity.NumberOfRows = NumberOfRows;
            for (int i = 0; i < ObservableCyanMagentaYellowKeyColorTableRows.Count; ++i)
            {
                ObservableCyanMagentaYellowKeyColorTableRows[i].CopySingleChildProperty(targetEntity.ObservableCyanMagentaYellowKeyColorTableRows[i]);
            }
        }
        #endregion Copy

        #region Transfer
        
        public override void CompileProcessorsToTransferTo()
        {
            // Under the product-type check this table is mapped to transfer by its own id;
            // otherwise the base class works out the target processors.
            if (TorlanorConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }
        #endregion

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business-rule pre-validation sees the proposed value before the base class applies
            // it.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        #region AddNew

        /// <summary>
        /// Only rows are valid children of a color table; any other child type throws the "not
        /// defined in configuration" error. The same holds for the overloads below.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            return childObjectType switch
            {
                ObjectType.CyanMagentaYellowKeyColorTableRow => ChildCyanMagentaYellowKeyColorTableRows.AddNew(),
                _ => throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_AddNewChildNotDefinedInConfiguration, typeof(CyanMagentaYellowKeyColorTable).ToString())
            };
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            return childObjectType switch
            {
                ObjectType.CyanMagentaYellowKeyColorTableRow => ChildCyanMagentaYellowKeyColorTableRows.AddNew(name),
                _ => throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_AddNewChildNotDefinedInConfiguration, typeof(CyanMagentaYellowKeyColorTable).ToString())
            };
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            return childObjectType switch
            {
                ObjectType.CyanMagentaYellowKeyColorTableRow => ChildCyanMagentaYellowKeyColorTableRows.InsertNew(index),
                _ => throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_AddNewChildNotDefinedInConfiguration, typeof(CyanMagentaYellowKeyColorTable).ToString())
            };
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            return childObjectType switch
            {
                ObjectType.CyanMagentaYellowKeyColorTableRow => ChildCyanMagentaYellowKeyColorTableRows.InsertNew(index, name),
                _ => throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_AddNewChildNotDefinedInConfiguration, typeof(CyanMagentaYellowKeyColorTable).ToString())
            };
        }
 
        public CyanMagentaYellowKeyColorTableRow GetChildCyanMagentaYellowKeyColorTableRow(int index)
        {
            CyanMagentaYellowKeyColorTableRow returnObject = null;
            // Out-of-range requests return null instead of throwing: with 3 rows, index 3 or -1
            // both give null.
            if (index >= 0 && ChildCyanMagentaYellowKeyColorTableRows.Count > index)
            {
                returnObject = ChildCyanMagentaYellowKeyColorTableRows[index];
            }
            return returnObject;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<CyanMagentaYellowKeyColorTableRow> GetChildCyanMagentaYellowKeyColorTableRows()
        {
            // Returns a read-only view, so callers can't add or remove rows around the commands
            // and the count handler.
            return ChildCyanMagentaYellowKeyColorTableRows.GetContents();
        }

        public BelridorObservableReadOnlyCollection<CyanMagentaYellowKeyColorTableRow> ObservableCyanMagentaYellowKeyColorTableRows => ChildCyanMagentaYellowKeyColorTableRows.GetObservableContents();

        public CyanMagentaYellowKeyColorTableRow AddNewCyanMagentaYellowKeyColorTableRow()
        {
            // The command's result is cast back to this table type, and the last row is returned
            // because AddNew appends.
            ICommand command = new AddNewChildCommand(this, ObjectType.CyanMagentaYellowKeyColorTableRow);
            CyanMagentaYellowKeyColorTable newChild = (CyanMagentaYellowKeyColorTable)command.Execute();
            return newChild.ChildCyanMagentaYellowKeyColorTableRows[newChild.ChildCyanMagentaYellowKeyColorTableRows.Count - 1];
        }

        public CyanMagentaYellowKeyColorTableRow AddNewCyanMagentaYellowKeyColorTableRow(string name)
        {
            ICommand command = new AddNewChildCommand(this, ObjectType.CyanMagentaYellowKeyColorTableRow, name);
            CyanMagentaYellowKeyColorTable newChild = (CyanMagentaYellowKeyColorTable)command.Execute();
            return newChild.ChildCyanMagentaYellowKeyColorTableRows[newChild.ChildCyanMagentaYellowKeyColorTableRows.Count - 1];
        }

        public CyanMagentaYellowKeyColorTableRow AddNewCyanMagentaYellowKeyColorTableRow(int index)
        {
            // With an index, the new row is read back at that index, where InsertNew placed it.
            ICommand command = new AddNewChildCommand(this, ObjectType.CyanMagentaYellowKeyColorTableRow, index);
            CyanMagentaYellowKeyColorTable newChild = (CyanMagentaYellowKeyColorTable)command.Execute();
            return newChild.ChildCyanMagentaYellowKeyColorTableRows[index];
        }

        public CyanMagentaYellowKeyColorTableRow AddNewCyanMagentaYellowKeyColorTableRow(int index, string name)
        {
            // This command overload takes the name before the index, unlike the method's own
            // parameter order.
            ICommand command = new AddNewChildCommand(this, ObjectType.CyanMagentaYellowKeyColorTableRow, name, index);
            CyanMagentaYellowKeyColorTable newChild = (CyanMagentaYellowKeyColorTable)command.Execute();
            return newChild.ChildCyanMagentaYellowKeyColorTableRows[index];
        }

        #endregion AddNew

        #region MoveChild

        /// <summary>
        /// The move itself is carried out by the command; MoveChildInternal below is the step that
        /// attaches the row to this table's list.
        /// </summary>
        public void MoveCyanMagentaYellowKeyColorTableRow(CyanMagentaYellowKeyColorTableRow child)
        {
            ICommand command = new MoveChildCommand(this, child);
            command.Execute();
        }

        #endregion MoveChild

        #region Write

        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            // A deleted table writes only its Id, which is enough to identify the record; all
            // other fields are skipped.
            if (IsDeleted) return;

            writer.Write("WhereUsedId", GetWhereUsedId());

            // The template ids are refreshed from the parent before being written, so the stored
            // template fields match the current parent.
            SetTemplateIDBasedOnParent();

            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            writer.Write("ObjectType", (ushort)ObjectType);
            // The parent id and parent type are taken from the live parent object rather than from
            // anything cached on this table.
            writer.Write("ParentEnclosureDeviceID", BelridorParent.Id);
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
            // The design revision is always written as 1.
            ushort designRevision = 0x0001;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            writer.Write("Name", Name);
            writer.Write("NumberOfRows", NumberOfRows);
        }

        #endregion Write

        #region MoveChildInternal

        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.CyanMagentaYellowKeyColorTableRow:
                    // Without an index, a moved row is appended at the end of the list.
                    ChildCyanMagentaYellowKeyColorTableRows.Add((CyanMagentaYellowKeyColorTableRow) child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_AddNewChildNotDefinedInConfiguration, typeof(CyanMagentaYellowKeyColorTable).ToString());
            }
        }

        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.CyanMagentaYellowKeyColorTableRow:
                    // With an index, the moved row is placed at that position, and the shift of
                    // later rows fires the collection change that updates NumberOfRows.
                    ChildCyanMagentaYellowKeyColorTableRows.Insert(index, (CyanMagentaYellowKeyColorTableRow) child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_AddNewChildNotDefinedInConfiguration, typeof(CyanMagentaYellowKeyColorTable).ToString());
            }
        }

        #endregion MoveChildInternal

        #region LoadAll
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader, ObjectType objectType)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_NullArgument, "reader");
            }

            // Walks every result set the reader holds, not just the first one. Each row goes
            // through the cache-aware factory, so tables that are already loaded are reused and
            // deleted ids are skipped.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        #endregion LoadAll
        #region LoadChild

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.CyanMagentaYellowKeyColorTableRow:
                    // LoadItem attaches an already existing row to the list, as opposed to
                    // creating a new one through AddNew or InsertNew.
                    ChildCyanMagentaYellowKeyColorTableRows.LoadItem((CyanMagentaYellowKeyColorTableRow) child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.ERROR_ChildTypeNotDefinedInConfiguration, typeof(Area).ToString());
            }
        }
        
        #endregion LoadChild
    }
}
