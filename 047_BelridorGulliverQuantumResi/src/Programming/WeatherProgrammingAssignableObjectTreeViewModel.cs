/*
 * Adapts the assignable-object tree to weather programming. When a Normal-mode bucket is selected
 * in the WeatherProgramming context, the tree's target is set to that bucket's first preset
 * container. Shared scenes are allowed only for Quantum Resi products, and area filtering is
 * turned off. The popup keys match the ones passed in by
 * WeatherProgrammingAsssignableObjectTreeViewComposer.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class WeatherProgrammingAssignableObjectTreeViewModel : AssignableObjectTreeViewModel
    {
        public override bool IsSharedSceneSupported => GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct();

        public override bool FilteringByAreaSupported => false;

        protected override string GetKeyForShareScenePopUp() => "ShareSceneInWeatherKey";

        protected override string GetKeyForNoSharedSceneAlertPopUp() => "NoSharedSceneAlertInWeatherKey";

        protected override string GetKeyForUseSharedSceneViewPopUp() => "UseSharedSceneViewInWeatherKey";

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Selections from other UI contexts, and Conditional-mode buckets, leave the preset
            // container as it was; the base handler runs in every case.
            if (eventArguments.UIContext == QuantumResiUIContext.WeatherProgramming)
            {
                var bucket = eventArguments.Data as CloudCoverageBucketModelView;
                if (bucket != null && bucket.ProgrammingModelView.ProgrammingModelType != Gulliver.DomainObjects.ProgrammingModelType.AdvancedConditionalProgramModel)
                {
                    OnSelectedCloudCoverageBucketChanged(bucket);
                }
            }

            base.OnObjectSelected(eventArguments);
        }
        private void OnSelectedCloudCoverageBucketChanged(CloudCoverageBucketModelView selectedCloudCoverageBucket)
        {
            // Always the first preset container of the bucket's programming model; a Normal bucket
            // is expected to have at least one.
            PresetContainerModelView = selectedCloudCoverageBucket.ProgrammingModelView.PresetContainerModelViewCollection[0];
        }
    }
}
