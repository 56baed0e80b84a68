/*
 * Builds the change record for a saved fixture assignment. The base class reads the row by
 * ObjectID, and the reader overload of GetProcessorDBData wraps it in a FixtureAssignmentDBData.
 * PopulatePropertyData copies the parent link. Only an update adds values, five columns keyed by
 * their FixtureAssignmentTableColumns value; inserts and other actions leave just the parent link
 * and raise nothing.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader;

public class FixtureAssignmentSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{
    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.FixtureAssignment;
    /// <summary>
    /// Column names of FixtureAssignmentTableColumns in declaration order.
    /// </summary>
    public override IList<string> TableColumns => Enum.GetNames(typeof(SQLiteDBInfo.FixtureAssignmentTableColumns));

    public FixtureAssignmentSQLiteDataReader(uint systemId) : base(systemId)
    {
    }

    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new FixtureAssignmentDBData(reader);
    }

    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        var fixtureAssignmentDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as FixtureAssignmentDBData;
        // A null after the as-cast returns before the parent link is set.
        if(fixtureAssignmentDBData == null)
        {
            return;
        }

        databaseModificationsDBData.ParentID = fixtureAssignmentDBData.ParentID;
        databaseModificationsDBData.ParentType = fixtureAssignmentDBData.ParentType;
        // The property keys below are the uint values of FixtureAssignmentTableColumns entries.
        if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Update)
        {
            databaseModificationsDBData.AddProperty((uint)FixtureAssignmentTableColumns.Etag, fixtureAssignmentDBData.Etag);
            databaseModificationsDBData.AddProperty((uint)FixtureAssignmentTableColumns.NumberOfFixtures, fixtureAssignmentDBData.NumberOfFixtures);
            databaseModificationsDBData.AddProperty((uint)FixtureAssignmentTableColumns.RefFixtureID, fixtureAssignmentDBData.RefFixtureId);
            databaseModificationsDBData.AddProperty((uint)FixtureAssignmentTableColumns.SortOrder, fixtureAssignmentDBData.SortOrder);
            // The ExtendedObjectID key carries the data object's ExtendedObjectID.
            databaseModificationsDBData.AddProperty((uint)FixtureAssignmentTableColumns.ExtendedObjectID, fixtureAssignmentDBData.ExtendedObjectID);
        }
    }
}
