/*
 * Keeps the natural shows of a project. For a stored project, it loads them from the database; it
 * also creates new shows by name or from a show template. During fetch, shows come through the
 * natural show cache. New shows are appended or inserted at an index, and their default names are
 * built from a localized base name.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Linq;
using System.Text;

namespace Belridor.Gulliver.DomainObjects
{
    internal class NaturalShowList : DomainObjectListBase<NaturalShow, Project>
    {
        #region Constructor
        public NaturalShowList(Project parent, string listName) :
            base(parent, listName)
        {
            // The base name is localized, so default show names follow the current language.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NaturalShow);
        }
        #endregion

        #region Public Methods
        public override void Fetch()
        {
            var parentId = OwnerOfTheList.Id;
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_NaturalShowInParent"))
                {
                    dbProvider.Add("@InpParentID", parentId);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // List change events are held back during the bulk add, and a null from the
                    // cache lookup is skipped.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        NaturalShow naturalShow = NaturalShow.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (naturalShow != null)
                        {
                            Add(naturalShow);
                        }
                    }

                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public override NaturalShow AddNew()
        {
            // The generated name is a string, so this calls the AddNew(string) overload and
            // creates a show with no template.
            return AddNew(GetNextObjectName(3));
        }

        public NaturalShow AddNew(uint? naturalShowTemplateId)
        {
            // For this product type, each template may back at most one show, and the show takes
            // the template's display name exactly. A second show for the same template id,
            // including a null id, throws InvalidOperationException. Other product types get a
            // numbered name built from the display name.
            if (GulliverConfiguration.Instance.ProductType == ProductType.FlexSwitch)
            {
                if (this.FirstOrDefault(show => show.NaturalShowTemplateID == naturalShowTemplateId) != null)
                {
                    throw new InvalidOperationException("Adding a show that already exists");
                }
                return AddNew(NaturalShowTemplateProvider.GetNaturalShowTemplate(naturalShowTemplateId).DisplayName, naturalShowTemplateId);
            }
            return AddNew(GetNextObjectName(NaturalShowTemplateProvider.GetNaturalShowTemplate(naturalShowTemplateId).DisplayName, 3), naturalShowTemplateId);
        }

        public override NaturalShow InsertNew(int index)
        {
            return InsertNew(index, GetNextObjectName(3));
        }

        public override NaturalShow AddNew(string name)
        {
            // Creates the show without a template id, unlike AddNew(string, uint?) below.
            NaturalShow newShow = NaturalShow.Create(name, OwnerOfTheList);
            Add(newShow);
            return newShow;
        }

        public NaturalShow AddNew(string name, uint? naturalShowTemplateId)
        {
            NaturalShow newShow = NaturalShow.Create(name, OwnerOfTheList, naturalShowTemplateId);
            Add(newShow);
            return newShow;
        }

        public override NaturalShow InsertNew(int index, string name)
        {
            NaturalShow newShow = NaturalShow.Create(name, OwnerOfTheList);
            Insert(index, newShow);
            return newShow;
        }
        #endregion
    }
}
