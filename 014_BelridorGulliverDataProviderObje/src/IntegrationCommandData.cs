/*
 * Exposes an integration command as the text a processor sends, plus its direction, type and
 * period. The command text is the user-formatted string passed through GetASCIIForHexCommand.
 * Direction and type are enum values cast to long, and the period is the stored periodicity.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class IntegrationCommandData : DataObjectBase
	{
		private IntegrationCommand integrationCommand;

		public IntegrationCommandData(IDomainObject domainObject) : base(domainObject)
		{
			this.integrationCommand = domainObject as IntegrationCommand;
		}

		public string Command
		{
			get { return HexAndASCIIStringConversionUtilities.GetASCIIForHexCommand(this.integrationCommand.UserFormattedString); }
		}

		public long Direction
		{
			get { return (long)integrationCommand.CommandDirection; }
		}

		public long CommandType
		{
			get { return (long)integrationCommand.CommandType; }
		}

		public long Period
		{
			get { return integrationCommand.Periodicity; }
		}

		protected override void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
				if(disposing)
				{
					integrationCommand = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
