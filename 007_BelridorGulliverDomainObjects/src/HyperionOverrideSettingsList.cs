/*
 * Keeps the override settings records that belong to one domain. Fetch reloads the owning domain
 * and reads every stored record for it, adding each to the list while the domain's list-changed
 * events are suppressed. AddNew creates a record of a requested settings kind with the next free
 * default name. The base of that name comes from a localized string set in the constructor.
 */
using System;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class HyperionOverrideSettingsList : DomainObjectListBase<HyperionOverrideSettings, Domain>
    {
        public HyperionOverrideSettingsList(Domain parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.__Override_Settings, (CultureInfo)null);
        }

        /// <summary>
        /// The parent id is read before the owner is replaced, and the freshly fetched domain
        /// becomes the owner afterwards.
        /// </summary>
        public override void Fetch()
        {
            uint parentDomainId = this.OwnerOfTheList.Id;
            Domain parent = Domain.Fetch(parentDomainId);
            FetchHyperionOverrideSettingsList(parentDomainId);
            this.OwnerOfTheList = parent;
        }

        /// <summary>
        /// Fetches the hyperion OverrideSettings data for the given domain
        /// </summary>
        private void FetchHyperionOverrideSettingsList(uint parentDomainId)
        {
            // A domain that has not been saved yet has no stored records, so nothing is read.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider projectProvider = DataAccessManager.NewProjectProvider("sel_HypOverrideSettingsInDomain"))
                {
                    projectProvider.Add("@DomainID", parentDomainId);
                    IBelridorDataReader dataReader = projectProvider.ExecuteReader();

                    this.OwnerOfTheList = Domain.Fetch(parentDomainId);
                    // Suppressed so that adding each row does not raise a list-changed
                    // notification per item. It is re-enabled after the last row.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;

                    while (dataReader.Read())
                    {
                        // Each row is turned into a settings object by
                        // CreateNewIfNotInCacheElseReturnCachedVersion and then appended.
                        HyperionOverrideSettings addItem = HyperionOverrideSettings.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        this.Add(addItem);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        internal HyperionOverrideSettings AddNew<HOS>() where HOS : HyperionOverrideSettings
        {
            HyperionOverrideSettings newItem;
            // Matches the exact type only. A type derived from one of these four, or any other
            // type, throws NotSupportedException before anything is added.
            if (typeof(HOS) == typeof(HyperionShadowSettings))
                newItem = HyperionShadowSettings.Create(this.GetNextObjectName(), OwnerOfTheList);
            else if (typeof(HOS) == typeof(HyperionBrightnessSettings))
                newItem = HyperionBrightnessSettings.Create(this.GetNextObjectName(), OwnerOfTheList);
            else if (typeof(HOS) == typeof(HyperionIndirectBrightnessSettings))
                newItem = HyperionIndirectBrightnessSettings.Create(this.GetNextObjectName(), OwnerOfTheList);
            else if (typeof(HOS) == typeof(HyperionHoldVisorOverrideSettings))
                newItem = HyperionHoldVisorOverrideSettings.Create(this.GetNextObjectName(), OwnerOfTheList);
            else
                throw new NotSupportedException();


            base.Add(newItem);
            return newItem;
        }
    }
}
