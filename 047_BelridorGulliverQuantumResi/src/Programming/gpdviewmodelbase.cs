/*
 * Decides whether door-sensor programming is available and refreshes that answer when the
 * ProgramGPD action is chosen. Because IsGPDEnabled is computed on every read, the property-change
 * notification is what makes bound views read it again.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class GPDViewModelBase:ViewModelBase
    {
        protected override void ConfigureEventSubscriptions()
        {
            // Only program-action changes raised in the Programming context reach the handler.
            this.SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>,
                                    UIEventArgs<ProgramAction>>(
                OnProgramActionChanged,
                (args) =>
                {
                    return args.UIContext == UIContext.Programming;
                },
                false);
        }

        public bool IsGPDEnabled
        {
            get
            {
                List<AreaModelView> leafAreas = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.GetAllLeafAreas(false);

                // Both checks run over the leaf areas of the selected root area; it's true when
                // any has sensors and any has a door sensor, not necessarily the same area.
                if (leafAreas.Any(leafArea=>leafArea.DescendantSensorObjectCount > 0))
                {
                    return leafAreas.Any(leafArea => leafArea.HasDoorSensor);
                }
                return false;
            }
        }
        private void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // Other program actions leave the IsGPDEnabled binding untouched.
            if (ProgramAction.ProgramGPD == eventArgs.Data)
            {
                OnPropertyChanged(nameof(IsGPDEnabled));
            }
        }
    }    
}
