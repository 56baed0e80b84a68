/*
 * Loads and creates the single FacingDirection child of a Domain. Fetch reads rows from the
 * project database through a stored procedure, and SetNew and ReplaceNew build a fresh one named
 * with the default name.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects;

internal class DummyFacingDirectionSingleChild : DomainObjectSingleChildBase<FacingDirection, Domain>
{
    private const string SelectProcedure = "sel_DummyFacingDirection";

    private const string InputParentIdColumn = "@DomainId";

    public DummyFacingDirectionSingleChild(Domain parent, string defaultName)
      : base(parent, defaultName)
    {
    }

    public override void Fetch()
    {
        // A new Domain has no saved rows, so the query is skipped. The previous
        // SuppressListChangedEvent value is put back afterwards so that an outer suppression
        // survives. Each row goes through the cache, so a FacingDirection already loaded is reused
        // instead of duplicated.
        if (!Owner.IsNew)
        {
            using IDBProvider dbProvider = DataAccessManager.NewProjectProvider(SelectProcedure);
            dbProvider.Add(InputParentIdColumn, Owner.Id);
            IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();
            bool suppressListChangedEvent = Owner.SuppressListChangedEvent;
            Owner.SuppressListChangedEvent = true;
            while (belridorDataReader.Read())
            {
                FacingDirection child = FacingDirection.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader);
                Set(child);
            }
            Owner.SuppressListChangedEvent = suppressListChangedEvent;
        }
    }

    public FacingDirection SetNew()
    {
        FacingDirection facingDirection = FacingDirection.Create(DefaultName, Owner);
        Set(facingDirection);
        return facingDirection;
    }

    public FacingDirection ReplaceNew()
    {
        FacingDirection facingDirection = FacingDirection.Create(DefaultName, Owner);
        Replace(facingDirection);
        return facingDirection;
    }
}
