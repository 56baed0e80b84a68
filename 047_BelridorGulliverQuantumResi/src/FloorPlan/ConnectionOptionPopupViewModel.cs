/*
 * Backs the connection options pop-up without keeping state of its own: the option list and the
 * selected connection live in the ConnectionData singleton. The constructor subscribes to that
 * singleton's PropertyChanged, and OnDispose unsubscribes. As a result, a new options list
 * refreshes the bound list and clears the selection. The loop selection command only asks
 * ConnectionData to close the pop-up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ConnectionOptionPopupViewModel : ViewModelBase
    {
        public IList<ConnectionOptionsOverlayData> ConnectionOptions
        {
            // Builds a new list from the singleton's overlay data on every read.
            get { return Singleton<ConnectionData>.Instance.ConnectionOptionsOverlayData.ToList<ConnectionOptionsOverlayData>();  }
        }

        public IConnection SelectedConnection
        {
            get { return Singleton<ConnectionData>.Instance.SelectedConnection; }
            set { Singleton<ConnectionData>.Instance.SelectedConnection = value; }
        }
     
        public bool IsQP4Connections
        {
            get
            {
                bool isQP4Connections = false;
                // True only when the first option owned by a Processor has a ParentEnclosureType
                // of QuantumProcessor. With no processor-owned option, the result is false.
                var currentConnectionOption = ConnectionOptions.FirstOrDefault(conn => conn.ConnectionOwner is Processor);

                if (currentConnectionOption != null && (currentConnectionOption.ConnectionOwner as Processor).ParentEnclosureType == EnclosureType.QuantumProcessor)
                {
                    isQP4Connections = true;
                }
                
                return isQP4Connections;
            }
        }
        public bool IsReconnectionSupported
        {
            // True only when there is exactly one option and its connection type maps to a
            // reconnection-supported type. Zero options, or two or more, give false.
            get { return (ConnectionOptions.Count() ==  1) && ConnectionOptions.First().ConnectionType.GetReconnectionSupportedConnectionType()!= null;}
        }

        public ConnectionOptionPopupViewModel()
        {
            Singleton<ConnectionData>.Instance.PropertyChanged += ConnectionData_PropertyChanged;
        }

        public ICommand OnLoopSelection { get; private set; }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            OnLoopSelection = new DelegateCommand<object>(OnLoopSelectionChange);
        }

        protected override void OnDispose()
        {
            Singleton<ConnectionData>.Instance.PropertyChanged -= ConnectionData_PropertyChanged;
            base.OnDispose();
        }

        private void OnLoopSelectionChange(object parameter)
        {
            Singleton<ConnectionData>.Instance.RaiseCloseConnectionPopupEvent();
        }

        private void ConnectionData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {            
            // Reacts only to a change in the overlay data. The selection is set to null in the
            // singleton, and both properties are re-announced so that bindings read them again.
            if(e.PropertyName == "ConnectionOptionsOverlayData")
            {
                OnPropertyChanged("ConnectionOptions");
                SelectedConnection = null;
                OnPropertyChanged("SelectedConnection");                
            }
        }
    }
}
