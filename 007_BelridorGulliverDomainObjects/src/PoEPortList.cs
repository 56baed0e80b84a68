/*
 * Keeps the ordered collection of ports belonging to one switch. It creates new ports with names
 * generated from the list, and for a saved switch it loads the switch's ports from the database
 * through the object cache.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using System.Data.Common;

	using Belridor.Gulliver.Infrastructure.DatabaseFramework;
	using Belridor.Gulliver.InfoObjects.ModelInfo;

	public class PoEPortList : DomainObjectListBase<PoEPort, PoESwitch>
	{
		#region Contructor
		public PoEPortList(PoESwitch parent, string listName)
		: base(parent, listName)
		{
			// New ports get names built on the base "P" through GetNextObjectName.
			DefaultItemBaseName = "P";
		}
		#endregion

		#region Methods
		internal PoEPort AddNewPoEPort(PoEPortInfo poePortInfo)
		{
			PoEPort port = PoEPort.Create(GetNextObjectName(1), poePortInfo, this.OwnerOfTheList);
			Add(port);
			return port;
		}

		public override void Fetch()
		{
			// A switch that has never been saved has no stored ports, so no query runs.
			if (!this.OwnerOfTheList.IsNew)
			{
				using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_PoEPortsInPoESwitch"))
				{
					dbProvider.Add("@ParentPoESwitchID", this.OwnerOfTheList.Id);
					using (PCDesigner.DatabaseAccessServices.IBelridorDataReader liteDR = dbProvider.ExecuteReader())
					{
						// List-changed events are suppressed while rows are added, so listeners
						// get no event per port.
						this.OwnerOfTheList.SuppressListChangedEvent = true;
						while (liteDR.Read())
						{
							PoEPort port = PoEPort.CreateNewIfNotInCacheElseReturnCachedVersion(liteDR);

							// Null means the port is queued for deletion, and it is left out of
							// the list.
							if (port != null)
							{
								this.Add(port);
							}
						}
						this.OwnerOfTheList.SuppressListChangedEvent = false;
					}
				}
			}
		}
		#endregion
	}
}
