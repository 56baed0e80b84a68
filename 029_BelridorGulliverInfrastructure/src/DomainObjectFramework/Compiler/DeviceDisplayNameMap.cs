/*
 * Collects one display name per domain object during a compile and writes them to the project
 * database. OnBeforeCompile empties the in-memory table, and callers then use the static Add
 * overloads while compiling. OnAfterCompile calls Save, which first runs
 * del_DeviceDisplayNameMapAll to empty the stored table and then inserts every in-memory row
 * through a transactional provider. All static members work through the single instance created
 * when the class is first used, so every caller shares one table.
 */
using System;
using System.Data;

using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
   {
   /// <summary>
   /// Class responsible for save table tblDeviceDisplayNameMap.
   /// </summary>
   public class DeviceDisplayNameMap: CompilerProcessorBase, IDisposable
      {
      /// <summary>
      /// Created eagerly by the static initializer; the private constructor keeps it the only
      /// instance.
      /// </summary>
      private static DeviceDisplayNameMap instance = new DeviceDisplayNameMap();
      private const Int32 domainObjectIdColumnIndex = 0;
      private const Int32 displayNameColumnIndex = 1;
      private const string domainObjectIdColumnName = "DomainObjectID";
      private const string displayNameColumnName = "DisplayName";
      /// <summary>
      /// DataColumn.MaxLength makes the table reject a display name longer than 128 characters with
      /// an ArgumentException when the row is added.
      /// </summary>
      private const Int32 displayNameColumnMaxLength = 128;
      private DataTable deviceToDisplayNameMapDataTable;

      /// <summary>
      /// Constructor.
      /// </summary>
      private DeviceDisplayNameMap() { }

      /// <summary>
      /// Returns the only instance of this class.
      /// </summary>
      public static DeviceDisplayNameMap Instance { get { return instance; } }

      /// <summary>
      /// Get DataTable.
      /// </summary>
      private DataTable DeviceToDisplayNameMapDataTable
         {
         get
            {
            // The table and its schema are built on first use, and built again after Dispose has
            // set the field back to null.
            if (deviceToDisplayNameMapDataTable == null)
               {
               deviceToDisplayNameMapDataTable = new DataTable();
               // The ID column is typed Int64, so a UInt32 ID such as 4000000000 fits without loss
               // when the row is added.
               deviceToDisplayNameMapDataTable.Columns.Add(domainObjectIdColumnName, typeof(Int64));
               deviceToDisplayNameMapDataTable.Columns.Add(displayNameColumnName, typeof(String)).MaxLength = displayNameColumnMaxLength;
               // The primary key makes the table itself refuse a second row with the same ID. Add
               // checks first, so a duplicate is skipped instead of raising an error.
               deviceToDisplayNameMapDataTable.PrimaryKey = new DataColumn[] { deviceToDisplayNameMapDataTable.Columns[domainObjectIdColumnIndex] };
               }
            return deviceToDisplayNameMapDataTable;
            }
         }

      /// <summary>
      /// Add device ID and device display name to Data table.
      /// </summary>
      /// <param name="domainObject">Domain object.</param>
      /// <param name="displayName">Device name.</param>
      public static void Add(IDomainObject domainObject, String displayName)
         {
         Add(domainObject.Id, displayName);
         }

      /// <summary>
      /// Add device ID and device display name to Data table.
      /// </summary>
      /// <param name="domainObjectId">Domain bject ID.</param>
      /// <param name="displayName">Device name.</param>
      public static void Add(UInt32 domainObjectId, String displayName)
         {
         // The first name wins. If a row for the ID already exists, a later call with another name
         // is ignored: Add(7, "Hall") followed by Add(7, "Lobby") keeps "Hall".
         if (Instance.FindRow(domainObjectId) == null)
            {
            Instance.DeviceToDisplayNameMapDataTable.Rows.Add(new Object[] { domainObjectId, displayName });
            }
         }

      /// <summary>
      /// Clears the DataTable.
      /// </summary>
      public static void Clear()
         {
         Instance.DeviceToDisplayNameMapDataTable.Clear();
         }

      /// <summary>
      /// Saves the DataTable.
      /// </summary>
      public static void Save()
         {
         // The stored table is emptied first, so after the insert that follows it holds exactly
         // the rows of this compile, with nothing left from an earlier one.
         using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("del_DeviceDisplayNameMapAll"))
            {
            dataProvider.ExecuteNonQuery();
            }

         // Every row goes through the ins_DeviceDisplayNameMap command inside a transaction; only
         // insert column mappings are set up.
         using (IDBProvider dataProvider = CreateDBProvider(true))
            {
            dataProvider.SaveDataTable(Instance.DeviceToDisplayNameMapDataTable);
            }
         }

      #region private methods

      private static IDBProvider CreateDBProvider(Boolean withTransaction)
         {
         IDBProvider dataProvider;

         // Save only calls the true branch. The delete, select and update procedure names are
         // empty because this table is only ever inserted.
         if (withTransaction)
            {
            dataProvider = DataAccessManager.NewProjectDataSetProviderWithTransaction(String.Empty,
                                                                                      "ins_DeviceDisplayNameMap",
                                                                                      String.Empty,
                                                                                      String.Empty);
            }
         else
            {
            dataProvider = DataAccessManager.NewProjectDataSetProvider(String.Empty,
                                                                       "ins_DeviceDisplayNameMap",
                                                                       String.Empty,
                                                                       String.Empty);
            }

         // Binds each table column to the insert parameter of the same name.
         dataProvider.AddColumnToDataSetCommands(Instance.DeviceToDisplayNameMapDataTable.Columns[domainObjectIdColumnName],
                                                 domainObjectIdColumnName,
                                                 DataSetCommandTypes.Insert);
         dataProvider.AddColumnToDataSetCommands(Instance.DeviceToDisplayNameMapDataTable.Columns[displayNameColumnName],
                                                 displayNameColumnName,
                                                 DataSetCommandTypes.Insert);
         return dataProvider;
         }

      /// <summary>
      /// Finds rows matching a specified domain object ID.
      /// </summary>
      /// <param name="domainObjectId">UInt32: The domain object ID.</param>
      private DataRow FindRow(UInt32 domainObjectId)
         {
         // Builds a filter such as "DomainObjectID = 42" and returns the first match, or null when
         // there is none.
         DataRow[] dataRows = Instance.DeviceToDisplayNameMapDataTable.Select(string.Format("{0} = {1}",
                                                                                            domainObjectIdColumnName,
                                                                                            domainObjectId));
         if (dataRows.Length == 0)
            {
            return null;
            }
         return dataRows[0];
         }
      #endregion

      #region CompilerProcessorBase implementation
      
      public override void OnBeforeCompile()
         {
         // Starts each compile with an empty table, so names from an earlier compile are not saved
         // again.
         Clear();
         }

      public override void OnAfterCompile()
         {
         Save();
         }

      public override String Description { get { return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SavingTheDeviceDisplayNameMap, null); } }
      #endregion

      #region IDisposable methods

      /// <summary>
      /// Release all unmanaged resources.
      /// </summary>
      public void Dispose()
         {
         Dispose(true);
         }

      /// <summary>
      /// Release current resource.
      /// </summary>
      /// <param name="disposing">Released.</param>
      protected virtual void Dispose(Boolean disposing)
         {
         // After the table is disposed the field is reset, so the next access builds a new empty
         // table.
         if (disposing && deviceToDisplayNameMapDataTable != null)
            {
            deviceToDisplayNameMapDataTable.Dispose();
            deviceToDisplayNameMapDataTable = null;
            }
         }

      #endregion
      }
   }
