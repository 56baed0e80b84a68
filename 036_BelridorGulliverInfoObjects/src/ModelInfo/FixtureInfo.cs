/*
 * Represents a fixture info record, which pairs a fixture family with a fixture type and an
 * obsolete flag, read from the database through a data reader. Single records are fetched by id
 * through a shared object cache and are loaded from the database on a miss. A separate static list
 * holds every record and is loaded once. GetValidFixtureInfo searches that list for an exact
 * family and type pair and otherwise falls back to the first record that shares the newly chosen
 * dimension.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

/// <summary>
/// Model information for a fixture.
/// </summary>
public class FixtureInfo : ModelInfoComponentObjectBase
{
    /// <summary>
    /// Loaded once on first access to FixtureInfoList and never refreshed; its objects are created
    /// separately from the ones Fetch stores in the cache.
    /// </summary>
    private static List<FixtureInfo> fixtureInfoList;
    private FixtureFamily family;
    private FixtureType fixtureType;
    private bool isObsolete;

    /// <summary>
    /// Initializes a new instance of the <see cref="FixtureInfo"/> class.
    /// </summary>
    private FixtureInfo() : base(ModelInfoObjectType.FixtureInfo) { }

    /// <summary>
    /// Gets the fixture family.
    /// </summary>
    /// <value>The fixture family.</value>
    public FixtureFamily Family
    {
        get { return family; }
    }

    /// <summary>
    /// Gets the fixture type.
    /// </summary>
    /// <value>The fixture type.</value>
    public FixtureType FixtureType
    {
        get { return fixtureType; }
    }


    /// <summary>
    /// Gets the fixture info list.
    /// </summary>
    /// <value>The fixture info list.</value>
    public static ReadOnlyCollection<FixtureInfo> FixtureInfoList
    {
        get
        {
            // Each row of the result becomes one object through CreateNew; later reads reuse the
            // same list.
            if( fixtureInfoList == null )
            {
                fixtureInfoList = new List<FixtureInfo>();
                using( IDBProvider provider = DataAccessManager.NewModelInfoProvider( "SEL_FIXTUREINFOALL", true ) )
                {
                    IBelridorDataReader reader = provider.ExecuteReader();
                    while( reader.Read() )
                    {
                        fixtureInfoList.Add( FixtureInfo.CreateNew( reader ) );
                    }
                }
            }

            // AsReadOnly wraps the shared list, so callers cannot add or remove records.
            return fixtureInfoList.AsReadOnly();
        }
    }

    /// <summary>
    /// Get to get a valid fixture info.
    /// </summary>
    /// <param name="family">The fixture family.</param>
    /// <param name="fixtureType">Type of the fixture.</param>
    /// <param name="newFixtureDimentionType">New fixture dimention type.</param>
    /// <returns>Instance of fixture info.</returns>
    public static FixtureInfo GetValidFixtureInfo( FixtureFamily family, FixtureType fixtureType, Type newFixtureDimentionType )
    {
        // An exact match on both family and fixture type is tried first.
        FixtureInfo fixtureInfo = FixtureInfoList.FirstOrDefault( p => p.Family == family && p.FixtureType == fixtureType );

        // We will not be able to find the matching family and fixture type.
        if( fixtureInfo == null )
        {
            // The user selection a new dimention type and we are jumping to a new fixture related dimension.
            if( newFixtureDimentionType == typeof( FixtureFamily ) )
            {
                // First throws if no record has this family; the fixture type then comes from
                // whichever matching record comes first in the list.
                fixtureInfo = FixtureInfoList.First( p => p.Family == family );
            }
            else if( newFixtureDimentionType == typeof( FixtureType ) )
            {
                fixtureInfo = FixtureInfoList.First( p => p.FixtureType == fixtureType );
            }
        }

        // Null when there is no exact match and the changed type is neither FixtureFamily nor
        // FixtureType.
        return fixtureInfo;
    }


    /// <summary>
    /// Gets a new instance of <see cref="FixtureInfo"/> given a database data reader.
    /// </summary>
    /// <param name="reader">A database data reader containing the object's properties.</param>
    /// <returns>A new instance of the object.</returns>
    public static FixtureInfo CreateNew( IBelridorDataReader reader )
    {
        FixtureInfo fixtureInfo = new FixtureInfo();
        fixtureInfo.InitializeFromDatabase( reader );
        return fixtureInfo;
    }

    /// <summary>
    /// Gets the specified id.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <returns></returns>
    public static FixtureInfo Fetch( uint id )
    {
        // The cache is looked up by the FixtureInfo object type and the id.
        FixtureInfo fixtureInfo = (FixtureInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get( ModelInfoObjectType.FixtureInfo, id );
        // The object will be null if we haven't loaded it before.  Load it from the DB
        if( fixtureInfo == null )
        {
            fixtureInfo = new FixtureInfo();
            fixtureInfo.DBFetch( id );

            // DBFetch sets the fields only when a row is read, so an unknown id leaves the object
            // without a valid id; such objects are not cached, and every later Fetch of that id
            // queries the database again.
            if( !fixtureInfo.HasValidId )
            {
                // The fixture won't be valid if we couldn't load it from the DB.  Set it to null.
                fixtureInfo = null;
            }
            else
            {
                // got the fixture from the DB.  Stick it in the cache and return it.
                ModelInfoController.GetController().ModelInfoObjectCache.Add( fixtureInfo );
            }
        }

        return fixtureInfo;
    }
    /// <summary>
    /// Dbs the fetch.
    /// </summary>
    /// <param name="id">The id.</param>
    protected void DBFetch( uint id )
    {
        using( IDBProvider provider = DataAccessManager.NewModelInfoProvider( "sel_FixtureInfo", true ) )
        {
            provider.Add( "@InpFixtureInfoID", id );
            IBelridorDataReader reader = provider.ExecuteReader();

            if( reader.Read() )
            {
                InitializeFromDatabase( reader );
            }
        }
    }

    /// <summary>
    /// Initialize the model info component object with data from the DB.
    /// </summary>
    /// <param name="reader">The database data reader.</param>
    protected override void InitializeFromDatabase( IBelridorDataReader reader )
    {
        // Reads the id, the model info id, the family, the type and the obsolete flag; the integer
        // family and type IDs become objects through FromID.
        Id = reader.GetNotNullUInt32( "FixtureInfoID" );
        SetModelInfo( reader.GetNotNullUInt32( "ModelInfoID" ) );
        family = FixtureFamily.FromID( reader.GetNotNullInt32( "FixtureFamilyID" ) );
        fixtureType = FixtureType.FromID( reader.GetNotNullInt32( "FixtureTypeID" ) );
        isObsolete = reader.GetBool("IsObsolete");
    }

    /// <summary>
    /// Determines whether the specified <see cref="FixtureInfo"/> is obsolete.
    /// </summary>
    /// <value><c>true</c> if this instance is obsolete; otherwise, <c>false</c>.</value>
    public bool IsObsolete
    {
        get { return isObsolete; }
    }
}
