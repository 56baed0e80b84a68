/*
 * Loads, creates and replaces the single HyperionInfo child of a Domain. Fetch reads the rows for
 * the owning domain through the sel_HyperionInfosInDomain query, passes each row to HyperionInfo's
 * cache-aware factory and stores the result with Set. SetNew and ReplaceNew build a fresh
 * HyperionInfo named with DefaultName under the same owner, then store it with Set or with
 * Replace.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Support for HyperionInfo single child relation
/// </summary>
internal class HyperionInfoSingleChild : DomainObjectSingleChildBase<HyperionInfo, Domain>
{
    #region Constructor(s)
    /// <summary>
    /// Constructor for type HyperionInfoSingleChild.
    /// </summary>
    /// <param name="parent">Parent Domain object.</param>
    /// <param name="defaultName">Default name for Hyperion Info object.</param>
    public HyperionInfoSingleChild(Domain parent, string defaultName)
        : base(parent, defaultName)
    {
    }
    #endregion Constructor(s)

    #region Public Function(s)
    /// <summary>
    /// Fetch objects from database.
    /// </summary>
    public override void Fetch()
    {
        // A domain that has not been saved has no rows in the database yet, so nothing is queried
        // and the child stays as it is.
        if (!Owner.IsNew)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_HyperionInfosInDomain"))
            {
                provider.Add("@DomainID", Owner.Id);
                PCDesigner.DatabaseAccessServices.IBelridorDataReader reader = provider.ExecuteReader();

                // The domain's list-changed events are switched off while rows are applied and
                // switched back on after the loop, so loading does not raise change notifications.
                Owner.SuppressListChangedEvent = true;

                while (reader.Read())
                {
                    // A HyperionInfo already in the cache is reused rather than built again from
                    // the row.
                    HyperionInfo hyperionInfo = HyperionInfo.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    Set(hyperionInfo);
                }
                Owner.SuppressListChangedEvent = false;
            }
        }
    }

    /// <summary>
    /// Sets the new Hyperion Info object.
    /// </summary>
    public HyperionInfo SetNew()
    {
        HyperionInfo hyperionInfo = HyperionInfo.Create(DefaultName, Owner);
        Set(hyperionInfo);
        return hyperionInfo;
    }

    /// <summary>
    /// Replaces by new.
    /// </summary>
    public HyperionInfo ReplaceNew()
    {
        HyperionInfo hyperionInfo = HyperionInfo.Create(DefaultName, Owner);
        Replace(hyperionInfo);
        return hyperionInfo;
    }
    #endregion Public Function(s)
}
