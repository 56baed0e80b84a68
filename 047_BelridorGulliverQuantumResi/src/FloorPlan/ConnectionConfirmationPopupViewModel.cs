/*
 * View model for the connection confirmation pop-up, which offers two choices: emergency
 * controllers only, or all controllers. Each command writes the floor-plan preference for
 * emergency channels in the connection bulls-eye through the PreferenceManager singleton. It then
 * asks the ConnectionData singleton to raise its close-connection-popup event.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ConnectionConfirmationPopupViewModel : ViewModelBase
    {
        public ICommand EmergencyControllersOnlyCommand { get; private set; }
        public ICommand AllControllersCommand { get; private set; }
 
        public ConnectionConfirmationPopupViewModel()
        {
           
        }
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            EmergencyControllersOnlyCommand = new DelegateCommand<object>(OnEmergencyControllersSelected);
            AllControllersCommand = new DelegateCommand<object>(OnAllControllersSelected);
           
        }

        protected override void OnDispose()
        {
            base.OnDispose();
        }

        private void OnEmergencyControllersSelected(object obj)
        {
            // The emergency-only command stores false, and the all-controllers command stores
            // true. In both commands the preference is written before the close event is raised.
            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.FloorPlanEmergencyChannelsInConnectionBullsEye, PreferenceTypes.Boolean, false);
            Singleton<ConnectionData>.Instance.RaiseCloseConnectionPopupEvent();
        }

        private void OnAllControllersSelected(object obj)
        {
           var connectionShape = Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresConfirmation).FirstOrDefault();
            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.FloorPlanEmergencyChannelsInConnectionBullsEye, PreferenceTypes.Boolean, true);           
            Singleton<ConnectionData>.Instance.RaiseCloseConnectionPopupEvent();

        }
    }
}
