/*
 * Holds at most one link for a parent Link. Fetch loads that link from the sel_TLinkOfLink query
 * using the owner's id. SetNew creates a fresh link with the owner as parent, named with the given
 * name or the default one, and sets it as the child.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;

    internal class TLinkSingleChild : DomainObjectSingleChildBase<TLink, Link>
    {
        public TLinkSingleChild(Link parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        public override void Fetch()
        {
            // An unsaved owner has nothing stored, so no query runs and the child is left
            // unchanged.
            if (!Owner.IsNew)
            {
                using (IDBProvider dataProvider =
                DataAccessManager.NewProjectProvider("sel_TLinkOfLink"))
                {
                    dataProvider.Add("@InpLinkId", new uint?(Owner.Id));
                    IBelridorDataReader dataReader = dataProvider.ExecuteReader();
                    Owner.SuppressListChangedEvent = true;
                    // Only the first row is used. If the query returns no row, Set is not called
                    // and the current child stays as it was.
                    if (dataReader.Read())
                    {
                        TLink tlinkObject = TLink.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        Set(tlinkObject);
                    }

                    Owner.SuppressListChangedEvent = false;
                }
            }
        }

        public TLink SetNew()
        {
            // Uses the default name that was passed to the constructor.
            return SetNew(DefaultName);
        }

        public TLink SetNew(string name)
        {
            TLink tlink = TLink.Create(name, Owner);

            Set(tlink);
            return tlink;
        }
    }
}
