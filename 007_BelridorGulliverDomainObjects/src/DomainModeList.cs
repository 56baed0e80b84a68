/*
 * Holds the night light and emergency modes of one domain. Fetch loads them through the DomainMode
 * cache, AddNew creates one of the two mode types owned by the domain, and
 * GetDomainModesOfCertainType filters the list by mode type.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain object for DomainModeList object.
    /// </summary>
    internal class DomainModeList : DomainObjectListBase<DomainMode, Domain>
	{
		#region Constructor

        /// <summary>
        /// Constructor for DomainModeList.
        /// </summary>
        /// <param name="parent">Parent of the list.</param>
        /// <param name="listName">Name of the list.</param>
        public DomainModeList(Domain parent, string listName)
            : base(parent, listName)
		{
			DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Domain_Mode);
		}

		#endregion

		#region Public methods

        /// <summary>
        /// Fetches list of Domain Modes.
        /// </summary>
        public override void Fetch()
        {
			uint parentDomainId = OwnerOfTheList.Id;
			// The domain is fetched first and set as owner after the list is filled, so the owner
			// ends as the instance Domain.Fetch returns.
			Domain domain = Domain.Fetch(parentDomainId);

	        this.FetchDomainModeList(parentDomainId);
	        this.OwnerOfTheList = domain;
		}

		private void FetchDomainModeList(uint parentDomainId)
		{
			// A domain not yet saved has no mode rows, so nothing is read.
			if (!this.OwnerOfTheList.IsNew)
			{
				using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DomainModesInDomain"))
				{
					provider.Add("@DomainID", parentDomainId);
					IBelridorDataReader reader = provider.ExecuteReader();

					this.OwnerOfTheList = Domain.Fetch(parentDomainId);
					// List-changed events are held off while the rows are added and are turned
					// back on after the loop.
					this.OwnerOfTheList.SuppressListChangedEvent = true;
					try
					{
					while (reader.Read())
					{
						// Cached modes are reused, so a mode that is already loaded is added as
						// the same object.
						DomainMode item = DomainMode.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
						this.Add(item);
					}
					}
					finally
					{
						this.OwnerOfTheList.SuppressListChangedEvent = false;
					}
				}
			}
		}

        
        /// <summary>
        /// Only the two mode object types are created; any other type returns null and adds
        /// nothing.
        /// </summary>
        public DomainMode AddNew(ObjectType objectType)
        {
            DomainMode newDomainMode;
            switch(objectType)
            {
                case ObjectType.DomainNightLightMode:
                    newDomainMode = DomainNightLightMode.Create(OwnerOfTheList);
                    break;
                case ObjectType.DomainEmergencyMode:
                    newDomainMode = DomainEmergencyMode.Create(OwnerOfTheList);
                    break;
                default:
                    return null;
                
            }
            
            base.Add(newDomainMode);

            return newDomainMode;
        }
        #endregion

		#region Public methods

		/// <summary>
		/// Returns a new list in list order, empty when no mode matches; changing it doesn't change
		/// this list.
		/// </summary>
		public List<DomainMode> GetDomainModesOfCertainType(ModeType ModeType)
        {
			List<DomainMode> listModesOfCertainType = new List<DomainMode>();
			foreach (DomainMode currModeInitial in this.Items)
			{
				if (currModeInitial.ModeType == ModeType)
                {
					listModesOfCertainType.Add(currModeInitial);
                }
			}
			return listModesOfCertainType;
        }
		#endregion
	}
}
