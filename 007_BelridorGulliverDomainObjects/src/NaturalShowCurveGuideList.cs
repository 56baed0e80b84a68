/*
 * Keeps the curve guides owned by one natural show. When the show is already stored, the list
 * fills from the database; new guides are created with names built from the list's base name.
 * Fetch goes through the curve guide cache, so a guide that is already loaded is reused rather
 * than duplicated, and a guide pending deletion is skipped.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class NaturalShowCurveGuideList : DomainObjectListBase<NaturalShowCurveGuide, NaturalShow>
    {
        #region Constructor
        public NaturalShowCurveGuideList(NaturalShow parent, string listName) :
            base(parent, listName)
        {
            // A fixed base name, unlike the localized one used by the show list.
            DefaultItemBaseName =  "NaturalShowCurveGuide";

        }
        #endregion

        #region Public Methods
        public override void Fetch()
        {
            var parentId = OwnerOfTheList.Id;
            // A new show has no stored rows, so nothing is queried.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_NaturalShowCurveGuideInParent"))
                {
                    dbProvider.Add("@InpParentID", parentId);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // List change events are held back during the bulk add and turned back on
                    // after the loop.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        NaturalShowCurveGuide naturalShowCurveGuide = NaturalShowCurveGuide.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (naturalShowCurveGuide != null)
                        {
                            Add(naturalShowCurveGuide);
                        }
                    }

                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        internal NaturalShowCurveGuide AddNew(AssignableObjectBase assignableObject)
        {
            // Create throws when assignableObject is null, so nothing is added in that case.
            NaturalShowCurveGuide NaturalShowCurveGuide = NaturalShowCurveGuide.Create(GetNextObjectName(3), OwnerOfTheList, assignableObject);
            Add(NaturalShowCurveGuide);
            return NaturalShowCurveGuide;
        }

        internal NaturalShowCurveGuide InsertNew(int index, AssignableObjectBase assignableObject)
        {
            NaturalShowCurveGuide NaturalShowCurveGuide = NaturalShowCurveGuide.Create(GetNextObjectName(3), OwnerOfTheList, assignableObject);
            Insert(index, NaturalShowCurveGuide);
            return NaturalShowCurveGuide;
        }
        #endregion
    }
}
