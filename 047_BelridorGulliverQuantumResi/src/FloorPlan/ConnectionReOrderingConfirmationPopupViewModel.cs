/*
 * Backs the popup that asks whether a pending connection should be accepted as is or reordered.
 * The caller first hands over the connection with UpdateConnectionToBeConfirmed. Either command
 * then writes it into the shared ConnectionData singleton and raises that singleton's close-popup
 * event. The popup and the rest of the floor plan react through that shared object rather than
 * through this view model.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ConnectionReOrderingConfirmationPopupViewModel : ViewModelBase
    {
        #region Variables
        private IConnection selectedConnection;
        #endregion
        #region Constructors
        public ConnectionReOrderingConfirmationPopupViewModel()
        {
        }
        #endregion

        #region Properties  
        /// <summary>
        /// Null until ConfigureCommands runs; both commands ignore their parameter.
        /// </summary>
        public ICommand ConfirmConnectionOrderCommand { get; private set; }

        public ICommand ReOderConnectionOrderCommand { get; private set; }
        #endregion

        #region IViewModel
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            //Initialize the commands
            this.ConfirmConnectionOrderCommand = new DelegateCommand<object>(ConfirmConnectionOrder);
            this.ReOderConnectionOrderCommand = new DelegateCommand<object>(ReOderConnectionOrder);
        }
        #endregion
        #region IDisposable
        protected override void OnDispose()
        {
            base.OnDispose();
        }
        #endregion
        #region Private Methods
        private void ConfirmConnectionOrder(object obj)
        {
            Singleton<ConnectionData>.Instance.SelectedConnection = selectedConnection;
            Singleton<ConnectionData>.Instance.RaiseCloseConnectionPopupEvent();
        }
        private void ReOderConnectionOrder(object obj)
        {
            Singleton<ConnectionData>.Instance.SelectedConnection = selectedConnection;
            // Only the first shape still waiting for confirmation is moved into the reordering
            // state; when none is waiting, the selection is still stored and the popup still
            // closes.
            ConnectionShape connectionShape = Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresCircuitOrderConfirmation).FirstOrDefault();
            if (connectionShape != null)
            {
                Singleton<ConnectionData>.Instance.UpdateConnectionShapeState(ConnectionDataState.RequiresReordering, connectionShape);
            }            
            Singleton<ConnectionData>.Instance.RaiseCloseConnectionPopupEvent();            
        }
        #endregion
        #region Public Methods
        public void UpdateConnectionToBeConfirmed(IConnection connection)
        {
            // Must be called before either command runs, otherwise they store whatever connection
            // was last given, or null if none was.
            selectedConnection = connection;
        }
        #endregion
    }
}
