/*
 * Describes a selectable value of an integration command property: its name through the base's
 * GetDefaultValue, its number from the definition's PropertyNumber, and the ID of its property
 * conversion through GetDefaultID. The constructor keeps a typed reference that Dispose clears; a
 * domain object of another type leaves it null.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class IntegrationCommandPropertySelectionData : DataObjectBase
	{
		private IntegrationCommandPropertySelectionDefinition integrationCommandPropertySelection;

		public IntegrationCommandPropertySelectionData(IDomainObject domainObject) : base(domainObject)
		{
			integrationCommandPropertySelection = domainObject as IntegrationCommandPropertySelectionDefinition;
		}

		public string PropertySelectionName
		{
			get { return base.GetDefaultValue(integrationCommandPropertySelection.Name); }
		}

		public long PropertySelectionNumber
		{
			get { return integrationCommandPropertySelection.PropertyNumber; }
		}

		public long RefPropertySelectionConverter
		{
			get { return base.GetDefaultID(integrationCommandPropertySelection.RefPropertyConversion); }
		}

		protected override void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
				if(disposing)
				{
					integrationCommandPropertySelection = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
