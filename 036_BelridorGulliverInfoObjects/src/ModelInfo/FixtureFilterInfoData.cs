/*
 * Holds one in-memory table of every valid fixture option combination, loaded from the database on
 * first use and shared through a single instance. Queries can check an exact configuration against
 * the table, return the manufacturer model string of a match, or rebuild a full option list from a
 * model and a voltage. When one option changes, candidate rows are narrowed to the same family and
 * to the changed value. The row with the smallest Euclidean distance over option IDs to the
 * previous configuration is then returned as a list of dimension objects. Other queries project
 * distinct columns to combine voltages or to map between wattage IDs and fixture wattages.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

/// <summary>
/// Class responsible for getting fixture info based on its filter parameters. 
/// Gets all the filter info data from the database table 
/// and allows client to query for fixture info based on fixture parameters.
/// </summary>
public class FixtureFilterInfoData
{
    /// <summary>
    /// Lock object used only while creating the single instance; loading the table does not take
    /// it.
    /// </summary>
    private static object syncObject = new object();
    /// <summary>
    /// Cached table of option combinations; null until GetFixtureFilterInfoData first runs, then
    /// kept for the life of the process.
    /// </summary>
    private DataTable fixtureFilterInfoData;
    private static FixtureFilterInfoData instance = null;

    /// <summary>
    /// Column names used both to build the table schema and to read fields; every Field call below
    /// depends on these matching the columns added at load time.
    /// </summary>
    private const string fixtureInfoIdColumnName = @"FIXTUREINFOID";
    private const string voltageColumnName = @"VOLTAGEID";
    private const string sizeColumnName = @"SIZEID";
    private const string lampTypeColumnName = @"LAMPTYPEID";
    private const string wattageColumnName = @"WATTAGEID";
    private const string lumenOutputColumnName = @"LUMENOUTPUTID";
    private const string colorTemperatureColumnName = @"COLORTEMPERATUREID";
    private const string lensColumnName = @"LENSID";
    private const string lampsColumnName = @"LAMPSID";
    private const string mountingTypeColumnName = @"MOUNTINGTYPEID";
    private const string controlsColumnName = @"CONTROLSID";
    private const string loadTypeColumnName = @"LOADTYPEID";
    private const string optionsColumnName = @"OPTIONSID";
    private const string voltageTypeListColumnName = @"VOLTAGETYPELISTID";
    private const string shieldTypeListColumnName = @"SHIELDID";
    private const string manufacturerModelColumnName = @"MANUFACTURERMODEL";
    private const string fixtureWattageColumnName = @"FIXTUREWATTAGE";
    private const string isObsoleteColumnName = @"ISOBSOLETE";

    /// <summary>
    /// Gets the singleton instance of the <see cref="FixtureFilterInfoData"/> class.
    /// </summary>
    /// <value>The instance.</value>
    public static FixtureFilterInfoData Instance
    {
        get
        {
            // Double-checked creation: the outer test avoids taking the lock once the instance
            // exists, and the inner test stops a thread that waited on the lock from creating a
            // second instance.
            if( instance == null )
            {
                lock( syncObject )
                {
                    if( instance == null )
                    {
                        instance = new FixtureFilterInfoData();
                    }
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="FixtureFilterInfoData"/> class from being created.
    /// </summary>
    private FixtureFilterInfoData()
    {
       
    }

    /// <summary>
    /// Gets the fixture filter info data, loading it from the database on first use.
    /// </summary>
    /// <returns>Fixture filter info data table.</returns>
    private DataTable GetFixtureFilterInfoData()
    {
        // If the table has not been loaded yet, we will retrieve it from the database.
        if( Instance.fixtureFilterInfoData == null )
        {
            // Columns are declared with explicit types before loading so that the Field<int>,
            // Field<string> and Field<bool> reads elsewhere get values of those types; changing a
            // type here means changing every read of that column.
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add( fixtureInfoIdColumnName, typeof( int ) );
            dataTable.Columns.Add( voltageColumnName, typeof( int ) );
            dataTable.Columns.Add( sizeColumnName, typeof( int ) );            
            dataTable.Columns.Add( lampTypeColumnName, typeof( int ) );
            dataTable.Columns.Add( wattageColumnName, typeof( int ) );
            dataTable.Columns.Add( lumenOutputColumnName, typeof( int ) );
            dataTable.Columns.Add( colorTemperatureColumnName, typeof( int ) );
            dataTable.Columns.Add( lensColumnName, typeof( int ) );
            dataTable.Columns.Add( lampsColumnName, typeof( int ) );
            dataTable.Columns.Add( mountingTypeColumnName, typeof( int ) );
            dataTable.Columns.Add( controlsColumnName, typeof( int ) );
            dataTable.Columns.Add( loadTypeColumnName, typeof( int ) );
            dataTable.Columns.Add( optionsColumnName, typeof( int ) );
            dataTable.Columns.Add( voltageTypeListColumnName, typeof( int ) );
            dataTable.Columns.Add( shieldTypeListColumnName, typeof(int) );
            dataTable.Columns.Add( manufacturerModelColumnName, typeof( string ) );
            dataTable.Columns.Add( fixtureWattageColumnName, typeof( int ) );
            dataTable.Columns.Add( isObsoleteColumnName, typeof( bool ) );

            // The provider is disposed as soon as the table has been filled.
            using (IDBProvider provider = DataAccessManager.NewModelInfoDataSetProvider("SEL_FIXTUREFILTERDATA"))
            {
                provider.LoadDataTable(dataTable);
            }

            // Stored on this object, which is the single instance, so later calls return the
            // cached table without going to the database.
            fixtureFilterInfoData = dataTable;
        }

        // Return the table we want. 
        return fixtureFilterInfoData;
    }

    /// <summary>
    /// Determines whether [contains fixture filter info] [the specified fixture info].
    /// </summary>
    /// <param name="fixtureInfo">The fixture info.</param>
    /// <param name="fixtureParameters">The fixture parameters.</param>
    /// <returns>
    /// <c>true</c> if [contains fixture filter info] [the specified fixture info]; otherwise, <c>false</c>.
    /// </returns>
    public bool ContainsFixtureFilterInfo(FixtureInfo fixtureInfo, 
                                          System.Collections.Generic.Dictionary<FixtureDimensionType, FixtureDimension> fixtureParameters)
    {
        // Obsolete rows are excluded here, so a configuration that matches only obsolete
        // combinations counts as not contained.
        return GetMatchedDataRow(fixtureInfo, fixtureParameters, false) != null;

    }

    /// <summary>
    /// Gets the manufacturer model.
    /// </summary>
    /// <param name="fixtureInfo">The fixture info.</param>
    /// <param name="fixtureParameters">The fixture parameters.</param>
    /// <returns>Manufacturer model string</returns>
    public string GetManufacturerModel(FixtureInfo fixtureInfo, 
                                       System.Collections.Generic.Dictionary<FixtureDimensionType, FixtureDimension> fixtureParameters)
    {            
        // Uses the default of GetMatchedDataRow, which includes obsolete rows, so a model string
        // can still be found for an obsolete configuration; no match yields an empty string, not
        // null.
        DataRow row = GetMatchedDataRow(fixtureInfo, fixtureParameters);

        if (row != null)
        {
            return row.Field<string>(manufacturerModelColumnName);
        }

        return string.Empty;
    }


    /// <summary>
    /// Gets the fixture info.
    /// </summary>
    /// <param name="manufacturerMode">The manufacturer mode.</param>
    /// <param name="voltageType">Type of the voltage.</param>
    /// <param name="includeObsolete">Include obsolete manufacturer model</param>
    /// <returns>Read only collection of the fixture parameters.</returns>
    public ReadOnlyCollection<FixtureDimension> GetFixtureInfo(string manufacturerMode, VoltageTypes voltageType, bool includeObsolete = false)
    {
        // Starts with all rows; the Where below applies only when obsolete rows must be skipped.
        var data = GetFixtureFilterInfoData().AsEnumerable();
        // Query for valid fixture info records
        if (!includeObsolete)
        {
            data = GetFixtureFilterInfoData().AsEnumerable()
                .Where(info => !info.Field<bool>(isObsoleteColumnName));
        }

        // The enum is compared as its integer value, so the voltage column must use the same
        // numbering; if several rows share the model and voltage, the first one wins.
        DataRow result = data.FirstOrDefault(
            info => info.Field<int>(voltageColumnName) == (int)voltageType &&
                    info.Field<string>(manufacturerModelColumnName) == manufacturerMode);
        

        if( result == null )
        {
            // Callers get null rather than an empty collection when nothing matches.
            return null;

        }
        return CreateFixtureFilterInfoSolution(result);
    }

    /// <summary>
    /// Gets the compatible voltage for Belridor and Cree fixture.
    /// </summary>
    /// <returns>Collection of valid voltage types.</returns>
    public List<VoltageTypes> GetCompatibleVoltageForBelridorAndCreeFixture()
    {
        List<VoltageTypes> voltageTypes = new List<VoltageTypes>();
        // ToTable(true, ...) keeps distinct pairs of voltage and obsolete flag, and dropping the
        // obsolete pairs leaves each voltage once; for rows (1,false), (1,true), (2,false) the
        // result is voltages 1 and 2.
        IEnumerable<DataRow> voltageTypeRows = GetFixtureFilterInfoData().DefaultView.ToTable(true, voltageColumnName, isObsoleteColumnName)
            .AsEnumerable().Where(info => !info.Field<bool>(isObsoleteColumnName));
        foreach (DataRow voltageTypeRow in voltageTypeRows)
        {
            voltageTypes.Add((VoltageTypes)voltageTypeRow.Field<int>(voltageColumnName));
        }
        return voltageTypes;
    }

    /// <summary>
    /// Gets the compatible Unison fixture voltage.
    /// </summary>
    /// <returns>
    /// Bitwise value of compatible voltage based on enabled voltages in fixture info
    /// </returns>
    public VoltageTypes GetCompatibleVoltageForLSIFixture()
    {
        IEnumerable<DataRow> voltageTypeRows = GetFixtureFilterInfoData().DefaultView.ToTable(true, voltageTypeListColumnName, isObsoleteColumnName)
            .AsEnumerable().Where(info => !info.Field<bool>(isObsoleteColumnName));
        // Starts at zero, so an empty or all-obsolete table yields no flags.
        VoltageTypes result = 0;
        foreach (DataRow voltageTypeRow in voltageTypeRows)
        {
            // Each distinct value is OR-ed in as a set of bits; values 1 and 4 combine to 5.
            result |= (VoltageTypes)voltageTypeRow.Field<int>(voltageTypeListColumnName);
        }
        return result;
    }

    /// <summary>
    /// Gets the wattage of the unison fixture.
    /// </summary>
    /// <param name="family">The fixture family.</param>
    /// <param name="size">The fixture size.</param>
    /// <param name="wattage">The fixture wattage.</param>
    /// <returns>The fixture level wattage.</returns>
    public int GetLSIFixtureWattage(FixtureFamily family, FixtureSize size, FixtureWattageType wattage)
    {

        // Distinct projection over the id, size, both wattage columns and the obsolete flag;
        // obsolete rows are kept and are not filtered out.
        DataTable infos = GetFixtureFilterInfoData().DefaultView.ToTable(true, fixtureInfoIdColumnName,
            sizeColumnName, fixtureWattageColumnName, wattageColumnName, isObsoleteColumnName);

        // Family is not a column, so the id of every row is resolved through FixtureInfo.Fetch,
        // which reads its cache or the database; the first row with matching family, size ID and
        // wattage ID supplies the fixture wattage.
        DataRow selected = infos.AsEnumerable().Where(
            info => FixtureInfo.Fetch((uint)info.Field<int>(fixtureInfoIdColumnName)).Family == family &&
                          info.Field<int>(sizeColumnName) == size.ID &&
                          info.Field<int>(wattageColumnName) == wattage.ID).FirstOrDefault();

        return selected.Field<int>(fixtureWattageColumnName);
    }

    /// <summary>
    /// Gets the wattage of the unison fixture.
    /// </summary>
    /// <param name="family">The fixture family.</param>
    /// <param name="size">The fixture size.</param>
    /// <param name="lampWattage">The fixture wattage.</param>
    /// <returns>The fixture level wattage.</returns>
    internal int GetLSIFixtureWattage(FixtureFamily family, FixtureSize size, uint lampWattage)
    {

        DataTable infos = GetFixtureFilterInfoData().DefaultView.ToTable(true, fixtureInfoIdColumnName,
            sizeColumnName, fixtureWattageColumnName, wattageColumnName, isObsoleteColumnName);

        // Reverse of the public overload: it matches on the numeric fixture wattage instead of the
        // wattage ID and returns the wattage ID; the int column and the uint argument are both
        // widened to long for the comparison.
        DataRow selected = infos.AsEnumerable().Where(
            info => FixtureInfo.Fetch((uint)info.Field<int>(fixtureInfoIdColumnName)).Family == family &&
                          info.Field<int>(sizeColumnName) == size.ID &&
                          info.Field<int>(fixtureWattageColumnName) == lampWattage).FirstOrDefault();

        return selected.Field<int>(wattageColumnName);
    }

    /// <summary>
    /// Gets the fixture info solution.
    /// </summary>
    /// <param name="fixtureInfo">The fixture info.</param>
    /// <param name="oldFixtureParameters">The old fixture parameters.</param>
    /// <param name="changedDimension">The changed dimension.</param>
    /// <returns>
    /// Read only collection of the fixture parameters.
    /// </returns>
    public ReadOnlyCollection<FixtureDimension> GetFixtureFilterInfoSolution(FixtureInfo fixtureInfo, 
        Dictionary<FixtureDimensionType,FixtureDimension> oldFixtureParameters ,
        FixtureDimension changedDimension )
    {

        // Candidates share the family of fixtureInfo, are not obsolete and already carry the
        // changed value, so the search below only chooses among the remaining options.
        IEnumerable<DataRow> filterInfos = GetAllMatchedFixtureFilterInfos(fixtureInfo, changedDimension);

        // Starting at double.MaxValue makes the first candidate always selected; the strict
        // comparison below keeps the earliest row on ties.
        double minDistance = double.MaxValue;
        DataRow selectedInfo = null;

        filterInfos.ToList().ForEach(filterInfo =>
            {
                // Fetch supplies the family and fixture type of the candidate, because neither is
                // a column of the table.
                FixtureInfo currentFixtureInfo =
                    FixtureInfo.Fetch((uint)filterInfo.Field<int>(fixtureInfoIdColumnName));
                // Sums squared ID differences per dimension. Size, LoadType, Wattage,
                // MountingType, Controls and Options must be keys in oldFixtureParameters or the
                // indexer throws, while LampType, LumenOutput, ColorTemperature, LampQuantity and
                // Shield add zero when absent. For an old Size ID of 3 and a candidate Size of 5,
                // that term adds 4. Lens and voltage do not count toward the distance.
                double distance = System.Math.Sqrt(System.Math.Pow(currentFixtureInfo.Family.ID - fixtureInfo.Family.ID, 2) +
                        System.Math.Pow(currentFixtureInfo.FixtureType.ID - fixtureInfo.FixtureType.ID, 2) +
                        System.Math.Pow(filterInfo.Field<int>(sizeColumnName) - oldFixtureParameters[FixtureDimensionType.Size].ID, 2) +
                        System.Math.Pow(filterInfo.Field<int>(loadTypeColumnName) - oldFixtureParameters[FixtureDimensionType.LoadType].ID, 2) +
                        System.Math.Pow(oldFixtureParameters.ContainsKey(FixtureDimensionType.LampType) ? filterInfo.Field<int>(lampTypeColumnName) - oldFixtureParameters[FixtureDimensionType.LampType].ID : 0, 2) +
                        System.Math.Pow(filterInfo.Field<int>(wattageColumnName) - oldFixtureParameters[FixtureDimensionType.Wattage].ID, 2) +
                        System.Math.Pow(oldFixtureParameters.ContainsKey(FixtureDimensionType.LumenOutput) ? filterInfo.Field<int>(lumenOutputColumnName) - oldFixtureParameters[FixtureDimensionType.LumenOutput].ID : 0, 2) +
                        System.Math.Pow(oldFixtureParameters.ContainsKey(FixtureDimensionType.ColorTemperature) ? filterInfo.Field<int>(colorTemperatureColumnName) - oldFixtureParameters[FixtureDimensionType.ColorTemperature].ID : 0, 2) +
                        System.Math.Pow(oldFixtureParameters.ContainsKey(FixtureDimensionType.LampQuantity) ? filterInfo.Field<int>(lampsColumnName) - oldFixtureParameters[FixtureDimensionType.LampQuantity].ID : 0, 2) +
                        System.Math.Pow(oldFixtureParameters.ContainsKey(FixtureDimensionType.Shield) ? filterInfo.Field<int>(shieldTypeListColumnName) - oldFixtureParameters[FixtureDimensionType.Shield].ID : 0, 2) +
                        System.Math.Pow(filterInfo.Field<int>(mountingTypeColumnName) - oldFixtureParameters[FixtureDimensionType.MountingType].ID, 2) +
                        System.Math.Pow(filterInfo.Field<int>(controlsColumnName) - oldFixtureParameters[FixtureDimensionType.Controls].ID, 2) +
                        System.Math.Pow(filterInfo.Field<int>(optionsColumnName) - oldFixtureParameters[FixtureDimensionType.Options].ID, 2));

                if (distance < minDistance)
                {
                    minDistance = distance;
                    selectedInfo = filterInfo;
                }
            });
        
        // With no candidates, selectedInfo stays null and an empty solution is returned, as the
        // callers read the result as a list.
        if (selectedInfo == null)
        {
            return new List<FixtureDimension>().AsReadOnly();
        }
        return CreateFixtureFilterInfoSolution(selectedInfo);
    }

    /// <summary>
    /// Turns one table row into a list in fixed order: family, fixture type, size, lamp type,
    /// wattage, lumen output, color temperature, lens, lamps, mounting type, controls, options,
    /// load type and shield. Family and type come from the row's fixture info, and the rest come
    /// from FromID on each column.
    /// </summary>
    private ReadOnlyCollection<FixtureDimension> CreateFixtureFilterInfoSolution(DataRow selectedInfo)
    {
        FixtureInfo fixtureInfo = FixtureInfo.Fetch((uint)selectedInfo.Field<int>(fixtureInfoIdColumnName));

        var solution = new List<FixtureDimension>() {
                    fixtureInfo.Family, fixtureInfo.FixtureType,
                    FixtureSize.FromID(selectedInfo.Field<int>(sizeColumnName)),
                    FixtureLampType.FromID(selectedInfo.Field<int>(lampTypeColumnName)),
                    FixtureWattageType.FromID(selectedInfo.Field<int>(wattageColumnName)),       
                    LumenOutputType.FromID(selectedInfo.Field<int>(lumenOutputColumnName)), 
                    ColorTemperatureType.FromID(selectedInfo.Field<int>(colorTemperatureColumnName)),
                    FixtureLens.FromID(selectedInfo.Field<int>(lensColumnName)),
                    FixtureLamps.FromID(selectedInfo.Field<int>(lampsColumnName)),
                    FixtureMountingType.FromID(selectedInfo.Field<int>(mountingTypeColumnName)),
                    FixtureDefaultControls.FromID(selectedInfo.Field<int>(controlsColumnName)),
                    FixtureOptions.FromID(selectedInfo.Field<int>(optionsColumnName)), 
                    FixtureLoadType.FromID(selectedInfo.Field<int>(loadTypeColumnName)),
                    FixtureShieldType.FromID(selectedInfo.Field<int>(shieldTypeListColumnName))
                };

        return solution.AsReadOnly();
    }

    /// <summary>
    /// Gets all matched fixture filter infos with fixture info and changed dimension.
    /// </summary>
    /// <param name="fixtureInfo">The fixture info.</param>
    /// <param name="changedDimension">The changed dimension.</param>
    /// <returns>Enumerable list of filter information.</returns>
    private IEnumerable<DataRow> GetAllMatchedFixtureFilterInfos(FixtureInfo fixtureInfo, FixtureDimension changedDimension)
    {                                        
        // The query is deferred, so rows are read and Fetch is called only when the caller
        // enumerates the result.
        IEnumerable<DataRow> filterInfos = GetFixtureFilterInfoData().AsEnumerable().Where(             
            info => FixtureInfo.Fetch((uint)info.Field<int>(fixtureInfoIdColumnName)).Family == fixtureInfo.Family &&
                          !info.Field<bool>(isObsoleteColumnName));

        // Adds one extra filter on the column of the changed dimension; dimension types without a
        // case, such as lens, keep only the family and obsolete filters.
        switch( changedDimension.GetDimensionType() )
        {
            case FixtureDimensionType.ColorTemperature:
                filterInfos = filterInfos.Where( info => info.Field<int>( colorTemperatureColumnName ) == changedDimension.ID );
                break;
            case FixtureDimensionType.Controls:
                filterInfos = filterInfos.Where( info => info.Field<int>( controlsColumnName ) == changedDimension.ID );
                break;
            case FixtureDimensionType.LampQuantity:
                filterInfos = filterInfos.Where( info => info.Field<int>( lampsColumnName ) == changedDimension.ID );
                break;
            // A changed family or fixture type is already folded into fixtureInfo, so rows are
            // limited to that exact fixture info id instead of to a column value.
            case FixtureDimensionType.Family:
            case FixtureDimensionType.FixtureType:
                filterInfos = filterInfos.Where(info => info.Field<int>(fixtureInfoIdColumnName) == fixtureInfo.Id);
                break;
            case FixtureDimensionType.LampType:
                filterInfos = filterInfos.Where( info => info.Field<int>( lampTypeColumnName ) == changedDimension.ID );
                break;
            case FixtureDimensionType.LoadType:
                filterInfos = filterInfos.Where( info => info.Field<int>( loadTypeColumnName ) == changedDimension.ID );
                break;
            case FixtureDimensionType.LumenOutput:
                filterInfos = filterInfos.Where( info => info.Field<int>( lumenOutputColumnName ) == changedDimension.ID );
                break;
            case FixtureDimensionType.MountingType:
                filterInfos = filterInfos.Where( info => info.Field<int>( mountingTypeColumnName ) == changedDimension.ID );
                break;
            case FixtureDimensionType.Options:
                filterInfos = filterInfos.Where( info => info.Field<int>( optionsColumnName ) == changedDimension.ID );
                break;
            case FixtureDimensionType.Size:
                filterInfos = filterInfos.Where( info => info.Field<int>( sizeColumnName ) == changedDimension.ID );
                break;
            case FixtureDimensionType.Wattage:
                filterInfos = filterInfos.Where( info => info.Field<int>( wattageColumnName ) == changedDimension.ID );
                break;
            case FixtureDimensionType.Shield:
                filterInfos = filterInfos.Where(info => info.Field<int>(shieldTypeListColumnName) == changedDimension.ID);
                break;
        }

        return filterInfos;
    }

    /// <summary>
    /// Gets the matched data row.
    /// </summary>
    /// <param name="fixtureInfo">The fixture info.</param>
    /// <param name="fixtureParameters">The fixture parameters.</param>
    /// <returns>Matching data row, null if there is no match.</returns>
    private DataRow GetMatchedDataRow(FixtureInfo fixtureInfo,
                                      System.Collections.Generic.Dictionary<FixtureDimensionType, FixtureDimension> fixtureParameters,
                                      bool includeObsolete = true)
    {
        // Obsolete rows are included by default; ContainsFixtureFilterInfo passes false to skip
        // them.
        DataTable comparativeTable = GetFixtureFilterInfoData();
        var dataRows = comparativeTable.AsEnumerable();
        if (!includeObsolete)
        {
            dataRows = comparativeTable.AsEnumerable()
                .Where(info => !info.Field<bool>(isObsoleteColumnName));
        }

        // Returns the first row where every compared option agrees. A zero in lamp type, lumen
        // output, color temperature or lamps acts as a wildcard, and because || short-circuits,
        // the matching dictionary key is read only when that column is not zero. Shield is
        // compared only when the dictionary has it, while Size, LoadType, Wattage, MountingType,
        // Controls and Options must always be present. Lens and voltage are not compared.
        return dataRows.FirstOrDefault(
                info =>
                info.Field<int>(fixtureInfoIdColumnName) == fixtureInfo.Id &&
                info.Field<int>(sizeColumnName) == fixtureParameters[FixtureDimensionType.Size].ID &&
                info.Field<int>(loadTypeColumnName) == fixtureParameters[FixtureDimensionType.LoadType].ID &&
                (info.Field<int>(lampTypeColumnName) == 0 ||
                info.Field<int>(lampTypeColumnName) == fixtureParameters[FixtureDimensionType.LampType].ID) &&
                info.Field<int>(wattageColumnName) == fixtureParameters[FixtureDimensionType.Wattage].ID &&
                (info.Field<int>(lumenOutputColumnName) == 0 ||
                info.Field<int>(lumenOutputColumnName) == fixtureParameters[FixtureDimensionType.LumenOutput].ID) &&
                (info.Field<int>(colorTemperatureColumnName) == 0 ||
                info.Field<int>(colorTemperatureColumnName) == fixtureParameters[FixtureDimensionType.ColorTemperature].ID) &&
                (info.Field<int>(lampsColumnName) == 0 ||
                info.Field<int>(lampsColumnName) == fixtureParameters[FixtureDimensionType.LampQuantity].ID) &&
                (!fixtureParameters.ContainsKey(FixtureDimensionType.Shield) ||
                info.Field<int>(shieldTypeListColumnName) == fixtureParameters[FixtureDimensionType.Shield].ID) &&
                info.Field<int>(mountingTypeColumnName) == fixtureParameters[FixtureDimensionType.MountingType].ID &&               
                info.Field<int>(controlsColumnName) == fixtureParameters[FixtureDimensionType.Controls].ID &&
                info.Field<int>(optionsColumnName) == fixtureParameters[FixtureDimensionType.Options].ID);
            

    }
}
