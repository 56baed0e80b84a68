/*
 * Extends the shade-fixture mapping for the VenetianFixtures table. GetDataDictionary first takes
 * the base class's column/value pairs and then adds four tilt columns when the record is a
 * VenetianFixtureData. Callers use the single Instance.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

public class VenetianFixtureSQLiteDataWriter : ShadeFixtureSQLiteDataWriter
{
        #region properties
    /// <summary>
    /// objectLock is not declared in this class, so the name resolves to the lock inherited from
    /// the base class. Creation of this instance shares that lock.
    /// </summary>
    public static VenetianFixtureSQLiteDataWriter Instance
    {
        get
        {
            if (instance == null)
            {
                lock (objectLock)
                {
                    if (instance == null)
                    {
                        instance = new VenetianFixtureSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.VenetianFixture;
    #endregion properties

    #region methods
    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        // Starting from the base map keeps the shade columns. Because Dictionary.Add throws on a
        // repeated key, none of the tilt column names may match a key the base already added.
        Dictionary<string, object> venetianDataCollection = base.GetDataDictionary(dataObject);
        VenetianFixtureData? venetianData = dataObject as VenetianFixtureData;

        // For input that is not a VenetianFixtureData, the base map is returned as is, which may
        // be empty or may hold only shade columns.
        if (venetianData != null)
        {
            // For a matching record, the tilt size, speed, jog time and jog distance go in
            // unchanged. The result is the base key count plus 4.
            venetianDataCollection.Add(VenetianFixtureTableColumns.TiltSize.ToString(), venetianData.TiltSize);
            venetianDataCollection.Add(VenetianFixtureTableColumns.TiltSpeed.ToString(), venetianData.TiltSpeed);
            venetianDataCollection.Add(VenetianFixtureTableColumns.TiltJogTime.ToString(), venetianData.TiltJogTime);
            venetianDataCollection.Add(VenetianFixtureTableColumns.TiltJogDistance.ToString(), venetianData.TiltJogDistance);
        }

        return venetianDataCollection;
    }
    #endregion methods

    #region fields
    private static VenetianFixtureSQLiteDataWriter? instance;
    #endregion fields
}
