/*
 * Holds the secured-access settings that belong to one area template. Fetch loads them from the
 * sel_SecuredAccessInParent query through the settings' reader-based factory, so rows already in
 * the cache reuse their instances. AddNew creates fresh settings named from the list's default
 * base name. Both paths add items through the base list.
 */
namespace Belridor.Gulliver.DomainObjects {
    #region Using Directives


    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using global::Belridor.PCDesigner.DatabaseAccessServices;


    #endregion

    /// <summary>
    /// This class represents the collection of SecuredAccessTemplateSetting objects of an AreaTemplate object.
    /// </summary>
    internal class SecuredAccessTemplateSettingList : DomainObjectListBase<SecuredAccessTemplateSetting, AreaTemplate> {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecuredAccessTemplateSettingList"/> object.
        /// </summary>
        public SecuredAccessTemplateSettingList(AreaTemplate parent, string listName)
            : base(parent, listName) {
            // New items are named from the object type's enum name, and AddNew builds its names on
            // this base.
            this.DefaultItemBaseName = ObjectType.templateSecuredAccessSetting.ToString();
        }

        /// <summary>
        /// Fetches the SecuredAccessTemplateSetting collection associated with this object.
        /// </summary>
        public override void Fetch() {
            // The parent is re-fetched by id before loading and assigned back as owner afterwards.
            // This leaves the list pointing at the instance the cache returns for that id.
            uint parentId = this.OwnerOfTheList.Id;
            AreaTemplate parentObject = AreaTemplate.Fetch(parentId);
            this.FetchSecuredAccessTemplateSettingList(parentId);
            this.OwnerOfTheList = parentObject;
        }

        /// <summary>
        /// Fetches the SecuredAccessTemplateSetting collection associated with the specified AreaTemplate ID from the database.
        /// </summary>
        /// <param name="parentAreaTemplateId">The database ID of the AreaTemplate to fetch SecuredAccessTemplateSetting objects for. </param>
        private void FetchSecuredAccessTemplateSettingList(uint parentAreaTemplateId) {
            // First we fetch from DB if there is anything to fetch.
            // We will not bother to fetch if the parent is new..
            if(!this.OwnerOfTheList.IsNew) {
                // Runs only for a template that is already stored, since a new one has nothing in
                // the database.
                using(IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SecuredAccessInParent")) {
                    dbProvider.Add("@InpParentID", parentAreaTemplateId);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    this.OwnerOfTheList = AreaTemplate.Fetch(parentAreaTemplateId);
                    // List-changed events on the template are suppressed while rows are added, so
                    // a load does not raise one event per item. The flag is set back to false
                    // afterwards.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while(reader.Read()) {
                        SecuredAccessTemplateSetting securedAccessTemplateSettingObject = SecuredAccessTemplateSetting.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(securedAccessTemplateSettingObject);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Creates a new Secured Access template use and associates it this object.
        /// </summary>
        /// <returns>The new secured access template use object.</returns>
        public SecuredAccessTemplateSetting AddNew(Belridor.Gulliver.InfoObjects.ReferenceInfo.StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo) {
            // The new setting is named by GetNextObjectName and owned by this list's template. It
            // is added to the list before being returned.
            SecuredAccessTemplateSetting securedAccessTemplateSettingObject = SecuredAccessTemplateSetting.Create(this.GetNextObjectName(3), this.OwnerOfTheList, standAloneQSTemplateButtonGroupInfo);
            base.Add(securedAccessTemplateSettingObject);
            return securedAccessTemplateSettingObject;
        }
    }
}
