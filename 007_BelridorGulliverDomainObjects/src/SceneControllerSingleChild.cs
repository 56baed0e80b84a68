/*
 * Holds the single scene controller that belongs to a project object. It loads that controller
 * from the project database and can create a fresh one with the default name. Fetch queries by the
 * owner's id and object type and hands each row's controller to Set. SetNew and ReplaceNew build a
 * new controller under the owner and pass it to Set or to Replace.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal partial class SceneControllerSingleChild : DomainObjectSingleChildBase<SceneController, ProjectDomainObjectBase>
    {
        public SceneControllerSingleChild(ProjectDomainObjectBase parent, string defaultName)
            : base(parent, defaultName) { }

        public override void Fetch()
        {
            // A new owner has no stored rows yet, so the query is skipped and nothing is set.
            if (!Owner.IsNew)
            {
                using (var provider = DataAccessManager.NewProjectProvider("sel_SceneControllersInParent"))
                {
                    provider.Add("@InpParentID", Owner.Id);
                    provider.Add("@InpParentType", (ushort)Owner.ObjectType);
                    var reader = provider.ExecuteReader();
                    // The owner's current suppression flag is saved here and restored after the
                    // loop, so a caller that had already suppressed list events keeps that state.
                    var chShouldSurpass = Owner.SuppressListChangedEvent;
                    Owner.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Each row yields the cached controller when one exists, otherwise one
                        // built from the row.
                        var newDomainObject = SceneController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(newDomainObject);
                    }
                    Owner.SuppressListChangedEvent = chShouldSurpass;
                }
            }
        }

        public SceneController SetNew()
        {
            var newDomainObject = SceneController.Create(DefaultName, Owner);
            Set(newDomainObject);
            return newDomainObject;
        }

        public SceneController ReplaceNew()
        {
            var newDomainObject = SceneController.Create(DefaultName, Owner);
            Replace(newDomainObject);
            return newDomainObject;
        }
    }

}
