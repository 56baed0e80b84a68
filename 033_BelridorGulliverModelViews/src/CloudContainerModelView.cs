/*
 * Wraps a cloud container domain object under a processor system parent and exposes its voice
 * command keypad as the cached ControlStationModelView.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;


namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// CloudContainerModelView
    /// </summary>
    public class CloudContainerModelView : DomainObjectModelViewBase, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>
    {

        /// <summary>
        /// A direct cast, so a DomainObject of another type throws InvalidCastException.
        /// VoiceCommandKeypad resolves through ModelViewCache on every read.
        /// </summary>
        internal CloudContainer CloudContainer => (CloudContainer)DomainObject;

        /// <summary>
        /// Gets the voice command keypad.
        /// </summary>
        /// <value>The voice command keypad.</value>
        public ControlStationModelView? VoiceCommandKeypad => ModelViewCache.GetModelView<ControlStationModelView>(CloudContainer.VoiceCommandKeypad);
    }
}
