/*
 * Drives the weather-programming detail pane: it tracks which cloud-coverage bucket is selected
 * and switches all buckets between Normal and Conditional programming. Both the selection setter
 * and a confirmed type change end in FireProgrammingTypeChangedEvent. That method publishes the
 * bucket's programming model and then its first trigger or first preset container, so that other
 * views show the matching content. The programming type is not stored here. It is read from the
 * first bucket, and every bucket is set alike whenever it changes.
 */
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;
using System.Text;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary> Represents the view model of veiw that corresponds to the Advanced Conditional Programming of Cloud Coverage Bucket </summary>
    public class WeatherProgrammingDetailViewModel : Gulliver.UIFramework.WpfCore.ViewModelBase
    {
        private CloudCoverageBucketModelView selectedCloudCoverageBucket;

        /// <summary> Gets or Sets the Selected Cloud Coverage Bucket </summary>
        public CloudCoverageBucketModelView SelectedCloudCoverageBucket
        {
            get
            {
                return this.selectedCloudCoverageBucket;
            }
            set
            {
                if (value != this.selectedCloudCoverageBucket)
                {
                    this.selectedCloudCoverageBucket = value;
                    RaisePropertyChangedEvent("SelectedCloudCoverageBucket");
                    var eventArgs = new UIEventArgs(UIContext, SelectedCloudCoverageBucket);
                    // Published even when the new value is null, so listeners must accept a null
                    // selection.
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                    if (selectedCloudCoverageBucket != null)
                    {
                        FireProgrammingTypeChangedEvent();
                    }
                }
            }
        }

        /// <summary>Gets or Sets the selected program type </summary>
        public ProgramType SelectedProgramType
        {
            get
            {
                // The first bucket's model type stands for all buckets, since the setter always
                // applies one type to every bucket; an empty bucket collection is not handled
                // here.
                if (ProjectModelView.GetInstance.CloudCoverageManagerModelView.CloudCoverageBucketModelViewCollection[0].ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel)
                {
                    return ProgramType.Conditional;
                }
                else
                {
                    return ProgramType.Normal;
                }
            }
            set
            {
                if (value != SelectedProgramType)
                {
                    // The user is asked for confirmation only when some bucket already has
                    // programming, because changing the type applies a new programming model to
                    // every bucket.
                    if (!ProjectModelView.GetInstance.CloudCoverageManagerModelView.IsAnyCloudBucketProgrammed || MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.AdvancedConditionalProgrammingMsg), CustomDialogIcons.Warning, languageManager.GetString(I18NStringKey.CaptionChangeType)) == CustomDialogResults.Yes)
                    {
                        ProgrammingModelType programmingModelTypeToSet = value == ProgramType.Conditional ? ProgrammingModelType.AdvancedConditionalProgramModel : ProgrammingModelType.SingleActionProgrammingModel;
                        ProjectModelView.GetInstance.CloudCoverageManagerModelView.CloudCoverageBucketModelViewCollection.ForEach(bucket => bucket.SetProgrammingModel(programmingModelTypeToSet));

                        FireProgrammingTypeChangedEvent();
                    }
                    // Raised asynchronously at Render priority even when the user declines, so the
                    // bound selector re-reads the getter after the current binding update and
                    // shows the type that is actually in effect.
                    RaisePropertyChangedEventAsync("SelectedProgramType", DispatcherPriority.Render);
                }
            }
        }

        /// <summary> Gets the available program types </summary>
        public List<ProgramType> ProgramTypes
        {
            get
            {
                // A new list is built on every access; Normal comes first.
                return new List<ProgramType>
                {
                    ProgramType.Normal,
                    ProgramType.Conditional,
                };
            }
        }

        /// <summary>
        /// Sends two selection events in order: first the programming model, then its first trigger
        /// (Conditional) or its first preset container (Normal). With no bucket selected, nothing
        /// is sent.
        /// </summary>
        private void FireProgrammingTypeChangedEvent()
        {
            if (SelectedCloudCoverageBucket == null)
            {
                return;
            }

            var uiEventArgs = new UIEventArgs(UIContext, SelectedCloudCoverageBucket.ProgrammingModelView);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);

            if (SelectedCloudCoverageBucket.ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel)
            {
                uiEventArgs = new UIEventArgs(UIContext, (SelectedCloudCoverageBucket.ProgrammingModelView as AdvancedConditionalProgrammingModelView).TriggerModelViewCollection[0]);
            }
            else
            {
                uiEventArgs = new UIEventArgs(UIContext, SelectedCloudCoverageBucket.ProgrammingModelView.PresetContainerModelViewCollection[0]);
            }

            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEventArgs);
        }
    }
}
