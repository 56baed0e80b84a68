/*
 * Presents an observable list of processor systems as ProcessorSystemModelView items. Two
 * constructors differ only in the loadCollection flag, which the shorter one sets to true.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class ProcessorSystemModelViewCollection : 
        DomainObjectModelViewBase.ModelViewCollectionBase<ProcessorSystem, ProcessorSystemModelView>
    {
        /// <summary>
        /// Callers that omit the flag get loadCollection true.
        /// </summary>
        public ProcessorSystemModelViewCollection(BelridorObservableReadOnlyCollection<ProcessorSystem> processorSystemCollection, DomainObjectModelViewBase ownerModelView)
            : this(processorSystemCollection, ownerModelView, true)
        {
        }

        /// <summary>
        /// The flag is handed unchanged to ModelViewCollectionBase, which decides what loading
        /// means. Pass false only where that base behaviour is wanted.
        /// </summary>
        public ProcessorSystemModelViewCollection(BelridorObservableReadOnlyCollection<ProcessorSystem> processorSystemCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
            : base(processorSystemCollection, ownerModelView, loadCollection)
        {
        }

		private static ILogger<ProcessorSystemModelViewCollection> Log => BelridorLogging<ProcessorSystemModelViewCollection>.Log;
	}
}
