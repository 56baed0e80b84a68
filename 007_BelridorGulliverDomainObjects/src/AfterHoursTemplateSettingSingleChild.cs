/*
 * Manages the one after-hours setting owned by a parent object. Fetch loads it from the database
 * for a saved parent, while SetNew and ReplaceNew create a fresh unsaved setting and attach it
 * through the base class's Set or Replace.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class AfterHoursTemplateSettingSingleChild : DomainObjectSingleChildBase<AfterHourTemplateSetting, ProjectDomainObjectBase>
    {
        public AfterHoursTemplateSettingSingleChild(ProjectDomainObjectBase parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        #region Novapro Database Fetch   
        /// <summary>
        /// A new owner has nothing stored yet, so the query is skipped. Every row returned for the
        /// parent ID is resolved through the cache and passed to Set in turn, with the owner's
        /// list-changed events suppressed meanwhile. The earlier suppression flag is saved and
        /// restored, so a caller that had already suppressed events keeps that state.
        /// </summary>
        public override void Fetch()
        {
            if (!Owner.IsNew)
            {

                using (var provider = DataAccessManager.NewProjectProvider("sel_AfterHrsTempSettingInParent"))
                {
                    provider.Add("@InpParentID", Owner.Id);
                    var reader = provider.ExecuteReader();
                    bool suppressListChangedEvent = Owner.SuppressListChangedEvent;
                    //Suppress child list change event.
                    Owner.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        var childDomainObject = AfterHourTemplateSetting.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(childDomainObject);
                    }
                    //reset suppression level
                    Owner.SuppressListChangedEvent = suppressListChangedEvent;
                }
            } // if
        } // Fetch

        #endregion Novapro Database Fetch

        /// <summary>
        /// Both creators give the setting the single-child default name and make the owner its
        /// parent; SetNew attaches it with Set and ReplaceNew with Replace.
        /// </summary>
        public AfterHourTemplateSetting SetNew()
        {
            AfterHourTemplateSetting childDomainObject = AfterHourTemplateSetting.Create(DefaultName, Owner);
            Set(childDomainObject);
            return childDomainObject;
        }

        public AfterHourTemplateSetting ReplaceNew()
        {
            AfterHourTemplateSetting childDomainObject = AfterHourTemplateSetting.Create(DefaultName, Owner);
            Replace(childDomainObject);
            return childDomainObject;
        }

    }
}
