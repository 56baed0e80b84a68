/*
 * Tracks the integration address of each room, zone, shade group, device, sequence and variable in
 * an in-memory table that is loaded from and saved to the project database through a
 * stored-procedure provider. A lazily created InternalState owns that table, the current mode, the
 * dirty flag and the report table, so every member reaches shared data through the State property.
 * Changes follow BeginEdit, then adds, updates or removals, then EndEdit, CancelEdit or
 * LoadLastValidIntegrationIds. While editing, the table carries an edit-value column and a
 * last-valid column, lookups read the edit value, and a zero edit value marks a row as removed.
 * Edit values are copied into the committed column only while no duplicates exist. Save writes
 * pending rows only outside edit mode, Reset drops the state so the next access reloads it, and
 * GetReportData walks the first domain's areas, sequences and variables into a separate report
 * table.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// IntegrationIdManager is the service that is dedicated to handle all integration id related
    /// operations.
    /// </summary>
    /// <remarks>IntegrationIdManager respresents the integrationIdManager table in the Project.
    /// Each entry represents an association between a DomainControlBase object id and the associated
    /// integration id. The association is one to one (1:1).</remarks>
    public class IntegrationIdManager : Belridor.Gulliver.DomainObjects.IIntegrationIdManager
    {
        /// <summary>
        /// Column name for integrationId column in the RS232 Id report.
        /// </summary>
        public const string RS232IdColumnName = "IntegrationID";

        /// <summary>
        /// Column name for full path column in the RS232 Id report.
        /// </summary>
        private const string domainControlBaseObjectFullPathColumnName = "DomainControlBaseObjectFullPath";

        /// <summary>
        /// Column name for DomainControlBase id column in the RS232 Id report.
        /// </summary>
        private const string domainControlBaseObjectIdColumnName = "DomainControlBaseObjectID";

        /// <summary>
        /// Column name for DomainControlBase type column in the RS232 Id report.
        /// </summary>
        private const string domainControlBaseObjectTypeColumnName = "DomainControlBaseObjectType";

        /// <summary>
        /// Column name for DomainControlBase id column in the RS232 Id report.
        /// </summary>
        private const string domainControlBaseParentIdColumnName = "DomainControlBaseParentId";

        /// <summary>
        /// Column name for integrationIdEditValue in the integration id data table.
        /// </summary>
        private const string integrationIdEditValueColumnName = "integrationIdEditValue";

        /// <summary>
        /// Column name for integrationIdEditValue in the integration id data table.
        /// </summary>
        private const string integrationIdLastValidValueColumnName = "integrationIdLastValidValue";

        /// <summary>
        /// Table name for the integrationId Work Table.
        /// </summary>
        private const string integrationIdTableName = "IntegrationIds";

        /// <summary>
        /// Column name for integrationId column in the integration id work table.
        /// </summary>
        /// <remarks>This column stores the actual integrationId itself. The integrationId is the
        /// integration address of this object. It is used as the control link address
        /// in the case of bidirectional control link.</remarks>
        private const string integrationIdColumnName = "IntegrationID";

        /// <summary>
        /// Constant value to represent that this object type does not have a parentIntegrationId
        /// or a sequence number.
        /// </summary>
        private const uint notApplicable = 0;

        /// <summary>
        /// Column name for the sequence number column in the report data table.
        /// </summary>
        /// <remarks>This stores a value which may be used for sorting areas for zoning enclosures.</remarks>
        public const string sequenceNumberedColumnName = "sequenceNumber";

        /// <summary>
        /// Column name for the parent integration id column in the RS232 Id report.
        /// </summary>
        /// <remarks>This column stores the parent integration id of a device. Usually this is equal to the
        /// white cabling area's integration id for most devices.</remarks>
        private const string parentIntegrationIdColumnName = "ParentRS232ID";

        /// <summary>
        /// Table name for the report data table. 
        /// </summary>
        private const string reportDataTableName = "RS232IdReport";

        /// <summary>
        /// <see cref="IntegrationIdManagerResolver"/>
        /// This is treated as private and should not be referenced by production code. This is used by mock unit tests.
        /// </summary>
        public static IIntegrationIdManagerResolver IntegrationIdManagerResolver { get; set; } = new SingletonIntegrationIdManagerResolver();

        /// <summary>
        /// Held as long so that range checks against uint arguments need no cast; a uint argument
        /// can at most equal this bound, never exceed it.
        /// </summary>
        public const long MaxIntegrationIdValue = uint.MaxValue;

        /// <summary>
        /// Current Domain.
        /// </summary>
        private Domain currentDomain;

        /// <summary>
        /// Offset to be added to all integrationIds.
        /// </summary>
        private int integrationIdOffset;

        /// <summary>
        /// Encapsulates the InternalState.
        /// </summary>
        private InternalState state;

        /// <summary>
        /// Backing used for <see cref="IntegrationIdBaseAddress"/>.
        /// </summary>
        private uint? integrationIdBaseAddress;

        /// <summary>
        /// Gets integration ID manager.
        /// </summary>
        /// <returns>Returns new instance of <see cref="IntegrationIdManager"/>.</returns>
        /// <remarks>Should be used only during database creation.</remarks>
        public static IIntegrationIdManager GetManager()
        {
            // The instance returned depends on whichever resolver is currently stored in
            // IntegrationIdManagerResolver, so replacing that property changes what every caller
            // of GetManager receives.
            return IntegrationIdManagerResolver.ResolveIntegrationIdManager();
        }

        /// <summary>
        /// No state is built here; the first access to State creates the InternalState and loads
        /// the table from the database.
        /// </summary>
        internal IntegrationIdManager()
        {
            // Empty constructor.
        }

        /// <summary>
        /// The integration ID address assigned to the Interactive Control System.
        /// </summary>
        public uint IntegrationIdBaseAddress
        {
            get
            {
                // The value is worked out once and cached in the nullable backing field; the
                // private setter, used by ApplyOffsetToIntegrationIds, overwrites the cache
                // directly.
                if (!integrationIdBaseAddress.HasValue)
                {
                    // For product types that pass this check, the base address comes from the
                    // Integration preference; Convert.ToUInt32 turns a null preference value into
                    // 0 and throws on a negative or non-numeric value.
                    if (GulliverConfiguration.GetConfiguration().ProductType.IsQuantumOrMyRoomProduct())
                    {
                        this.integrationIdBaseAddress = Convert.ToUInt32(Preferences.PreferenceManager.Instance.GetPreferenceValue("Integration", "IntegrationIdBaseAddress"));
                    }
                    else
                    {
                        // All other product types use a fixed base address of 1 and never read the
                        // preference.
                        this.integrationIdBaseAddress = 1U;
                    }
                }

                return integrationIdBaseAddress.Value;
            }

            private set
            {
                this.integrationIdBaseAddress = value;
            }
        }

        /// <summary>
        /// Modifies the RS232 integration ID offset.
        /// When negative value of integration offset is not allowed while the integration ID minimum value is 0.
        /// </summary>
        /// <value>An integer for integration offset value.</value>
        public int IntegrationIdOffset
        {
            // The preference is read again on every get, so a value changed elsewhere is picked
            // up; when no preference object exists, the last value held in the field is returned,
            // which is 0 until something is set.
            get
            {
                // Get the value of Integration Id Offset from Preference DAO
                Preferences.PreferenceDomainObjectBase preferenceDomainObject = Preferences.PreferenceManager.Instance.GetPreference(Infrastructure.Utilities.PreferenceInfoType.IntegrationIdOffsetValue, InfoObjects.ReferenceInfo.PreferenceTypes.IntegrationIdOffset);
                if (preferenceDomainObject != null)
                {
                    this.integrationIdOffset = Convert.ToInt32(preferenceDomainObject.PreferenceValue);
                }

                return this.integrationIdOffset;
            }

            set
            {
                this.integrationIdOffset = value;
                // Only the stored offset changes here; existing integration ids are not shifted,
                // which is what ApplyOffsetToIntegrationIds does.
                Preferences.PreferenceManager.Instance.SetPreferenceValue(Infrastructure.Utilities.PreferenceInfoType.IntegrationIdOffsetValue, InfoObjects.ReferenceInfo.PreferenceTypes.IntegrationIdOffset, this.integrationIdOffset);
            }
        }

        /// <summary>
        /// Gets a value indicating whether check if any modification was performed successfully and requires a save.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // Going through State means that merely asking whether the manager is dirty can
                // create the state and load the table from the database.
                return State.IsDirty;
            }
        }

        /// <summary>
        /// Gets maximum Integration Id value.
        /// If IntegrationIdDataTable is null or there are no rows then return 0, otherwise
        /// get the maximum value for Integration Id in the IntegrationIdDataTable.
        /// </summary>
        public uint MaximumIntegrationId
        {
            get
            {
                uint maximumIntegrationId;

                // An empty table, or one whose rows are all marked Deleted, yields 0, the same
                // result the minimum gives.
                if (this.State.IntegrationIdDataTable == null || !IsDataTableHaveAnyValidRow())
                {
                    return notApplicable;
                }
                else
                {
                    // The DataTable filter "IntegrationID=MAX(IntegrationID)" returns every row
                    // holding the maximum; with ids 5, 9 and 9 it returns two rows and the first
                    // one supplies 9.
                    string sqlJoinInt = string.Format("{0}=MAX({0})", integrationIdColumnName);
                    // Reads the committed column, never the edit value, even during an edit; the
                    // TryParse result is ignored, so a parse failure leaves 0.
                    uint.TryParse(State.IntegrationIdDataTable.Select(sqlJoinInt)[0][integrationIdColumnName].ToString(), out maximumIntegrationId);

                    return maximumIntegrationId;
                }
            }
        }

        /// <summary>
        /// Gets minimum Integration Id value.
        /// If IntegrationIdDataTable is null or there are no rows then return 0, otherwise
        /// get the minimum value for Integration Id in the IntegrationIdDataTable.
        /// </summary>
        public int MinimumIntegrationId
        {
            get
            {
                int minimumIntegrationId;

                if (this.State.IntegrationIdDataTable == null || !IsDataTableHaveAnyValidRow())
                {
                    return 0;
                }
                else
                {
                    string sqlJoinInt = string.Format("{0}=MIN({0})", integrationIdColumnName);

                    // A committed id above int.MaxValue would make Convert.ToInt32 throw
                    // OverflowException here.
                    minimumIntegrationId = Convert.ToInt32(State.IntegrationIdDataTable.Select(sqlJoinInt)[0][integrationIdColumnName]);
                    return minimumIntegrationId;
                }
            }
        }

        /// <summary>
        /// Reads the state field rather than the State property, so asking for the mode never
        /// triggers a load; with no state yet it reports Readonly.
        /// </summary>
        public Mode Mode
        {
            get
            {
                if (state != null)
                {
                    return State.Mode;
                }
                else
                {
                    return Mode.Readonly;
                }
            }
        }

        /// <summary>
        /// Gets Integration Id state.
        /// If state is null then create new instance of <see cref="InternalState"/>.
        /// </summary>
        private InternalState State
        {
            get
            {
                if (state == null)
                {
                    // Construction and loading happen together, so every later member sees a
                    // filled table; after Reset clears the field this path runs again and reloads
                    // from the database.
                    state = new InternalState(this);
                    state.CreateAndLoadDataSet();
                }

                return state;
            }
        }

        /// <summary>
        /// Add an integrationId to the integrationIdManger and associate to a particular DomainControlBase.
        /// </summary>
        /// <param name="domainControlBase">DomainControlBase to associate the integrationId to; DomainControlBase
        /// should NOT be null</param>
        /// <param name="integrationId">IntegrationId value to add</param>
        /// <returns>true, if the integrationId is not used by any DomainControlBase.
        /// false, if the integrationId was already associated with some DomainControlBase</returns>
        public bool AddItegrationId(DomainControlBase domainControlBase, uint integrationId)
        {
            // A null object or an out-of-range id returns false before any state is created or
            // checked.
            if (null == domainControlBase || integrationId > IntegrationIdManager.MaxIntegrationIdValue)
            {
                return false;
            }

            // The object's type is stored with the row so CancelEdit and
            // LoadLastValidIntegrationIds can later fetch the right kind of object by id.
            return this.AddItegrationId(domainControlBase.Id, integrationId, domainControlBase.ObjectType);
        }

        /// <summary>
        /// Add an integrationId to the integrationIdManger and associate to a particular DomainControlBase.
        /// </summary>
        /// <param name="domainControlBaseId">DomainControlBase id to associate the integrationId to</param>
        /// <param name="integrationId">IntegrationId value to add</param>
        /// <returns>true, if the integrationId is not used by any DomainControlBase.
        /// false, if the integrationId was already associated with some DomainControlBase</returns>
        public bool AddItegrationId(uint domainControlBaseId, uint integrationId, Infrastructure.DomainObjectFramework.ObjectType objectType)
        {
            // Adds need edit mode because AddEntry writes the edit-value column, which exists only
            // after BeginEdit.
            if (State.Mode != Mode.Edit)
            {
                throw new BelridorException(I18NStringKey.BelridorException_IntegrationManager_AddIntegrationIdEditModeOnlyErrorMessage);
            }

            // No add is accepted while any two live rows share an edit value; that check only
            // reports duplicates when the first domain has a GCUCount of zero.
            if (this.DoDuplicateIntegrationIDsExists())
            {
                throw new BelridorException(I18NStringKey.BelridorException_IntegrationManager_Duplicate_AddErrorMessage);
            }

            // An object that already has a live row is refused with false; a row whose edit value
            // is 0 counts as not in use, so AddEntry reuses and revives it.
            if (!this.IsDomainControlBaseInUse(domainControlBaseId) && integrationId <= IntegrationIdManager.MaxIntegrationIdValue)
            {
                // The in-use check must run before AddEntry, otherwise the new row would always
                // match its own id.
                bool isIntegrationIdInUse = this.DetermineIfIntegrationIdInUseForProduct(integrationId);
                // AddEntry writes both the committed and the edit value, so the new id takes
                // effect in the table at once.
                State.AddEntry(domainControlBaseId, integrationId, objectType);

                // Save the IntegrationIdValues to this column.
                State.SaveLastValidIntegrationIds();
                // Set after the last-valid column is refreshed, so a later Save writes the new
                // row.
                State.IsDirty = true;

                // The entry is stored even when the id clashes; only the result differs. Example:
                // with a zone already on 12 and GCUCount zero, adding 12 for a device stores the
                // row and returns false. When GCUCount is non-zero the in-use check reports false,
                // so the result is true.
                return !isIntegrationIdInUse;
            }

            return false;
        }

        /// <summary>
        /// Adds or subtracts the offset to all integration IDs in the system.
        /// </summary>
        /// <param name="offsetValue"> Holds the value that needs to be added to every Integration Id.
        /// This value can be negative, in case of subtraction. </param>
        /// <returns> True if offset has been applied or false if it couldn't be. </returns>
        public bool ApplyOffsetToIntegrationIds(int offsetValue)
        {
            // When validation fails nothing is shifted or saved and the method returns false.
            if (CanApplyOffsetToIntegrationId(offsetValue))
            {
                // The ToList is necessary otherwise the call to ForEach will result in a exception:
                // Collection of DataRow was modified; enumeration operation may not execute.
                State.IntegrationIdDataTable.Select().ToList().ForEach(r => r[integrationIdColumnName] = Convert.ToUInt32(r[integrationIdColumnName]) + offsetValue);

                // To keep the integrationIdBaseAddress up-to-date we need to update it also when we update the individual ids
                if (offsetValue > 0)
                {
                    // A positive offset moves the cached base address the same way as the ids:
                    // base 1 with offset 100 becomes 101.
                    IntegrationIdBaseAddress += Convert.ToUInt32(offsetValue);
                }
                else
                {
                    // A zero or negative offset subtracts its magnitude: base 101 with offset -50
                    // becomes 51, and offset 0 subtracts nothing.
                    IntegrationIdBaseAddress -= Convert.ToUInt32(offsetValue * -1);
                }

                // Marking dirty forces Save to write the shifted rows now; Save throws in edit
                // mode, so this method is meant to run outside an edit session.
                this.State.IsDirty = true;
                Save();

                // The base address preference is written only after the save succeeds, so a failed
                // save leaves the stored base address unchanged.
                Preferences.PreferenceManager.Instance.SetPreferenceValue("Integration", "IntegrationIdBaseAddress", IntegrationIdBaseAddress);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens an edit session: adds the edit-value and last-valid columns and seeds them from
        /// the committed column. Calling it while already editing does nothing, so the seeded
        /// values are not overwritten.
        /// </summary>
        public void BeginEdit()
        {
            if (State.Mode == Mode.Edit)
            {
                return;
            }

            // The two columns exist only during an edit; EndEdit, CancelEdit and
            // LoadLastValidIntegrationIds remove them again.
            DataColumn integrationIdLastValidValueColumn = new(integrationIdLastValidValueColumnName, typeof(uint));
            DataColumn integrationIdEditValueColumn = new(integrationIdEditValueColumnName, typeof(uint));

            State.IntegrationIdDataTable.Columns.Add(integrationIdEditValueColumn);
            State.IntegrationIdDataTable.Columns.Add(integrationIdLastValidValueColumn);

            // Every live row starts with both edit and last-valid equal to its committed id; rows
            // marked Deleted are skipped because their current values cannot be written.
            foreach (DataRow r in State.IntegrationIdDataTable.Rows)
            {
                if (r.RowState != DataRowState.Deleted)
                {
                    r[integrationIdEditValueColumnName] = r[integrationIdColumnName];
                    r[integrationIdLastValidValueColumnName] = r[integrationIdColumnName];
                }
            }

            // From here on, lookups such as GetIntegrationId and IsIntegrationIdInUse read the
            // edit-value column.
            State.Mode = Mode.Edit;
        }

        /// <summary>
        /// Cancel all operations performed.
        /// </summary>
        public void CancelEdit()
        {
            // Outside edit mode there is nothing to roll back, and the temporary columns do not
            // exist.
            if (State.Mode != Mode.Edit)
            {
                return;
            }

            // Deleting is performed before modifying the values and rolling back the values.
            // This is important when attempting to rollback transactions in which the 
            // number of rows increased. For example, cancelling an operation that added
            // new integration id entries would remove the new entries. However, before
            // deleting the new entries, we attempt to roll back the existing values and
            // this causes an exception:
            // "Column 'IntegrationID' has a DELETED row as current."
            DataRow[] r = State.IntegrationIdDataTable.Select(string.Format("{0} = 0", integrationIdEditValueColumnName));
            // Rows whose edit value is 0 are those removed during the session by
            // RemoveDomainControlBase, RemoveIntegrationId or ClearIntegrationIds; they are
            // deleted even on cancel.
            if (null != r && 0 != r.Length)
            {
                // Walking backwards keeps the remaining indexes valid in case Delete detaches an
                // added row.
                for (int i = r.Length - 1; i >= 0; i--)
                {
                    r[i].Delete();
                }
            }

            // While this flag is set, UpdateIntegrationId(DomainControlBase, uint) skips its
            // duplicate guard, so restoring old ids does not throw.
            State.RollBackInProgress = true;

            foreach (DataRow dataRow in State.IntegrationIdDataTable.Rows)
            {
                // A row whose committed value differs from its edit value holds an edit that was
                // never committed because duplicates existed; its object is fetched and given back
                // the committed id.
                if (dataRow.RowState != DataRowState.Deleted && 
                    (uint)dataRow[integrationIdColumnName] != (uint)dataRow[integrationIdEditValueColumnName])
                {
                    uint id = uint.Parse(dataRow[IntegrationIdManager.domainControlBaseObjectIdColumnName].ToString());
                    uint integrationId = uint.Parse(dataRow[integrationIdColumnName].ToString());

                    DomainControlBase domainControlBase = null;
                    // The stored type decides which kind of object to fetch; types outside these
                    // cases leave domainControlBase null, and the null-conditional call below then
                    // skips them.
                    switch ((ObjectType)Convert.ToUInt16(dataRow[IntegrationIdManager.domainControlBaseObjectTypeColumnName]))
                    {
                        case ObjectType.Zone:
                            domainControlBase = Zone.Fetch(id);
                            break;
                        case ObjectType.Area:
                            domainControlBase = Area.Fetch(id);
                            break;
                        case ObjectType.ControlStationDevice:
                            domainControlBase = ControlStationDevice.Fetch(id);
                            break;
                        case ObjectType.ShadeGroup:
                            domainControlBase = ShadeGroup.Fetch(id);
                            break;
                        case ObjectType.Sequence:
                            domainControlBase = Sequence.Fetch(id);
                            break;
                        case ObjectType.Variable:
                            domainControlBase = Variable.Fetch(id);
                            break;
                        default:
                            break;
                    }

                    domainControlBase?.SetProperty("IntegrationId", integrationId);
                }
            }

            // The mode switches before the columns go so that no lookup reads an edit-value column
            // that is being removed; the committed column keeps whatever TryCommitAllChanges last
            // wrote.
            State.Mode = Mode.Readonly;
            State.IntegrationIdDataTable.Columns.Remove(integrationIdEditValueColumnName);
            State.IntegrationIdDataTable.Columns.Remove(integrationIdLastValidValueColumnName);
            State.RollBackInProgress = false;
        }

        /// <summary>
        /// Clears all Integration Ids.
        /// </summary>
        public void Clear()
        {
            // The count includes rows marked Deleted; ClearIntegrationIds throws outside edit
            // mode, so Clear is meant for edit sessions.
            if (State.IntegrationIdDataRows.Count > 0)
            {
                State.ClearIntegrationIds();
                State.IsDirty = true;
            }
        }

        /// <summary>
        /// Save all modifications. Edits are allowed again after committing all edits and will require a
        /// BeginEdit to be performed.
        /// </summary>
        /// <remarks>Any edit modifications performed after the Begin/End Edit block will not be saved. For saving,
        /// Save().</remarks>
        public void EndEdit()
        {
            // Closes an edit session. Edit values are not copied here; they reach the committed
            // column earlier through AddEntry or TryCommitAllChanges, so anything still
            // uncommitted is dropped with the columns.
            if (State.Mode != Mode.Edit)
            {
                return;
            }

            // Store the Id's removed during Edit mode here.
            DataRow[] r = State.IntegrationIdDataTable.Select(string.Format("{0} = 0", integrationIdEditValueColumnName));
            
            // Deleting is performed before checking for duplicate values..
            if (null != r && 0 != r.Length)
            {
                // Delete in reverse because rows are removed after invoking delete.
                for (int i = r.Length - 1; i >= 0; i--)
                {
                    // Removed rows are deleted before the duplicate check so a removed object's
                    // zero no longer counts as a live value.
                    r[i].Delete();
                }
            }

            // Duplicates are turned into an exception: Dictionary.Add throws ArgumentException on
            // the second equal key. With two rows on edit value 40, the second Add fails, and
            // because the throw comes before the mode change, the session and its columns stay
            // open.
            if (DoDuplicateIntegrationIDsExists())
            {
                Dictionary<uint, uint> integrationIdCollection = new Dictionary<uint, uint>();
                try
                {
                    foreach (DataRow dataRow in State.IntegrationIdDataTable.Rows)
                    {
                        if (dataRow.RowState != DataRowState.Deleted)
                        {
                            integrationIdCollection.Add((uint)dataRow[integrationIdEditValueColumnName], Convert.ToUInt32(dataRow[IntegrationIdManager.domainControlBaseObjectIdColumnName]));
                        }
                    }
                }
                catch (ArgumentException exception)
                {
                    throw new BelridorInvalidArgumentException(I18NStringKey.BelridorInvalidArgumentException_IntegrationIdMgrCommitDuplicateIntegrationIdErrorMessage, exception);
                }
            }

            State.Mode = Mode.Readonly;
            State.IntegrationIdDataTable.Columns.Remove(integrationIdEditValueColumnName);
            State.IntegrationIdDataTable.Columns.Remove(integrationIdLastValidValueColumnName);
        }

        /// <summary>
        /// Gets a ReadOnly collection of domain control base ids using a particular integration ID.
        /// </summary>
        /// <param name="integrationId">An integration ID to check against.</param>
        /// <returns>A read only collection of domain control base ids.</returns>
        public ReadOnlyCollection<uint?> GetDomainControlBaseId(uint integrationId)
        {
            // Returns null rather than an empty collection when no live row uses the id.
            DataRow[] dataRows = State.GetIntegrationIdDataRowFromIntegrationId(integrationId);
            if (null == dataRows)
            {
                return null;
            }

            return State.GetDomainControlBaseIdFromDataRows(dataRows);
        }

        /// <summary>
        /// Returns object id to object type for every live entry; in edit mode entries whose edit
        /// value is 0 are left out. Object ids are unique by the table's constraint, so Add never
        /// meets a repeated key.
        /// </summary>
        public Dictionary<uint, Infrastructure.DomainObjectFramework.ObjectType> GetDomainObjectList()
        {
            var retVal = new Dictionary<uint, Infrastructure.DomainObjectFramework.ObjectType>();

            foreach (DataRow dataRow in State.IntegrationIdDataRows)
            {
                if (dataRow.RowState != DataRowState.Deleted)
                {
                    if (State.Mode == Mode.Edit)
                    {
                        if (Convert.ToUInt32(dataRow[integrationIdEditValueColumnName]) != 0U)
                        {
                            retVal.Add(Convert.ToUInt32(dataRow[IntegrationIdManager.domainControlBaseObjectIdColumnName]), (Infrastructure.DomainObjectFramework.ObjectType)dataRow[domainControlBaseObjectTypeColumnName]);
                        }
                    }
                    else
                    {
                        retVal.Add(Convert.ToUInt32(dataRow[IntegrationIdManager.domainControlBaseObjectIdColumnName]), (Infrastructure.DomainObjectFramework.ObjectType)dataRow[domainControlBaseObjectTypeColumnName]);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns list of integration ids that are duplicated. Key is integration id and value is list of objects that use this integrations id.
        /// </summary>
        /// <returns>List of integration ids that are duplicated.</returns>
        public Dictionary<uint, IList<uint>> GetDuplicateIntegrationIds()
        {
            // Outside edit mode the result is always empty, which also makes
            // DoDuplicateIntegrationIDsExists false there.
            var duplicateIntegrationIds = new Dictionary<uint, IList<uint>>();
            if (State.Mode != Mode.Edit)
            {
                return duplicateIntegrationIds;
            }

            Dictionary<uint, Infrastructure.DomainObjectFramework.ObjectType> allIntegationIds = GetDomainObjectList();
            List<uint> uniqueIntegationIds = new List<uint>();

            // Groups object ids by their edit value. The first object on a value records it as
            // unique, and a second object removes it. Example: objects 1 and 2 on 10 and object 3
            // on 11 leave {10:[1,2], 11:[3]} with 11 unique, so the result is {10:[1,2]}.
            foreach (KeyValuePair<uint, Infrastructure.DomainObjectFramework.ObjectType> integrationIdCollection in allIntegationIds)
            {
                // Value is safe here because GetDomainObjectList has already excluded rows with
                // edit value 0, and every other live row gives a non-null id.
                uint integrationId = GetIntegrationId(integrationIdCollection.Key).Value;
                List<uint> objectIdList;
                if (duplicateIntegrationIds.ContainsKey(integrationId))
                {
                    objectIdList = (List<uint>)duplicateIntegrationIds[integrationId];
                    // List.Remove drops one occurrence; a third object on the same id finds
                    // nothing left to remove, which is harmless.
                    uniqueIntegationIds.Remove(integrationId);
                }
                else
                {
                    objectIdList = new List<uint>();
                    duplicateIntegrationIds.Add(integrationId, objectIdList);
                    uniqueIntegationIds.Add(integrationId);
                }

                objectIdList.Add(integrationIdCollection.Key);
            }

            foreach (uint integationIdKey in uniqueIntegationIds)
            {
                duplicateIntegrationIds.Remove(integationIdKey);
            }

            return duplicateIntegrationIds;
        }

        /// <summary>
        /// Gets integration ID of this domain control base.
        /// </summary>
        /// <param name="domainControlBase">Domain control base to check against.</param>
        /// <returns>Returns the integration ID of the domain control base. 
        /// If domain control base is null then return null for integration ID value.</returns>
        public uint? GetIntegrationId(DomainControlBase domainControlBase)
        {
            if (null == domainControlBase)
            {
                return null;
            }

            return this.GetIntegrationId(domainControlBase.Id);
        }

        /// <summary>
        /// Gets integration ID of this domain control base ID.
        /// If data row is null then return null for integration ID value, otherwise get integration ID from data table.
        /// </summary>
        /// <param name="domainControlBaseId">Domain control base ID to check against.</param>
        /// <returns>Returns the integration ID of the domain control base ID.</returns>
        public uint? GetIntegrationId(uint domainControlBaseId)
        {
            // In edit mode the row lookup treats edit value 0 as removed, so a removed object
            // returns null here.
            DataRow d = State.GetIntegrationIdDataRowFromDomainControlBaseId(domainControlBaseId);
            if (d == null)
            {
                return null;
            }

            // In edit mode this returns the pending edit value, otherwise the committed id.
            return this.State.GetIntegrationIdFromDataRow(d);
        }

        /// <summary>
        /// Gets report data such as domain control base ID, integration ID and domain control base type.
        /// If state mode is in Edit then throw belridor exception.
        /// </summary>
        /// <returns>Returns the report data table.</returns>
        /// <exception cref="Infrastructure.ExceptionFramework.BelridorException">Thrown when in edit mode.</exception>
        public DataTable GetReportData()
        {
            // The report reads ids from domain objects, not from the edit columns, so it is
            // refused during an edit.
            if (State.Mode == Mode.Edit)
            {
                throw new BelridorException(I18NStringKey.BelridorException_IntegrationManager_GetReportDataOnlyInReadOnlyModeErrorMessage);
            }

            // Only the first domain is reported; it is kept in a field because
            // AddSequenceToReportTable and AddVariableAndVariableStatesToReportTable read it, so
            // they depend on this assignment.
            currentDomain = Project.Fetch().GetDomains()[0];

            // The report table is built once and reused, with its rows cleared on each call; the
            // same DataTable instance is returned every time.
            if (State.ReportDataTable == null)
            {
                State.CreateReportDataTable();
            }
            else
            {
                State.ReportDataTable.Rows.Clear();
            }

            // Leaf areas are numbered 1, 2, 3 in the order the recursive walk reaches them.
            State.AreaSequenceNumber = 1;

            // Areas with their zones, shade groups and devices are added first, then domain
            // sequences, then variables with their states. The report table's unique object-id
            // constraint makes a repeated id throw ConstraintException.
            State.AddAllAreasAndDescendantsToReportTable(currentDomain.RootArea);
            this.AddSequenceToReportTable();
            this.AddVariableAndVariableStatesToReportTable();

            return State.ReportDataTable;
        }
        
        /// <summary>
        /// Determines if a domain control base is in use.
        /// </summary>
        /// <param name="domainControlBase">Domain control base to check if it is in use.</param>
        /// <returns>Returns true if the domain control base is in use, false otherwise.</returns>
        public bool IsDomainControlBaseInUse(DomainControlBase domainControlBase)
        {
            if (null == domainControlBase)
            {
                return false;
            }

            return this.IsDomainControlBaseInUse(domainControlBase.Id);
        }

        /// <summary>
        /// Determines if a domain control base is in use.
        /// </summary>
        /// <param name="domainControlBaseId">Domain control base ID to check if it is in use.</param>
        /// <returns>Returns true if the domain control base is in use, false otherwise.</returns>
        public bool IsDomainControlBaseInUse(uint domainControlBaseId)
        {
            // In edit mode a row marked with edit value 0 reports the object as not in use.
            return this.State.GetIntegrationIdDataRowFromDomainControlBaseId(domainControlBaseId) != null;
        }

        /// <summary>
        /// Determines if an integration ID is in use.
        /// Retrieves a boolean answer whether an integration ID is in use.
        /// </summary>
        /// <param name="integrationId">Integration ID to check if it is in use.</param>
        /// <returns>Returns true if the integration ID is in use, false otherwise.</returns>
        public bool IsIntegrationIdInUse(uint integrationId)
        {
            // In edit mode this matches on the edit value, otherwise on the committed id.
            return State.GetIntegrationIdDataRowFromIntegrationId(integrationId) != null;
        }

        /// <summary>
        /// Ends an edit session by copying every edit value into the committed column, without the
        /// duplicate exception EndEdit raises. When duplicates exist, objects are also given their
        /// last-valid id. Outside edit mode it does nothing.
        /// </summary>
        public void LoadLastValidIntegrationIds()
        {
            if (State.Mode != Mode.Edit)
            {
                return;
            }

            // Variables have the ability to modify the Integration Id of a ShadeGroup on an update to OblaniaStates.
            // For LoadLastValidIntegration Ids we want to avoid this.
            State.SuppressUpdateRule = true;

            // Retreive a dictionary of all ids found to be in use more than once
            // If the dictionary is empty, we do not need to alter the LastValidId, we just need to overwrite the
            // systems integrationIDs with the content in the editValue Id column
            bool doDuplicateIntegrationIDsExist;
            if (GetDuplicateIntegrationIds().Count == 0)
            {
                doDuplicateIntegrationIDsExist = false;
            }
            else
            {
                doDuplicateIntegrationIDsExist = true;
            }

            // Every live row ends with its committed id equal to its edit value, in both branches.
            foreach (DataRow dataRow in State.IntegrationIdDataTable.Rows)
            {
                if (dataRow.RowState != DataRowState.Deleted)
                {

                    // With duplicates present, each differing row's object is fetched by its
                    // stored type and set back to the last-valid id, which UpdateIntegrationId
                    // records only in duplicate-free states.
                    if (doDuplicateIntegrationIDsExist)
                    {
                        if (!object.Equals(dataRow[integrationIdLastValidValueColumnName], dataRow[integrationIdEditValueColumnName]))
                        {
                            // Unlike CancelEdit, this switch also covers EnclosureDevice; types
                            // not listed are left alone.
                            switch ((ObjectType)dataRow[domainControlBaseObjectTypeColumnName])
                            {
                                case ObjectType.Area:
                                    Area.Fetch(Convert.ToUInt32(dataRow[domainControlBaseObjectIdColumnName])).SetProperty("IntegrationId", Convert.ToUInt32(dataRow[integrationIdLastValidValueColumnName]));
                                    break;

                                case ObjectType.ShadeGroup:
                                    ShadeGroup.Fetch(Convert.ToUInt32(dataRow[domainControlBaseObjectIdColumnName])).SetProperty("IntegrationId", Convert.ToUInt32(dataRow[integrationIdLastValidValueColumnName]));
                                    break;

                                case ObjectType.Zone:
                                    Zone.Fetch(Convert.ToUInt32(dataRow[domainControlBaseObjectIdColumnName])).SetProperty("IntegrationId", Convert.ToUInt32(dataRow[integrationIdLastValidValueColumnName]));
                                    break;

                                case ObjectType.ControlStationDevice:
                                    ControlStationDevice.Fetch(Convert.ToUInt32(dataRow[domainControlBaseObjectIdColumnName])).SetProperty("IntegrationId", Convert.ToUInt32(dataRow[integrationIdLastValidValueColumnName]));
                                    break;

                                case ObjectType.EnclosureDevice:
                                    EnclosureDevice.Fetch(Convert.ToUInt32(dataRow[domainControlBaseObjectIdColumnName])).SetProperty("IntegrationId", Convert.ToUInt32(dataRow[integrationIdLastValidValueColumnName]));
                                    break;

                                case ObjectType.Sequence:
                                    Sequence.Fetch(Convert.ToUInt32(dataRow[domainControlBaseObjectIdColumnName])).SetProperty("IntegrationId", Convert.ToUInt32(dataRow[integrationIdLastValidValueColumnName]));
                                    break;

                                case ObjectType.Variable:
                                    Variable.Fetch(Convert.ToUInt32(dataRow[domainControlBaseObjectIdColumnName])).SetProperty("IntegrationId", Convert.ToUInt32(dataRow[integrationIdLastValidValueColumnName]));
                                    break;
                            }
                        }
                        dataRow[integrationIdColumnName] = dataRow[integrationIdEditValueColumnName];
                    }
                    else
                    {
                        dataRow[integrationIdColumnName] = dataRow[integrationIdEditValueColumnName];
                    }
                }
            }

            // SuppressUpdateRule is cleared before leaving edit mode; UpdateIntegrationId skips
            // refreshing the last-valid column while it is set.
            State.SuppressUpdateRule = false;
            State.Mode = Mode.Readonly;
            State.IntegrationIdDataTable.Columns.Remove(integrationIdEditValueColumnName);
            State.IntegrationIdDataTable.Columns.Remove(integrationIdLastValidValueColumnName);
        }

        /// <summary>
        /// Remove a particular entry in the integrationIdManager via the DomainControlBase object.
        /// </summary>
        /// <param name="domainControlBase">DomainControlBase object to remove from the integrationIdManager.
        /// This should not be null!</param>
        public void RemoveDomainControlBase(DomainControlBase domainControlBase)
        {
            // A null object is a silent no-op.
            if (domainControlBase != null)
            {
                this.RemoveDomainControlBase(domainControlBase.Id);
            }
        }

        /// <summary>
        /// Remove a particular entry in the integrationIdManager via the DomainControlBase id.
        /// </summary>
        /// <param name="domainControlBaseId">Id of DomainControlBase object to remove from the integrationIdManager.</param>
        public void RemoveDomainControlBase(uint domainControlBaseId)
        {
            // In edit mode an already removed row is not found, so removing the same object twice
            // changes nothing.
            DataRow dataRow = State.GetIntegrationIdDataRowFromDomainControlBaseId(domainControlBaseId);
            if (dataRow != null)
            {
                if (State.Mode == Mode.Edit)
                {
                    // A row in Added state has never been saved, so it is dropped outright; this
                    // covers rows added in earlier sessions too, until Save calls AcceptChanges.
                    if (dataRow.RowState == DataRowState.Added)
                    {
                        State.IntegrationIdDataTable.Rows.Remove(dataRow);
                    }
                    else
                    {
                        // Saved rows are only marked with edit value 0; EndEdit or CancelEdit
                        // deletes them when the session closes.
                        dataRow[integrationIdEditValueColumnName] = 0;
                    }

                    // The zero marker is copied into the committed column as well, unless
                    // duplicates block every commit.
                    this.TryCommitAllChanges();
                }
                else
                {
                    // Outside edit mode the row is marked Deleted, and the next Save sends the
                    // delete to the database.
                    dataRow.Delete();
                }

                State.IsDirty = true;
            }
        }

        /// <summary>
        /// Removes an Integration Id.
        /// Remove a particular entry in the integrationIdManager via the integration id value.
        /// </summary>
        /// <remarks>This would essentially remove a row from this table and check this integration id
        /// against all DomainControlBase objects. If the integration id is in use by any DomainControlBase object,
        /// remove its association.</remarks>
        /// <param name="integrationId">The value of the integrationId to remove from the integrationIdManager.</param>
        public void RemoveIntegrationId(uint integrationId)
        {
            // Every live row using the id is handled in edit mode; outside edit mode only the
            // first matching row is deleted. Unlike RemoveDomainControlBase, no commit is
            // attempted here.
            DataRow[] dataRows = State.GetIntegrationIdDataRowFromIntegrationId(integrationId);
            if (dataRows != null)
            {
                if (State.Mode == Mode.Edit)
                {
                    foreach (DataRow d in dataRows)
                    {
                        if (d.RowState == DataRowState.Added)
                        {
                            State.IntegrationIdDataTable.Rows.Remove(d);
                        }
                        else
                        {
                            d[integrationIdEditValueColumnName] = 0;
                        }
                    }
                }
                else
                {
                    dataRows[0].Delete();
                }

                State.IsDirty = true;
            }
        }

        /// <summary>
        /// Resets the integration ID manager.
        /// If there is state, then delete state.
        /// </summary>
        /// <remarks>Invoking Reset() before querying the DataTable via GetDataTable() is equivalent to fetching the most
        /// updated values to the integration id data from the database. Invoking Reset() after any modification
        /// to the integration id data but prior to any Save() will revert back the integration id data to the state
        /// it was prior to the modification.</remarks>
        public void Reset()
        {
            // Checks the field rather than the property so that resetting never triggers a load.
            // Disposing the data set discards unsaved changes and any open edit session; the next
            // access reloads from the database.
            if (this.state != null)
            {
                State.DataSet.Dispose();
                this.state = null;
            }
        }

        /// <summary>
        /// Save the changes of Integration IDs to the database.
        /// If there is state and State.IsDirty is true then save Integration ID data table.
        /// </summary>
        public void Save()
        {
            // Uses the field so Save never loads state just to find nothing to write.
            // SaveIntegrationIdDataTable throws in edit mode, and the exception comes before
            // IsDirty is cleared, so the changes stay pending.
            if (this.state != null && State.IsDirty == true)
            {
                State.SaveIntegrationIdDataTable();
                State.IsDirty = false;
            }
        }

        /// <summary>
        /// Updates by object, with an extra duplicate guard before delegating to the id-based
        /// overload. Null objects and out-of-range ids return false.
        /// </summary>
        public bool UpdateIntegrationId(DomainControlBase domainControlBase, uint newIntegrationId)
        {
            if (null == domainControlBase || newIntegrationId > IntegrationIdManager.MaxIntegrationIdValue)
            {
                return false;
            }

            // When duplicates exist, an update is allowed only for an object whose current id is
            // shared, since only such an update can reduce the clash. Example: with A and B on 5
            // and C on 7, updating A proceeds and updating C throws. During CancelEdit's rollback
            // the guard is skipped.
            if (false == State.RollBackInProgress && DoDuplicateIntegrationIDsExists())
            {
                if (GetDomainControlBaseId(domainControlBase.IntegrationId.Value).Count <= 1)
                {
                    throw new BelridorException(I18NStringKey.BelridorException_IntegrationManager_Duplicate_UpdateErrorMessage);
                }
            }

            return this.UpdateIntegrationId(domainControlBase.Id, newIntegrationId);
        }

        /// <summary>
        /// Update an existing integration id for a particular DomainControlBase id.
        /// If integration data row is null or new integration ID is greater than the maximum
        /// integration ID then return false.
        /// </summary>
        /// <param name="domainControlBaseId">DomainControlBase id to update.</param>
        /// <param name="newIntegrationId">Integration ID to set.</param>
        /// <returns>true, if the new integration ID is updated; otherwise false.</returns>
        /// <exception cref="Infrastructure.ExceptionFramework.BelridorException">Thrown if mode is not Edit</exception>
        public bool UpdateIntegrationId(uint domainControlBaseId, uint newIntegrationId)
        {
            // Updates need edit mode because only the edit-value column is written.
            if (State.Mode != Mode.Edit)
            {
                throw new BelridorException(I18NStringKey.BelridorException_IntegrationManager_UpdateIntegrationIdEditModeOnlyErrorMessage);
            }

            // Unknown objects and objects removed in this session have no row, so they return
            // false.
            DataRow integrationDataRow = State.GetIntegrationIdDataRowFromDomainControlBaseId(domainControlBaseId);
            if (integrationDataRow == null || newIntegrationId > IntegrationIdManager.MaxIntegrationIdValue)
            {
                return false;
            }

            bool isIntegrationIdInUse = this.IsIntegrationIdInUse(newIntegrationId);

            // The edit value is written when the id is free or used only by other objects; an
            // object that already has this id is left untouched. Writing an id used elsewhere
            // creates a duplicate, and TryCommitAllChanges then commits nothing until the clash is
            // resolved.
            if (isIntegrationIdInUse == false || (isIntegrationIdInUse == true && this.GetDomainControlBaseId(newIntegrationId).Contains(domainControlBaseId) == false))
            {
                State.SetIntegrationIdInDataRow(integrationDataRow, newIntegrationId);
                State.IsDirty = true;
                this.TryCommitAllChanges();
            }

            // The last-valid column is refreshed only in duplicate-free states, so it always holds
            // the latest consistent set that LoadLastValidIntegrationIds falls back to.
            if (!this.DoDuplicateIntegrationIDsExists() && !State.SuppressUpdateRule)
            {
                State.SaveLastValidIntegrationIds();
            }

            // True only when the id was free. Example: object 3 already on 10, updated to 10,
            // finds 10 in use and containing 3, writes nothing and returns false.
            return !isIntegrationIdInUse;
        }

        /// <summary>
        /// Uses the Integration ID Manager Datatable to update the Integration ID for a Domain Control Base without
        /// performing any modifications to the state of the database.
        /// </summary>
        /// <param name="domainControlBaseId">Id of the Domain Control Base.</param>
        /// <param name="newIntegrationId">Updated Integration ID.</param>
        /// <returns>true, if the Integration ID was updated; false if there is no entry for the Domain Control Base
        /// or the new Integration ID is greater than the maximum.</returns>
        /// <exception cref="Infrastructure.ExceptionFramework.BelridorException">Thrown if mode is not Readonly.</exception>
        public bool UpdateIntegrationIdInternally(uint domainControlBaseId, uint newIntegrationId)
        {
            // Writes the committed column directly, so it is only allowed outside edit mode.
            if (State.Mode != Mode.Readonly)
            {
                throw new BelridorException(I18NStringKey.BelridorException_IntegrationManager_IntegrationIdReadonlyOnlyErrorMessage);
            }

            DataRow integrationDataRow = State.GetIntegrationIdDataRowFromDomainControlBaseId(domainControlBaseId);

            if (integrationDataRow == null || newIntegrationId > IntegrationIdManager.MaxIntegrationIdValue)
            {
                return false;
            }

            // IsDirty is not set, so Save writes this change only after something else marks the
            // manager dirty; the row itself becomes Modified.
            integrationDataRow[integrationIdColumnName] = newIntegrationId;
            return true;
        }

        /// <summary>
        /// Sets HasIntegrationId on an area's dependents inside one edit session. The area's own
        /// flag is always set to false, whatever hasIntegrationId is; only the dependents take the
        /// argument.
        /// </summary>
        public void UpdateIntegrationIdOfAreaAndItsDependents(Area area, bool hasIntegrationId)
        {
            // BeginEdit returns early if a session is already open, but EndEdit below still closes
            // it, so a caller's open session ends here too.
            BeginEdit();
            area.HasIntegrationId = false;

            area.GetNonShadeZones().ForEach(nonShadeZone => nonShadeZone.HasIntegrationId = hasIntegrationId);
            area.GetAllSensorModeManagers().ForEach(sensorModeMgr => sensorModeMgr.HasIntegrationId = hasIntegrationId);
            area.GetShadeGroups().ForEach(shadeGroup => shadeGroup.HasIntegrationId = hasIntegrationId);
            // Zones assigned to each shade group follow their group's setting, in addition to the
            // area's non-shade zones.
            area.GetShadeGroups().ForEach(shadeGroup => shadeGroup.GetAssignedZones().ForEach(shadeZone => shadeZone.HasIntegrationId = hasIntegrationId));
            area.GetChildSequences().ForEach(sequence => sequence.HasIntegrationId = hasIntegrationId);
            // Only devices whose class passes the temperature integrable check and that are
            // integrable devices are changed.
            area.GetAllDevices().Where(device => device.DeviceClassType.IsTemperatureDeviceIntegrable() && device.IsIntegrableDevice).ForEach(device => device.HasIntegrationId = hasIntegrationId);

            // EndEdit throws if the changes leave two live rows on one edit value while the first
            // domain has GCUCount zero.
            EndEdit();
            // Dirty is set unconditionally, even if no flag actually changed.
            State.IsDirty = true;
        }

        #region Private Method
        /// <summary>
        /// Adds one report row per domain sequence that has an id; the parent id is the domain's
        /// id, and parent integration id and sequence number are both 0.
        /// </summary>
        private void AddSequenceToReportTable()
        {
            foreach (Sequence sequence in currentDomain.GetChildSequences())
            {
                if (sequence.HasIntegrationId == true)
                {
                    State.AddEntryInReportDataTable(sequence.Id, sequence.IntegrationId.Value, ObjectType.Sequence, currentDomain.Id, sequence.Path.FullPath, notApplicable, notApplicable);
                }
            }
        }

        /// <summary>
        /// Each variable with an id gets a row, followed by one row per state. A state row has
        /// integration id 0, the variable as its parent, the variable's id as parent integration id
        /// and the state's number as sequence number. Example: variable 30 with id 200 and state
        /// number 2 gives a state row (stateId, 0, VariableState, 30, name, 200, 2).
        /// </summary>
        private void AddVariableAndVariableStatesToReportTable()
        {
            foreach (Variable variable in currentDomain.GetChildVariables())
            {
                if (variable.HasIntegrationId == true)
                {
                    State.AddEntryInReportDataTable(variable.Id, variable.IntegrationId.Value, ObjectType.Variable, currentDomain.Id, variable.Path.FullPath, notApplicable, notApplicable);

                    foreach (VariableState state in variable.GetChildVariableStates())
                    {
                        State.AddEntryInReportDataTable(state.Id, notApplicable, ObjectType.VariableState, variable.Id, state.Name, variable.IntegrationId.Value, state.VariableStateNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the offset value is valid or not or is within the maximum integration ID range and integration ID base address is valid or not.
        /// </summary>
        /// <param name="offsetValue">Holds the value of Offset to be applied to all integration Ids</param>
        /// <returns>True if Offset to be applied is valid to integration ID and integration ID base address, False otherwise.</returns>
        private bool CanApplyOffsetToIntegrationId(int offsetValue)
        {
            // Rejects offsets that would push the smallest id to 0 or below. Example: minimum 5
            // with offset -5 gives 0 and is refused, while -4 gives 1 and is allowed. The single
            // exception is an empty table with offset 0. Positive offsets on an empty table pass,
            // and negative ones fail.
            bool isValidOffsetInput = true;

            //check if offset makes integrationId values negative value or not
            if ((MinimumIntegrationId + offsetValue) <= 0 && !(offsetValue == 0 && MinimumIntegrationId == 0))
            {
                isValidOffsetInput = false;
            }
            //check where the new max integrationId or integrationIdBAseAddress value exceed Int32 max value or not.
            else if ((MaximumIntegrationId + offsetValue) >= int.MaxValue || (IntegrationIdBaseAddress + offsetValue) >= int.MaxValue)
            {
                // uint plus int is computed as long, so the sums cannot wrap. Example: a maximum
                // of 2,147,483,640 plus 10 reaches int.MaxValue and is refused; the base address
                // is held to the same bound.
                isValidOffsetInput = false;
            }

            return isValidOffsetInput;
        }

        /// <summary>
        /// Determines whether an integration ID is in use for this product or not.
        /// Gets the first domain in the domain collection for the project, if GCU count is 0 then determine if 
        /// the integration ID is in use. 
        /// </summary>
        /// <param name="integrationId">Integration ID to check against.</param>
        /// <returns>True if integration is in use for this product, false otherwise.</returns>
        private bool DetermineIfIntegrationIdInUseForProduct(uint integrationId)
        {
            // Reports an id as in use only when a first domain exists and its GCUCount is zero;
            // otherwise the answer is always false.
            Domain domain = Project.Fetch().GetDomains().FirstOrDefault();
            if (domain != null)
            {
                if (domain.GCUCount == 0)
                {
                    return this.IsIntegrationIdInUse(integrationId);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns if multiple ShadeGroups or Zones are using the same integration ID
        /// </summary>
        /// <returns>Returns true if multiple ShadeGroups or Zones using the same integration ID</returns>
        private bool DoDuplicateIntegrationIDsExists()
        {
            // Uses the same GCUCount gate as the in-use check, and since
            // GetDuplicateIntegrationIds is empty outside edit mode, this is always false outside
            // an edit.
            bool retVal = false;

            Domain domain = Project.Fetch().GetDomains().FirstOrDefault();
            if (domain != null)
            {
                if (domain.GCUCount == 0 && GetDuplicateIntegrationIds().Count > 0)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Determines if this data tables has any valid rows.
        /// If there are valid rows then return true, otherwise false.
        /// </summary>
        /// <returns>Returns true if valid rows, false otherwise.</returns>
        private bool IsDataTableHaveAnyValidRow()
        {
            // Stops at the first row not marked Deleted; an empty table gives false.
            bool hasValidRows = false;

            foreach (DataRow r in State.IntegrationIdDataTable.Rows)
            {
                hasValidRows = r.RowState != DataRowState.Deleted;
                if (hasValidRows)
                {
                    break;
                }
            }

            return hasValidRows;
        }

        /// <summary>
        /// Commits are all or nothing: a single duplicate blocks every row. Otherwise each live row
        /// whose edit value differs has it copied into the committed column.
        /// </summary>
        private void TryCommitAllChanges()
        {
            if (!this.DoDuplicateIntegrationIDsExists())
            {
                foreach (DataRow dataRow in State.IntegrationIdDataTable.Rows)
                {
                    if (dataRow.RowState != DataRowState.Deleted && (uint)dataRow[integrationIdColumnName] != (uint)dataRow[integrationIdEditValueColumnName])
                    {
                        dataRow[integrationIdColumnName] = dataRow[integrationIdEditValueColumnName];
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// InternalState is the internal state for IntegrationIdManager.
        /// It contains all the internal state for IntegrationIdManager.
        /// This way, we can track and save the internal state easily and convinientlsy.
        /// </summary>
        private class InternalState
        {
            /// <summary>
            /// Encapulated IntegrationIdManager.
            /// </summary>
            private readonly IntegrationIdManager integrationIdManager;

            /// <summary>
            /// Holds the dataset for report data.
            /// </summary>
            private DataSet reportDataSet;

            /// <summary>
            /// Initializes a new instance of the <see cref="InternalState"/> class.
            /// </summary>
            public InternalState(IntegrationIdManager integrationIdManager)
            {
                // The owning manager is kept for the lifetime of the state.
                this.integrationIdManager = integrationIdManager;
            }

            /// <summary>
            /// Gets or sets sequence number for area.
            /// </summary>
            public uint AreaSequenceNumber
            {
                // Incremented with a postfix ++ at each leaf area, so the first leaf gets the
                // value GetReportData set, which is 1.
                get;
                set;
            }

            /// <summary>
            /// Gets Intergration Id dataset.
            /// </summary>
            public DataSet DataSet
            {
                // Holds IntegrationIdDataTable with constraints enforced; Reset disposes it.
                get;
                private set;
            }

            /// <summary>
            /// Gets integration ID data rows in the data table.
            /// </summary>
            public DataRowCollection IntegrationIdDataRows
            {
                // The same collection as IntegrationIdDataTable.Rows, captured when the table is
                // built.
                get;
                private set;
            }

            /// <summary>
            /// Gets integration Id data table.
            /// </summary>
            public DataTable IntegrationIdDataTable
            {
                get;
                private set;
            }

            /// <summary>
            /// Gets or sets a value indicating whether modification was performed successfully and requires a save.
            /// </summary>
            public bool IsDirty
            {
                // Set by the manager's mutating members and cleared only by a successful Save.
                get;
                set;
            }

            /// <summary>
            /// Gets or sets editing or read-only mode.
            /// </summary>
            public Mode Mode
            {
                // Switched to Edit by BeginEdit and back to Readonly by EndEdit, CancelEdit and
                // LoadLastValidIntegrationIds.
                get;
                set;
            }

            /// <summary>
            /// Gets or sets report data table.
            /// </summary>
            public DataTable ReportDataTable
            {
                // Null until the first GetReportData call builds it.
                get;
                set;
            }

            /// <summary>
            /// Gets or sets a value indicating whether to disable some IntegrationIdManager update rules.
            /// Since integrationIdManager data table is also used for rollback purposes, a starting point 
            /// must be saved. In this case, the original integration ids set by the user is used as the 
            /// starting point, but some update rule must be disabled. Such is the case for ShadeZone updates.
            /// Because all ShadeZone integration ids must be equal to its ShadeGroup integration id, when reverting
            /// back to the start point, if a shadegroup integration id was reverted back, then the associated ShadeZone integration ids 
            /// must be updated; otherwise the ShadeGroup will always be able to be assigned to the ShadeZone.
            /// </summary>
            public bool RollBackInProgress
            {
                get;
                set;
            }

            /// <summary>
            /// True only while LoadLastValidIntegrationIds runs; UpdateIntegrationId checks it
            /// before refreshing the last-valid column.
            /// </summary>
            public bool SuppressUpdateRule
            {
                get;
                set;
            }

            /// <summary>
            ///  Adds all areas and descendants of them.
            /// </summary>
            /// <param name="area">Area whose leaf areas and their contents are added to the report.</param>
            public void AddAllAreasAndDescendantsToReportTable(Area area)
            {
                //// If the area is a leaf, 
                /////   a) Get the area integration ID,
                /////   b) Set the areaIntegration Id - area integration ID set in A.
                /////   c) Add the entry with sequence number - the sequence number field set in E.
                /////   d) Add zones with the areaIntegrationId parameter.
                /////   e)Increment the sequence and use it for the next area. Note that nonleaf areas are not added in the report.
                if (area.IsLeaf)
                {
                    // Stays 0 for an area without an id, and is passed to the area's zones, shade
                    // groups and devices as their parent integration id.
                    uint areaIntegrationId = 0;
                    if (area.HasIntegrationId == true)
                    {
                        // The parent value is read through the manager GetManager returns, while
                        // the area's own row uses area.IntegrationId.
                        areaIntegrationId = IntegrationIdManager.GetManager().GetIntegrationId(area).Value;
                        this.AddEntryInReportDataTable(area.Id, area.IntegrationId.Value, ObjectType.Area, 0, area.Path.FullPath, IntegrationIdManager.notApplicable, this.AreaSequenceNumber++);
                    }
                    else
                    {
                        this.AddEntryInReportDataTable(area.Id, IntegrationIdManager.notApplicable, ObjectType.Area, 0, area.Path.FullPath, IntegrationIdManager.notApplicable, this.AreaSequenceNumber++);
                    }

                    this.AddAllZonesInReportTable(area, areaIntegrationId);
                    this.AddAllShadeGroupsInReportTable(area, areaIntegrationId);
                    this.AddAllControlStationDevicesInReportTable(area, areaIntegrationId);
                    this.AddAllEnclosureDevicesInReportTable(area, areaIntegrationId);
                }
                else
                {
                    // Non-leaf areas produce no row themselves; only their leaf descendants are
                    // numbered and reported.
                    foreach (Area childArea in area.GetAreas())
                    {
                        this.AddAllAreasAndDescendantsToReportTable(childArea);
                    }
                }
            }

            /// <summary>
            /// Adds Integration Id's for each object in the system.
            /// If edit mode and the Data tables have no rows for DomainControlBase, then create new entry in integration data row.
            /// </summary>
            /// <param name="domainControlBaseId">ID of the domain control base to assign to the integration ID.</param>
            /// <param name="integrationId">Integration ID to set to the objects.</param>
            /// <param name="objectType">object type of the Domain Control BAse.</param>
            public void AddEntry(uint domainControlBaseId, uint integrationId, ObjectType objectType)
            {
                // Outside edit mode this does nothing, so AddItegrationId guards the mode before
                // calling it.
                if (this.Mode == Mode.Edit)
                {
                    // The lookup does not filter on the edit value, so a row removed in this
                    // session (edit value 0) is found again and revived instead of tripping the
                    // unique object-id constraint.
                    DataRow[] integrationIdDataRow = this.IntegrationIdDataTable.Select(string.Format("{0} = {1}", domainControlBaseObjectIdColumnName, domainControlBaseId));
                    if (integrationIdDataRow == null || integrationIdDataRow.Length == 0)
                    {
                        // Values fill the columns by position: object id, committed id, type, then
                        // edit value. The last-valid column is left empty for the caller to fill
                        // through SaveLastValidIntegrationIds.
                        IntegrationIdDataRows.Add(new object[] { domainControlBaseId, integrationId, Convert.ToUInt16(objectType), integrationId });
                    }
                    else
                    {
                        // Both the edit and the committed value are set directly, bypassing
                        // TryCommitAllChanges and its duplicate gate.
                        SetIntegrationIdInDataRow(integrationIdDataRow[0], integrationId);
                        integrationIdDataRow[0][integrationIdColumnName] = integrationIdDataRow[0][integrationIdEditValueColumnName];
                    }
                }
            }

            /// <summary>
            /// Values map by position to the columns built in CreateReportDataTable: id,
            /// integration id, type, parent id, path, parent integration id, sequence number. A
            /// repeated object id violates the unique constraint and throws ConstraintException.
            /// </summary>
            public void AddEntryInReportDataTable(uint domainControlBaseId, uint integrationId, ObjectType objectType, uint parentId, string fullPath, uint parentIntegrationId, uint sequenceNumber)
            {
                ReportDataTable.Rows.Add(new object[] { domainControlBaseId, integrationId, objectType, parentId, fullPath, parentIntegrationId, sequenceNumber });
            }

            /// <summary>
            /// Clears the integration IDs in the data table and when modifying/readding
            /// rows into the data table.
            /// </summary>
            /// <exception cref="BelridorException">Thrown if the mode is not Edit.</exception>
            public void ClearIntegrationIds()
            {
                // Clearing relies on the edit-value column, so it is refused outside edit mode.
                if (this.Mode != Mode.Edit)
                {
                    throw new BelridorException(I18NStringKey.BelridorException_IntegrationManager_ClearIdReadonlyOnlyErrorMessage);
                }

                // The loop runs backwards because Rows.Remove shrinks the collection. Unsaved
                // Added rows are dropped, other live rows are marked with edit value 0, and
                // Deleted rows are left as they are.
                for (int index = IntegrationIdDataRows.Count - 1; index > -1; index--)
                {
                    if (IntegrationIdDataRows[index].RowState == DataRowState.Added)
                    {
                        IntegrationIdDataTable.Rows.Remove(IntegrationIdDataRows[index]);
                    }
                    else if (IntegrationIdDataRows[index].RowState != DataRowState.Deleted)
                    {
                        IntegrationIdDataRows[index][integrationIdEditValueColumnName] = 0;
                    }
                }
            }

            /// <summary>
            /// Create and load data set.
            /// </summary>
            public void CreateAndLoadDataSet()
            {
                // The object id column is typed long, while the rest of the code reads it through
                // Convert.ToUInt32.
                DataColumn domainControlBaseIdColumn = new(domainControlBaseObjectIdColumnName, typeof(long));
                DataColumn integrationIdColumn = new(integrationIdColumnName, typeof(uint));
                DataColumn domainControlBaseObjectTypeColumn = new(domainControlBaseObjectTypeColumnName, typeof(ObjectType));
                this.IntegrationIdDataTable = new(integrationIdTableName)
                {
                    Locale = I18NManager.InvariantCulture
                };
                IntegrationIdDataTable.Columns.Add(domainControlBaseIdColumn);
                IntegrationIdDataTable.Columns.Add(integrationIdColumn);
                IntegrationIdDataTable.Columns.Add(domainControlBaseObjectTypeColumn);
                // The unique constraint on object id keeps the mapping one object to one row; the
                // integration id column has no such constraint, so duplicates can be represented
                // and are detected by code instead.
                IntegrationIdDataTable.Constraints.Add("UniqueDomainControlBaseObjectId", domainControlBaseIdColumn, true);
                IntegrationIdDataRows = IntegrationIdDataTable.Rows;

                DataSet = new()
                {
                    Locale = I18NManager.InvariantCulture
                };
                DataSet.Tables.Add(IntegrationIdDataTable);
                DataSet.EnforceConstraints = true;

                // Loading runs after the schema and constraints exist, so the provider fills typed
                // columns and any repeated object id fails the load.
                this.LoadIntegrationIdDataTable();
            }

            /// <summary>
            /// Builds the seven-column report schema with a unique object id, typed uint here,
            /// inside its own data set with constraints enforced.
            /// </summary>
            public void CreateReportDataTable()
            {
                ReportDataTable = new DataTable(reportDataTableName);
                DataColumn domainControlBaseObjectIdColumn = new(domainControlBaseObjectIdColumnName, typeof(uint));
                DataColumn integrationIdColumn = new(integrationIdColumnName, typeof(uint));
                DataColumn domainControlBaseObjectTypeColumn = new(domainControlBaseObjectTypeColumnName, typeof(ObjectType));
                DataColumn domainControlBaseParentIdColumn = new(domainControlBaseParentIdColumnName, typeof(uint));
                DataColumn domainControlBaseObjectFullPathColumn = new(domainControlBaseObjectFullPathColumnName, typeof(string));
                DataColumn parentIntegrationIdColumn = new(parentIntegrationIdColumnName, typeof(uint));
                DataColumn sequenceNumberedColumn = new(sequenceNumberedColumnName, typeof(uint));

                ReportDataTable.Columns.Add(domainControlBaseObjectIdColumn);
                ReportDataTable.Columns.Add(integrationIdColumn);
                ReportDataTable.Columns.Add(domainControlBaseObjectTypeColumn);
                ReportDataTable.Columns.Add(domainControlBaseParentIdColumn);
                ReportDataTable.Columns.Add(domainControlBaseObjectFullPathColumn);
                ReportDataTable.Columns.Add(parentIntegrationIdColumn);
                ReportDataTable.Columns.Add(sequenceNumberedColumn);

                ReportDataTable.Constraints.Add("UniqueDomainControlBaseObjectId", domainControlBaseObjectIdColumn, true);

                this.reportDataSet = new DataSet()
                {
                    Locale = I18NManager.InvariantCulture
                };
                this.reportDataSet.Tables.Add(ReportDataTable);

                this.reportDataSet.EnforceConstraints = true;
            }

            /// <summary>
            /// Gets a Read-only collection of domain control base ids from a specified data row.
            /// </summary>
            /// <param name="dataRows">A data row to serve as the basis for the collection.</param>
            /// <returns>A read only collection of the specified data row's domain control base ids.</returns>
            public ReadOnlyCollection<uint?> GetDomainControlBaseIdFromDataRows(DataRow[] dataRows)
            {
                // Ids come back in the order Select returned the rows, each converted to uint.
                List<uint?> domainControlBaseIds = new List<uint?>();

                foreach (DataRow d in dataRows)
                {
                    domainControlBaseIds.Add(Convert.ToUInt32(d[domainControlBaseObjectIdColumnName]));
                }

                return domainControlBaseIds.AsReadOnly();
            }

            /// <summary>
            /// Gets integration ID data row from the domain control base ID.
            /// </summary>
            /// <param name="domainControlBaseId">Domain control base ID to get IntegrationId data table row.</param>
            /// <returns>Returns null if there are no rows in data table, otherwise returns the row.</returns>
            public DataRow GetIntegrationIdDataRowFromDomainControlBaseId(uint domainControlBaseId)
            {
                // DataTable.Select with a filter returns current rows only, so rows marked Deleted
                // are never found. The unique constraint leaves at most one match.
                DataRow[] dataRows = this.IntegrationIdDataTable.Select(string.Format("{0} = {1}", domainControlBaseObjectIdColumnName, domainControlBaseId));
                if (dataRows == null || dataRows.Length == 0)
                {
                    return null;
                }

                // In edit mode a zero edit value means removed in this session, so the row is
                // reported as absent.
                if (this.Mode == Mode.Edit)
                {
                    // if its zero is to be deleted at the end of the transaction using edit mode.
                    if (Convert.ToUInt32(dataRows[0][integrationIdEditValueColumnName]) != IntegrationIdManager.notApplicable)
                    {
                        return dataRows[0];
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return dataRows[0];
                }
            }

            /// <summary>
            /// Retrieves data rows which an integration Id is the same up as the integration Id passed into this method.
            /// </summary>
            /// <param name="integrationId">Integration Id to search for matches against.</param>
            /// <returns>An array of data rows with an equal integrationId.</returns>
            public DataRow[] GetIntegrationIdDataRowFromIntegrationId(uint integrationId)
            {
                DataRow[] dataRows;
                // In edit mode the match is made on pending edit values, otherwise on committed
                // ids.
                if (this.Mode == Mode.Edit)
                {
                    dataRows = this.IntegrationIdDataTable.Select(string.Format("{0} = {1}", integrationIdEditValueColumnName, integrationId));
                }
                else
                {
                    dataRows = this.IntegrationIdDataTable.Select(string.Format("{0} = {1}", integrationIdColumnName, integrationId));
                }

                // Callers receive null, not an empty array, when nothing matches.
                if (dataRows == null || dataRows.Length == 0)
                {
                    return null;
                }

                return dataRows;
            }

            /// <summary>
            /// Gets the integration ID from the data row.
            /// </summary>
            /// <param name="dataRow">Data row to get the integration ID.</param>
            /// <returns>Returns the integration ID.</returns>
            public uint GetIntegrationIdFromDataRow(DataRow dataRow)
            {
                if (this.Mode == Mode.Edit)
                {
                    return Convert.ToUInt32(dataRow[integrationIdEditValueColumnName]);
                }

                return Convert.ToUInt32(dataRow[integrationIdColumnName]);
            }

            /// <summary>
            /// Saving any changes to the integration ID data table. 
            /// This is performed only when there are existing modifications.
            /// </summary>
            /// <exception cref="Infrastructure.ExceptionFramework.BelridorException">Thrown if in edit mode.</exception>
            public void SaveIntegrationIdDataTable()
            {
                // Refused in edit mode, so the temporary edit and last-valid columns are never
                // part of a saved table.
                if (this.Mode == Mode.Edit)
                {
                    throw new BelridorException(I18NStringKey.BelridorException_IntegrationManager_SaveIdReadonlyOnlyErrorMessage);
                }

                using (IDBProvider provider = this.CreateIntegrationIdDataTableDBProvider())
                {
                    provider.SaveDataTable(IntegrationIdDataTable);
                    // AcceptChanges runs after the provider save: Added and Modified rows become
                    // Unchanged and Deleted rows are removed. Later RowState == Added checks
                    // therefore see only rows added since this save.
                    IntegrationIdDataTable.AcceptChanges();
                }
            }

            /// <summary>
            /// Copies the edit value into the last-valid column for every live row; it needs both
            /// edit columns, so it is only valid inside an edit session.
            /// </summary>
            public void SaveLastValidIntegrationIds()
            {
                foreach (DataRow dataRow in IntegrationIdDataTable.Rows)
                {
                    if (dataRow.RowState != DataRowState.Deleted)
                    {
                        dataRow[integrationIdLastValidValueColumnName] = dataRow[integrationIdEditValueColumnName];
                    }
                }
            }

            /// <summary>
            /// Only the edit value changes here; the committed id follows only through
            /// TryCommitAllChanges or AddEntry.
            /// </summary>
            public void SetIntegrationIdInDataRow(DataRow dataRow, uint newIntegrationId)
            {
                dataRow[integrationIdEditValueColumnName] = newIntegrationId;
            }

            /// <summary>
            /// Device rows use the display name in the path column, the area as parent and the
            /// area's integration id, or 0, as parent integration id.
            /// </summary>
            private void AddAllControlStationDevicesInReportTable(Area area, uint areaIntegrationId)
            {
                foreach (ControlStation controlStation in area.GetControlStations())
                {
                    foreach (ControlStationDevice device in controlStation.GetControlStationDevices())
                    {
                        if (device.HasIntegrationId == true)
                        {
                            AddEntryInReportDataTable(device.Id, device.IntegrationId.Value, device.ObjectType, area.Id, device.DisplayName, areaIntegrationId, notApplicable);
                        }
                    }
                }
            }

            private void AddAllEnclosureDevicesInReportTable(Area area, uint areaIntegrationId)
            {
                foreach (EnclosureDevice enclosureDevice in area.GetEnclosureDevices())
                {
                    if (enclosureDevice.HasIntegrationId == true)
                    {
                        AddEntryInReportDataTable(enclosureDevice.Id, enclosureDevice.IntegrationId.Value, enclosureDevice.ObjectType, area.Id, enclosureDevice.DisplayName, areaIntegrationId, notApplicable);
                    }
                }
            }

            private void AddAllShadeGroupsInReportTable(Area area, uint areaIntegrationId)
            {
                // Only shade groups with assigned shades are candidates, and only those with an id
                // are added.
                foreach (ShadeGroup shadeGroup in area.GetShadeGroupsWithAssignedShades())
                {
                    if (shadeGroup.HasIntegrationId == true)
                    {
                        AddEntryInReportDataTable(shadeGroup.Id, shadeGroup.IntegrationId.Value, shadeGroup.ObjectType, area.Id, shadeGroup.DisplayName, areaIntegrationId, notApplicable);
                    }
                }
            }

            private void AddAllZonesInReportTable(Area area, uint areaIntegrationId)
            {
                foreach (Zone zone in area.GetZones())
                {
                    /////If the zone object has an integration Id, add this to the report data table
                    ///// a) If this zone is an occupancy zone, add a 1, else add a zero to indicate this zone will be a sub row of area for export.
                    if (zone.HasIntegrationId == true)
                    {
                        // Occupancy-group zones get sequence number 1 and all other zones 0.
                        if (zone.ControlType != ControlType.OccupancyGroup)
                        {
                            AddEntryInReportDataTable(zone.Id, zone.IntegrationId.Value, zone.ObjectType, area.Id, zone.Name, areaIntegrationId, notApplicable);
                        }
                        else
                        {
                            AddEntryInReportDataTable(zone.Id, zone.IntegrationId.Value, zone.ObjectType, area.Id, zone.Name, areaIntegrationId, 1);
                        }
                    }
                }
            }

            /// <summary>
            /// Creates the integration Id data table db provider for calling to update the Database from a data table.
            /// </summary>
            /// <returns>Returns the integration id data table db provider.</returns>
            private IDBProvider CreateIntegrationIdDataTableDBProvider()
            {
                // The provider is built from the delete, insert, select and update procedure names
                // used for the table.
                IDBProvider provider = DataAccessManager.NewProjectDataSetProvider(
                                    "del_IntegrationID",
                                    "ins_IntegrationID",
                                    "sel_IntegrationIDAll",
                                    "upd_IntegrationID");

                // Object id is bound to every command, the integration id as Decimal to insert and
                // update only, and the type to update only.
                provider.AddColumnToDataSetCommands(IntegrationIdDataTable.Columns[domainControlBaseObjectIdColumnName], "@DomainControlBaseObjectID", DataSetCommandTypes.All);
                provider.AddColumnToDataSetCommands(IntegrationIdDataTable.Columns[integrationIdColumnName], DbType.Decimal, "@IntegrationID", DataSetCommandTypes.InsertUpdate);
                provider.AddColumnToDataSetCommands(IntegrationIdDataTable.Columns[domainControlBaseObjectTypeColumnName], "@DomainControlBaseObjectType", DataSetCommandTypes.Update);

                return provider;
            }

            /// <summary>
            /// Loads the data tables of integration ids in this manager.
            /// </summary>
            private void LoadIntegrationIdDataTable()
            {
                // Each load and save builds its own provider and disposes it when done.
                using (IDBProvider provider = this.CreateIntegrationIdDataTableDBProvider())
                {
                    provider.LoadDataTable(IntegrationIdDataTable);
                }
            }
        }
    }
}
