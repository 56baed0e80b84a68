/*
 * Gives an integration command set's entered string format, cast from its enum to long, and its
 * RS-232 terminator as the escaped hex string from GetEscapedHexString. Both getters read the
 * typed reference taken in the constructor, which Dispose clears.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class IntegrationCommandSetData : DataObjectBase
	{
		private IntegrationCommandSet integrationCommandSet;

		public IntegrationCommandSetData(IDomainObject domainObject) : base(domainObject)
		{
			integrationCommandSet = domainObject as IntegrationCommandSet;
		}

		public long StringFormat
		{
			get { return (long)integrationCommandSet.FormatEntered; }
		}

		public string Terminator
		{
			get { return HexAndASCIIStringConversionUtilities.GetEscapedHexString(integrationCommandSet.RS232TerminatorString); }
		}

		protected override void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
				if(disposing)
				{
					integrationCommandSet = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
