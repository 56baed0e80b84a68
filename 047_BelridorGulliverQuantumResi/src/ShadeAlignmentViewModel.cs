/*
 * The shade-alignment page of the automatic shade settings wizard (HyperionSettingsWizardViewComposer): how shades
 * are grouped for the automatic settings (by direction, by sensor, or both), read and written through the shared
 * ProgrammingHyperionCommonData, which keeps it in the project's HyperionInfoModelView.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    public class ShadeAlignmentViewModel : ViewModelBase
    {
        public IEnumerable<SensorGroupingMethod> ShadeAlignmentTypes
        {
            get { return new List<SensorGroupingMethod> { SensorGroupingMethod.Direction, SensorGroupingMethod.Sensor, SensorGroupingMethod.Hybrid }; }
        }

        public SensorGroupingMethod SelectedShadeAlignmentType
        {
            get { return Singleton<ProgrammingHyperionCommonData>.Instance.ShadeAlignmentType; }
            set
            {
                Singleton<ProgrammingHyperionCommonData>.Instance.ShadeAlignmentType = value;
                RaisePropertyChangedEvent("SelectedShadeAlignmentType");
            }
        }
    }
}
