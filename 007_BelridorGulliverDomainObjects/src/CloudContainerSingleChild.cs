/*
 * Holds the single cloud container under a processor system and loads or creates it. Fetch runs
 * only for a processor that is already stored; it reads containers by parent id and sets each in
 * turn, so if there are several rows the last one stays. List-change events are silenced during
 * that loop. SetNew builds a container with the default name and sets it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Defines the cloud container as a single child of the processor system
    /// </summary>
    internal class CloudContainerSingleChild : DomainObjectSingleChildBase<CloudContainer, ProcessorSystem>
    {
        #region Constructors

        public CloudContainerSingleChild(ProcessorSystem parent, string defaultName) :
            base(parent, defaultName)
        {
        }

        #endregion Constructors

        #region Public functions

        public override void Fetch()
        {
            if (!this.Owner.IsNew)
            {
                using IDBProvider provider = DataAccessManager.NewProjectProvider("sel_CloudContainerInParent");

                provider.Add("@ParentID", this.Owner.Id);
                var reader = provider.ExecuteReader();
                this.Owner.SuppressListChangedEvent = true;

                while (reader.Read())
                {
                    // Cached containers are reused here, while ids queued for deletion give null,
                    // which is then set as is.
                    var newObject = CloudContainer.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    this.Set(newObject);
                }

                this.Owner.SuppressListChangedEvent = false;
            }
        }

        public CloudContainer SetNew()
        {
            var newObject = CloudContainer.Create(this.DefaultName, this.Owner);
            this.Set(newObject);

            return newObject;
        }

        #endregion Public functions
    }
}
