/*
 * Holds and loads the keypad settings of one room template. Fetch gets the owner template again,
 * reads its rows through the shared cache and adds them with list-change notifications switched
 * off. AddNew builds a setting with a generated name, adds it and returns it.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class ManualControlTemplateSettingList : DomainObjectListBase<ManualControlTemplateSetting, AreaTemplate>
    {
        /// <summary>
        /// OwnerOfTheList will be used to set the owner for each DomainObject within
        /// </summary>
        public ManualControlTemplateSettingList(AreaTemplate parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = "ManualControlTemplateSetting";
        }


        public override void Fetch()
        {
            uint inpParentId = this.OwnerOfTheList.Id;
            // The owner is fetched by id before the rows are loaded and assigned back afterwards,
            // so the list ends up pointing at the template returned by AreaTemplate.Fetch for that
            // id.
            AreaTemplate housingTypeReferenceInfo = AreaTemplate.Fetch(inpParentId);
            FetchManualControlTemplateSettingList(inpParentId);
            OwnerOfTheList = housingTypeReferenceInfo;
        }

        private void FetchManualControlTemplateSettingList(uint parentAreaTemplateId)
        {
            // A template that is still new is not queried, so the list is left unchanged.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dataService = DataAccessManager.NewProjectProvider("sel_ManualCtrlInParent"))
                {
                    dataService.Add("@InpParentID", parentAreaTemplateId);
                    IBelridorDataReader reader = dataService.ExecuteReader();

                    OwnerOfTheList = AreaTemplate.Fetch(parentAreaTemplateId);
                    // Notifications are suppressed on the owner just fetched while rows are added
                    // one by one, and turned back on after the loop.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        ManualControlTemplateSetting operation = ManualControlTemplateSetting.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(operation);
                    }

                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        public ManualControlTemplateSetting AddNew(ManualControlType manualControlType, AreaControlFunctionType functionType)
        {
            // Both overloads create the setting through the factory with this list's owner as
            // parent, add it and then return it, so the caller gets an object that is already in
            // the list.
            ManualControlTemplateSetting operation = ManualControlTemplateSetting.Create(GetNextObjectName(3), OwnerOfTheList, manualControlType, functionType);
            Add(operation);

            return operation;
        }

        public ManualControlTemplateSetting AddNew(ManualControlType manualControlType, StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo)
        {
            ManualControlTemplateSetting operation = ManualControlTemplateSetting.Create(GetNextObjectName(3), OwnerOfTheList, manualControlType, standAloneQSTemplateButtonGroupInfo);
            Add(operation);

            return operation;
        }

    }
}
