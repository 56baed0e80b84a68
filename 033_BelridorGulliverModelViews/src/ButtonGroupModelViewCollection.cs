/*
 * Binds a read-only observable collection of button groups to button group model views through the
 * shared base collection, adding only a logger accessor.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class ButtonGroupModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<ButtonGroup, ButtonGroupModelView>
    {
        /// <summary>
        /// Passes the source and owner straight to the base constructor.
        /// </summary>
        public ButtonGroupModelViewCollection(BelridorObservableReadOnlyCollection<ButtonGroup> childButtonGroups, DomainObjectModelViewBase ownerModelView)
            : base(childButtonGroups, ownerModelView)
        {
        }

        /// <summary>
        /// Fetches the generic logger for this type on every access instead of caching it in a
        /// field.
        /// </summary>
        static ILogger<ButtonGroupModelViewCollection> Log
        {
            get
            {
                return BelridorLogging<ButtonGroupModelViewCollection>.Log;
            }
        }
    }
}
