/*
 * Exposes a security-mode sequence step whose parent model view is a security-mode sequence.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public class SecurityModeSequenceStepModelView : SequenceStepModelView, IParentModelViewType<SecurityModeSequenceModelView, SecurityModeSequence>
    {
        public SecurityModeSequenceStep SecurityModeSequenceStep
        {
            get { return (SecurityModeSequenceStep)this.DomainObject; }
        }
    }
}
