/*
 * Exposes a read-only list of ReportTemplateParameterValue domain objects as
 * ReportTemplateParameterValueModelView items belonging to an owning model view. The single
 * constructor forwards both inputs to ModelViewCollectionBase. Nothing is overridden, so every
 * value gets the plain model view type.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class ReportTemplateParameterValueModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<ReportTemplateParameterValue, ReportTemplateParameterValueModelView> 
	{
		/// <summary>
		/// This is the access to the ReportTemplateParameterValue modelview collection constructor.
		/// </summary>
		/// <param name="reportTemplateParameterValueCollection"></param>
		/// <param name="ownerModelView"></param>
		public ReportTemplateParameterValueModelViewCollection(BelridorObservableReadOnlyCollection<ReportTemplateParameterValue> reportTemplateParameterValueCollection, DomainObjectModelViewBase ownerModelView) 
			: base(reportTemplateParameterValueCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, taken from BelridorLogging each time it is accessed.
        /// </summary>
        private static ILogger<ReportTemplateParameterValueModelViewCollection> Log => BelridorLogging<ReportTemplateParameterValueModelViewCollection>.Log;
    }
}
