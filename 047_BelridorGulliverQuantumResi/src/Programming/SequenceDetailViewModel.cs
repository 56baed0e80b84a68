/*
 * Shows or hides the sequence preset region from selection events: selecting a SequenceModelView
 * in the DefineSequences context sets IsPresetRegionVisible true, deselecting one sets it false,
 * and shade-link sequences or other contexts leave the flag unchanged.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class SequenceDetailViewModel :
        ViewModelBase
    {
        /// <summary>
        /// Starts false, so the region stays hidden until a matching selection arrives.
        /// </summary>
        private bool isPresetRegionVisible;

        protected override void ConfigureEventSubscriptions()
        {
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(ShowSequenceDetailsRegion,
                args=> args.Data is SequenceModelView
                    && ((SequenceModelView)args.Data).ObjectType != Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ShadeLinkSequence
                    &&  args.UIContext == QuantumResiUIContext.DefineSequences);

            // Uses the same filter as selection, so only objects that can show the region can hide
            // it.
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(HideSequenceDetailsRegion,
                              args => args.Data is SequenceModelView
                                  && ((SequenceModelView)args.Data).ObjectType != Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ShadeLinkSequence 
                                  && args.UIContext == QuantumResiUIContext.DefineSequences);
        }

        public bool IsPresetRegionVisible
        {
            get => isPresetRegionVisible;

            private set
            {
                // Notifies only on a real change, so repeated selections raise no extra events.
                if (isPresetRegionVisible != value)
                {
                    isPresetRegionVisible = value;
                    RaisePropertyChangedEvent(nameof(IsPresetRegionVisible));
                }
            }
        }

        private void ShowSequenceDetailsRegion(UIEventArgs args)
        {
            IsPresetRegionVisible = true;
        }
        private void HideSequenceDetailsRegion(UIEventArgs args)
        {
            IsPresetRegionVisible = false;
        }
    }
}
