/*
 * Decides whether a sensor may be connected to an emergency lighting interface without asking the
 * user, so that emergency and non-emergency devices are not mixed on one interface. Connect falls
 * back to the base strategy unless the connectable is a sensor whose IsFireAlarmInterface flag is
 * unset and whose EnableEmergencyLightingInterfaceConnections preference is unset. In that case it
 * classifies the queued connection shapes that touch an interface as emergency or non-emergency,
 * using GetDeviceBeingConnectedToTelneriaELI and IsEmergencyLightingInterface. Depending on the mix, it
 * connects, asks for confirmation, or turns the preference on, shows a message through
 * ShowMessageOnFireAlarmPreferenceChange and retries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Provides a mechanism to connect a Sensor to an Emergency Lighting Interface.
    /// </summary>
    public class EmergencyLightingInterfaceConnectionStrategy : DirectConnectionStrategyBase
    {
        /// <summary>
        /// Connects a sensor, asking for confirmation where emergency and non-emergency connections to an Emergency Lighting Interface would be mixed.
        /// </summary>
        /// <param name="connectionOwner">The connection owner, which is the dropped device.</param>
        /// <param name="connectableOwner">The connectable owner, which is the device where device is dropped.</param>
        /// <param name="connectable">The connectable, where is device is going to be connected.</param>
        /// <param name="connectionType">The connection type.</param>
        /// <returns>Returns connection status.</returns>
        public override ConnectionStrategyResult Connect(IConnectionOwner connectionOwner, IConnectableOwner connectableOwner, IConnectable connectable, ConnectionType connectionType)
        {
            ConnectionStatus status = ConnectionStatus.None;
            Enum errorMessage = null;
            string errorStatusKey = string.Empty;
            IConnection currentErrorConnection = null;
            // Only the RequiresConfirmation branches return this pre-built result; every other
            // path replaces it with the base strategy's result.
            var connectionResult = CreateStrategyResult(status, errorMessage, errorStatusKey, currentErrorConnection);

            // If we aren't connecting a Sensor then do the default behavior.
            // Also, if the fire alarm interface flag or the preference is already set, then we know we can connect.
            if (!(connectable is Sensor sensor && !sensor.IsFireAlarmInterface.HasValue && PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.EnableEmergencyLightingInterfaceConnections, PreferenceTypes.Default) == null))
            {
                // Reached when the connectable isn't a Sensor, or the sensor's
                // IsFireAlarmInterface already has a value, or the preference holds any non-null
                // value.
                connectionResult = base.Connect(connectionOwner, connectableOwner, connectable, connectionType);
            }
            else
            {
                // Dont make multiple connection to TELNERIA ELI.
                if (ConnectionData.Instance.GetConnectionShapes(ConnectionDataState.RequiresConfirmation).Any())
                {
                    // A pending single connection to the interface means the user must confirm;
                    // nothing is connected here.
                    connectionResult.Status = ConnectionStatus.RequiresConfirmation;
                }
                else
                {
                    // Only shapes still queued for processing are examined. A shape counts when
                    // the graphical parent at either end is an emergency lighting interface.
                    List<ConnectionShape> telneriaEliConnections = ConnectionData.Instance.ConnectionShapesToProcess.Where(shape =>
                    {
                        var connectionSource = shape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject;
                        var connectionDestination = shape.ConnectionDestination.ParentGraphicalItem as IGraphicalDomainObject;

                        return (connectionSource != null && connectionSource.IsEmergencyLightingInterface())
                               || (connectionDestination != null && connectionDestination.IsEmergencyLightingInterface());
                    }).ToList();

                    var telneriaEliNonEmergencyConnections = new List<ConnectionShape>();
                    var telneriaEliEmergencyConnections = new List<ConnectionShape>();

                    // Shapes that yield no device are placed in neither list, so they don't affect
                    // the choice below.
                    telneriaEliConnections.ForEach(shape =>
                    {
                        ProjectDomainObjectBase connectionSource = shape.ConnectionSource.UnderneathDomainObject;
                        ProjectDomainObjectBase connectionDestination = shape.ConnectionDestination.UnderneathDomainObject;

                        DomainDeviceBase deviceBeingConnectedToTelneriaELI = GetDeviceBeingConnectedToTelneriaELI(connectionSource, connectionDestination);
                        if (deviceBeingConnectedToTelneriaELI != null && !deviceBeingConnectedToTelneriaELI.IsEmergencyController)
                        {
                            telneriaEliNonEmergencyConnections.Add(shape);
                        }
                        else if (deviceBeingConnectedToTelneriaELI != null && deviceBeingConnectedToTelneriaELI.IsEmergencyController)
                        {
                            telneriaEliEmergencyConnections.Add(shape);
                        }
                    });

                    // For example, two queued shapes to non-emergency devices and none to
                    // emergency controllers lead here, so the connection is tried normally.
                    if (telneriaEliEmergencyConnections.Count == 0 && telneriaEliNonEmergencyConnections.Count > 0)
                    {
                        // already existing vanilla connection to TELNERIA ELI and sensor is a vanilla one
                        connectionResult = base.Connect(connectionOwner, connectableOwner, connectable, connectionType);
                        // If the business rules reject a connection to the interface, the
                        // preference is turned on, the user is told, and the connect is tried a
                        // second time. The second result is returned whatever it is. With the
                        // preference now set, later calls take the plain base path at the top.
                        if (BusinessRulesErrorCodeEnum.ConnectionToInterfaceNotAllowed.Equals(connectionResult.ConnectionErrorCode))
                        {
                            PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.EnableEmergencyLightingInterfaceConnections, PreferenceTypes.Default, true);
                            ShowMessageOnFireAlarmPreferenceChange(connectionOwner, connectableOwner, telneriaEliConnections);
                            connectionResult = base.Connect(connectionOwner, connectableOwner, connectable, connectionType);
                        }
                    }
                    else if (telneriaEliEmergencyConnections.Count > 0 && telneriaEliNonEmergencyConnections.Count > 0)
                    {
                        // Both kinds are already queued, so the user has to confirm before
                        // anything is connected.
                        connectionResult.Status = ConnectionStatus.RequiresConfirmation;
                    }
                    else
                    {
                        // already existing TELNERIA ELI connection is emergency one, new sensor could be emergency or not, either way no pop and normal return
                        connectionResult = base.Connect(connectionOwner, connectableOwner, connectable, connectionType);
                    }
                }
            }

            return connectionResult;
        }

        /// <summary>
        /// Shows the message only when the connectable owner is an Enclosure and the connection
        /// owner is a ProjectDomainObjectBase, and only for a queued shape that joins the two in
        /// either direction.
        /// </summary>
        private void ShowMessageOnFireAlarmPreferenceChange(IConnectionOwner currentConnectionOwner, IConnectableOwner currentConnectableOwner, List<ConnectionShape> telneriaEliConnections)
        {
            ProjectDomainObjectBase connectionOwner = currentConnectionOwner as ProjectDomainObjectBase;
            Enclosure connectableOwner = currentConnectableOwner as Enclosure;

            if (connectableOwner != null && connectionOwner != null)
            {
                Point physicalDeviceBottomLeftPoint = new Point();
                GraphicalDomainObjectBase graphicalEnclosure = connectableOwner.DefaultAssignedGraphicalObject;
                GraphicalDomainObjectBase graphicalConnectedDevice = connectionOwner.DefaultAssignedGraphicalObject;
                ConnectionShape connection = telneriaEliConnections.FirstOrDefault<ConnectionShape>(conn =>
                    (graphicalEnclosure.Equals(conn.ConnectionSource.ParentGraphicalItem) && graphicalConnectedDevice.Equals(conn.ConnectionDestination.ParentGraphicalItem)) ||
                    (graphicalEnclosure.Equals(conn.ConnectionDestination.ParentGraphicalItem) && graphicalConnectedDevice.Equals(conn.ConnectionSource.ParentGraphicalItem)));

                // Without a running application and main window there is no place to anchor the
                // popup, so nothing is shown.
                if (connection != null && Application.Current != null && Application.Current.MainWindow != null)
                {
                    RectangleData physicalDeviceBounds = connection.ConnectionDestination.GetBounds();
                    // The popup is anchored at the bottom-left corner of the shape's destination
                    // end, translated from its drawing canvas into main window coordinates.
                    physicalDeviceBottomLeftPoint = connection.ConnectionDestination.GetParentDrawingCanvas().TranslatePoint(new Point(physicalDeviceBounds.Left, physicalDeviceBounds.Bottom), Application.Current.MainWindow);
                    ServiceLocator.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView),
                                                                 BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumLighting_CantCreateEmergencyAndNonEmergencyConnectionToELI),
                                                                 physicalDeviceBottomLeftPoint);
                }
            }
        }

        private DomainDeviceBase GetDeviceBeingConnectedToTelneriaELI(ProjectDomainObjectBase connectionSource, ProjectDomainObjectBase connectionDestination)
        {
            // If the source is an emergency lighting interface enclosure, the destination is
            // examined; otherwise the source is examined.
            ProjectDomainObjectBase ELI = IsEmergencyLightingInterface(connectionSource) ? connectionDestination : connectionSource;
            DomainDeviceBase domainDevice = null;

            if (ELI is Enclosure)
            {
                // Only the first device of an enclosure or control station is taken. Any other
                // object type, or one without devices, gives null.
                domainDevice = (ELI as Enclosure).GetEnclosureDevices().FirstOrDefault();
            }

            if (ELI is ControlStation)
            {
                domainDevice = (ELI as ControlStation).GetControlStationDevices().FirstOrDefault();
            }

            return domainDevice;
        }

        private bool IsEmergencyLightingInterface(ProjectDomainObjectBase domainObjectBase)
        {
            bool isEmergencyLightingInterface = false;
            if (domainObjectBase != null)
            {
                var enclosure = domainObjectBase as Enclosure;
                if (enclosure != null)
                {
                    // Only an Enclosure whose model info reports the EmergencyLightInterface type
                    // counts; null and every other object give false.
                    isEmergencyLightingInterface = enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.EmergencyLightInterface;
                }
            }

            return isEmergencyLightingInterface;
        }
    }
}
