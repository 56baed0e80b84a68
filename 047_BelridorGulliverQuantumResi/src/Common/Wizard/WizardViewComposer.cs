/*
 * Base composer for wizard views: page composers given to the constructor, or added later at an
 * index, go into the WizardPageRegion of a WizardView, and PageSelectionChanged activates the view
 * named by the selected PageInfo.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;


namespace Belridor.Gulliver.QuantumResi.Common.Wizard
{
    public abstract class WizardViewComposer : CompositeViewComposer<WizardView>
    {
        protected WizardViewComposer(WizardViewModel wizardViewModel,
            params ViewComposer[] viewComposers)
            : base(wizardViewModel)
        {
            AddViewComposerToRegion("WizardPageRegion", viewComposers);
        }

        protected void AddViewComposerToRegion(ViewComposer viewComposer, int index)
        {
            AddViewComposerToRegion("WizardPageRegion", viewComposer, index);
        }

        protected void PageSelectionChanged(UIEventArgs eventArgs)
        {
            ActivateViewInRegion("WizardPageRegion", ((PageInfo)eventArgs.Data).ViewName);
        }
    }
}
