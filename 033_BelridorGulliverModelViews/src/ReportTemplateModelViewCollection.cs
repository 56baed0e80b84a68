/*
 * Holds ReportTemplateModelView items built over a read-only list of ReportTemplate domain objects
 * for the model view that owns them. The constructor passes both inputs unchanged to
 * ModelViewCollectionBase.
 */
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
namespace Belridor.Gulliver.ModelViews
{
    [BelridorLoggingAttribute]
	public class ReportTemplateModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<ReportTemplate, ReportTemplateModelView> 
	{
		/// <summary>
		/// This is the access to the ReportTemplate modelview collection constructor.
		/// </summary>
		/// <param name="reportTemplateCollection"></param>
		/// <param name="ownerModelView"></param>
		public ReportTemplateModelViewCollection(BelridorObservableReadOnlyCollection<ReportTemplate> reportTemplateCollection, DomainObjectModelViewBase ownerModelView) 
			: base(reportTemplateCollection, ownerModelView)
        {
        }
        /// <summary>
        /// Static logger for this class, fetched from BelridorLogging on each read.
        /// </summary>
        private static ILogger<ReportTemplateModelViewCollection> Log => BelridorLogging<ReportTemplateModelViewCollection>.Log;
    }
}
