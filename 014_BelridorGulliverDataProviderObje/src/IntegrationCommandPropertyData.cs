/*
 * Describes one property of an integration command: its name through the base's GetDefaultValue,
 * its number and size as stored, and the ID of its property conversion through GetDefaultID. Every
 * getter reads the typed definition, which is cleared when the adapter is disposed.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class IntegrationCommandPropertyData : DataObjectBase
	{
		private IntegrationCommandPropertyDefinition integrationCommandProperty;

		public IntegrationCommandPropertyData(IDomainObject domainObject) : base(domainObject)
		{
			integrationCommandProperty = domainObject as IntegrationCommandPropertyDefinition;
		}

		public string PropertyName
		{
			get { return base.GetDefaultValue(integrationCommandProperty.Name); }
		}

		public long PropertyNumber
		{
			get { return integrationCommandProperty.PropertyNumber; }
		}

		public long PropertySize
		{
			get { return integrationCommandProperty.PropertySize; }
		}

		public long RefPropertyConverter
		{
			get { return GetDefaultID(integrationCommandProperty.RefPropertyConversion); }
		}

		protected override void Dispose(bool disposing)
		{
			if(!isDisposed)
			{
				if(disposing)
				{
					integrationCommandProperty = null;
				}
				base.Dispose(disposing);
			}
		}
	}
}
