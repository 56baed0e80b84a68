/*
 * Carries the localized message key for an end time that comes before its start time; it takes no
 * arguments.
 */
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects
{
	public class HyperionEndTimeLessThanStartTimeException : BelridorException
	{
		public HyperionEndTimeLessThanStartTimeException()
			: base(Infrastructure.I18N.I18NStringKey.HyperionEndTimeLessThanStartTimeException)
		{
		}
	}
}
