/*
 * Turns a changed advanced-toggle programming model into the parent link and property list of its
 * modification record, reading the stored row by object ID through the inherited lookup. Only
 * updates add properties: the extended object ID and the on, off and double-tap preset IDs, each
 * under its PropertyId key. New and other actions get only the parent ID and type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
  public class AdvancedToggleProgrammingModelSQLiteDataReader: ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
  {
    public override SQLiteTables SQLiteTable => SQLiteTables.AdvancedToggleProgrammingModel;

    public override IList<string> TableColumns => typeof(AdvancedToggleProgrammingModelTableColumns).GetEnumNames();

    public AdvancedToggleProgrammingModelSQLiteDataReader(uint systemId)
      : base(systemId)
    {
    }

    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
      return new AdvancedToggleProgrammingModelDBData(reader);
    }

    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
      // A null result, from a missing row or another data type, leaves the record unchanged.
      var databaseData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as AdvancedToggleProgrammingModelDBData;
      if (databaseData != null)
      {
        databaseModificationsDBData.ParentID = databaseData.ParentID;
        databaseModificationsDBData.ParentType = databaseData.ParentType;

        switch (databaseModificationsDBData.DatabaseUpdateAction)
        {
          // There is no New case, so a newly created model carries no property values in its
          // record.
          case DatabaseUpdateActions.Update:
            databaseModificationsDBData.AddProperty(
              (uint)PropertyId.AdvanceToggleProgrammingModelExtendedObject,
              databaseData.ExtendedObjectID);
            databaseModificationsDBData.AddProperty(
              (uint)PropertyId.AdvanceToggleProgrammingModelOnPreset,
              databaseData.OnPresetID);
            databaseModificationsDBData.AddProperty(
              (uint)PropertyId.AdvanceToggleProgrammingModelOffPreset,
              databaseData.OffPresetID);
            databaseModificationsDBData.AddProperty(
              (uint)PropertyId.AdvancedToggleProgrammingModelDoubleTapPreset,
              databaseData.DoubleTapPresetID);
            break;
        }
      }
    }
  }
}
