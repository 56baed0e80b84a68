/*
 * Keeps the single GPDGroup that belongs to a processor system. Fetch queries groups by the
 * system's id and sets each row's group as the child, silencing the owner's list events meanwhile.
 * SetNew replaces the child with a freshly created group.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;

    internal class GPDGroupSingleChild : DomainObjectSingleChildBase<GPDGroup, ProcessorSystem>
    {
        public GPDGroupSingleChild(ProcessorSystem parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        public override void Fetch()
        {
            // An unsaved processor system has nothing stored, so Fetch leaves the child unchanged.
            if (!this.Owner.IsNew)
            {
                using IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GPDGroupInSystem");
                provider.Add("@InpParentId", this.Owner.Id);
                IBelridorDataReader reader = provider.ExecuteReader();
                this.Owner.SuppressListChangedEvent = true;
                while (reader.Read())
                {
                    GPDGroup item = GPDGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    // Set is called once for every row the query returns.
                    this.Set(item);
                }

                this.Owner.SuppressListChangedEvent = false;
            }
        }

        public GPDGroup SetNew()
        {
            // The new group is named with this holder's DefaultName rather than a generated name.
            GPDGroup item = GPDGroup.Create(this.DefaultName, this.Owner);
            this.Set(item);
            return item;
        }
    }
}
