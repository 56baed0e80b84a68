/*
 * Describes one port of a PoE switch: its number and whether it is an emergency port. Both public
 * entry points go through FetchInternal, which checks the shared cache first. On a miss it either
 * queries the port row by id or reads the caller's already positioned reader. It caches the port
 * only when HasValidId accepts it.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public class PoEPortInfo : ModelInfoObjectBase
{
    PoEPortInfo() : base(ModelInfoObjectType.PoEPortInfo)
    {
    }

    public byte Number { get; private set; }

    public bool IsEmergencyPort { get; private set; }

    public static PoEPortInfo Fetch(uint id)
    {
        return FetchInternal(id, null);
    }

    /// <summary>
    /// Serves callers that are already iterating port rows. The .Value call throws
    /// InvalidOperationException when the id column is null.
    /// </summary>
    internal static PoEPortInfo CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
    {
        uint id = reader.GetUInt32("PoEPortInfoID").Value;
        return FetchInternal(id, reader);
    }

    static PoEPortInfo FetchInternal(uint id, IBelridorDataReader reader)
    {
        PoEPortInfo portInfo = (PoEPortInfo)ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.PoEPortInfo, id);
        if (portInfo == null)
        {
            portInfo = new PoEPortInfo();
            // A null reader means only an id was given, so DBFetch runs its own query. Otherwise
            // the caller's current row is read without advancing the reader.
            if (reader == null)
            {
                portInfo.DBFetch(id);
            }
            else
            {
                portInfo.InitializeFromDatabase(reader);
            }

            // On a cache hit none of this runs, so a supplied reader's row is not read beyond its
            // id.
            if (!portInfo.HasValidId)
                portInfo = null;
            else
                ModelInfoController.GetController().ModelInfoObjectCache.Add(portInfo);
        }
        return portInfo;
    }

    protected void DBFetch(uint id)
    {
        using (IDBProvider db = DataAccessManager.NewModelInfoProvider("SEL_POEPORTINFO", true))
        {
            db.Add("@INPPOEPORTINFOID", id);
            using (IBelridorDataReader reader = db.ExecuteReader())
            {
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
    }

    protected override void InitializeFromDatabase(IBelridorDataReader reader)
    {
        Id = reader.GetNotNullUInt32("PoEPortInfoID");
        // The port number is stored as a byte, so it ranges from 0 to 255.
        Number = reader.GetByte("PORTNUMBER");
        IsEmergencyPort = reader.GetBool("IsEmergencyPort");
    }
}
