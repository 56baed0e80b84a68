/*
 * Exposes an integration port controller as numbers and text. These are its component numbers in
 * the device and in the communications master, the IDs of the master, the assigned port and the
 * controller info, whether the port needs a login, and the port's user name and password. The
 * typed reference is taken in the constructor and cleared on dispose.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class IntegrationControllerData : DataObjectBase
	{
		private IntegrationPortController integrationPortController;

		public IntegrationControllerData(IDomainObject domainObject) : base(domainObject)
		{
			integrationPortController = domainObject as IntegrationPortController;
		}

		public long DeviceComponentNumber
        {
            get { return integrationPortController.CalculateComponentNumber(); }
        }

        public long CommMasterComponentNumber
        {
            get { return integrationPortController.CalculateComponentNumberInCommunicationsMaster(); }
        }

        public long CommMasterDeviceID
        {
            get { return GetDefaultID(integrationPortController.CommunicationsMasterDevice); }
        }

		public long AssignedIntegrationPortObjectID
		{
			get { return GetDefaultID(integrationPortController.AssignedIntegrationPort); }
		}

		public long IsPasswordProtected
		{
			// Convert.ToUInt32 turns the login requirement into 1 or 0.
			get { return Convert.ToUInt32(integrationPortController.DoesPortRequireLogin); }
		}

		/// <summary>
		/// The user name and password are read straight from AssignedIntegrationPort, so they need
		/// an assigned port; with none, NullReferenceException is thrown.
		/// </summary>
		public string AssignedIntegrationPortUsername
		{
			get { return integrationPortController.AssignedIntegrationPort.UserName; }
		}

		public string AssignedIntegrationPortPassword
		{
			get { return integrationPortController.AssignedIntegrationPort.Password; }
		}

		public long IntegrationPortControllerInfoID
		{
			get { return GetDefaultID(integrationPortController.IntegrationPortControllerInfo); }
		}

		protected override void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
				if(disposing)
				{
					integrationPortController = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
