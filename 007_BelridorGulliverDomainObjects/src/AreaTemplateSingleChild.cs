/*
 * Holds a single area template for its owner. Fetch runs the same sel_AreaTemplateInParent query
 * as the project list and calls Set for every row, so the last row read is the one kept. SetNew
 * creates and sets a template named DefaultName.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class AreaTemplateSingleChild : DomainObjectSingleChildBase<AreaTemplate,ProjectDomainObjectBase>
    {
        public AreaTemplateSingleChild(ProjectDomainObjectBase parent, string defaultName) : base(parent, defaultName)
        {
        }

        public override void Fetch()
        {
            if (!Owner.IsNew)
            {
                using (IDBProvider dbReader = DataAccessManager.NewProjectProvider("sel_AreaTemplateInParent"))
                {
                    dbReader.Add("@InpParentID", Owner.Id);
                    var belridorDataReader = dbReader.ExecuteReader();
                    // The earlier suppression state is saved and restored, so a fetch nested
                    // inside another bulk load does not switch events back on.
                    bool oldValue = Owner.SuppressListChangedEvent;
                    Owner.SuppressListChangedEvent = true;

                    while (belridorDataReader.Read())
                    {
                        AreaTemplate newAreaTemplate = AreaTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader);
                        Set(newAreaTemplate);
                    }
                    Owner.SuppressListChangedEvent = oldValue;
                }
            }
        }

        public AreaTemplate SetNew()
        {
            AreaTemplate newAreaTemplate = AreaTemplate.Create(DefaultName, Owner);
            Set(newAreaTemplate);
            return newAreaTemplate;
        }
    }
}
