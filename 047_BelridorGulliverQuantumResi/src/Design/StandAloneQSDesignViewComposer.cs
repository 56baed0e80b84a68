/*
 * Adds area scene tabs for DefineAreaScenes on top of the base registrations: the scene definition
 * view in the navigation region and scene configuration in the details region.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    internal class StandAloneQSDesignViewComposer : DesignViewComposer
    {
        public StandAloneQSDesignViewComposer(DesignViewModel designViewModel)
            : base(designViewModel)
        {
        }

        protected override void ConfigureNavigationRegion(TabSelectCompositeViewComposer<DesignView, DesignAction>.TabbedRegion region)
        {
           // Base tabs are registered first so this variant keeps all of them; the design view
           // model also treats DefineAreaScenes as needing the expanded layout.
           base.ConfigureNavigationRegion(region);
            region.RegisterTab<DefineScenesViewComposer>(DesignAction.DefineAreaScenes, "DefineScenesView");
        }

        protected override void ConfigureDetailsRegion(TabSelectCompositeViewComposer<DesignView, DesignAction>.TabbedRegion region)
        {
            base.ConfigureDetailsRegion(region);
            region.RegisterTab<SceneConfigurationViewComposer>(DesignAction.DefineAreaScenes, "SceneConfigurationView");
        }
    }
}
