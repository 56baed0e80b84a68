/*
 * Holds, in one shared instance, the state of connection drawing on the floor plan canvas. This
 * covers the current selection, the shape from which a rubber band continues, the connection being
 * reconnected, and connection shapes grouped by ConnectionDataState. UpdateConnectionShapeState
 * moves a shape between state lists. When a link is committed, it also swaps the link placeholders
 * in the overlay data for the real link. Reconnection takes two calls in order:
 * SetDependentShapesMappingForReconnectMode records which shapes hang off the connection, and
 * ClearReconnectionShapeOnSuccess later detaches and deletes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Only ConnectionOptionsOverlayData raises PropertyChanged; the other properties are plain
    /// auto-properties with no notification.
    /// </summary>
    public class ConnectionData : Singleton<ConnectionData>, INotifyPropertyChanged
    {
        private IEnumerable<ConnectionOptionsOverlayData> connectionOptionsOverlayData;
        public event Action CloseConnectionPopup;
        /// <summary>
        /// Maintains a map of list of connections for each connection status
        /// </summary>
        private Dictionary<ConnectionDataState, List<ConnectionShape>> connectionShapesAndStatusMap;
        /// <summary>
        /// Keys are shapes touched by a reconnect. Values are the shapes to detach from each key,
        /// and possibly delete, when the reconnect succeeds.
        /// </summary>
        public Dictionary<IDrawableShape, List<IDrawableShape>> ShapeToDependentShapeMapForReconnectMode;

        /// <summary>
        /// A shape leaves this list as soon as it is given a state or removed.
        /// </summary>
        public List<ConnectionShape> ConnectionShapesToProcess { get; set; }

        public DrawingCanvas Canvas { get; set; }

        public IConnection SelectedConnection { get; set; }

        public IConnection SelectedConnectionForGangedDevices { get; set; }

        public IConnectable ShapeForWhichRubberbandIsToBeContinued { get; set; }
        /// <summary>
        /// ClearReconnectionShapeOnSuccess deletes this shape and resets it to null.
        /// </summary>
        public ConnectionShape ConnectionShapeToReconnect { get; set; }

        public IEnumerable<ConnectionOptionsOverlayData> ConnectionOptionsOverlayData
        {
            get
            {
                return connectionOptionsOverlayData;
            }
            set
            {
                connectionOptionsOverlayData = value;
                // Fires only on assignment. Editing the connection lists in place, as the
                // placeholder swap does, raises nothing.
                OnPropertyChanged("ConnectionOptionsOverlayData");
            }
        }

        public bool IsConnectionInProgress { get; set; }

        public bool IsConnectionMadeAfterConfirmation { get; set; }

        private ConnectionData()
        {
            connectionShapesAndStatusMap = new Dictionary<ConnectionDataState, List<ConnectionShape>>();
            ShapeToDependentShapeMapForReconnectMode = new Dictionary<IDrawableShape, List<IDrawableShape>>();
            ConnectionShapesToProcess = new List<ConnectionShape>();
        }

        public int GetConnectionShapeCount(ConnectionDataState state)
        {
            // A state that was never set, or whose shapes were all moved away, gives 0.
            return GetConnectionShapes(state).Count;
        }

        public List<ConnectionShape> GetConnectionShapes(ConnectionDataState state)
        {
            // Returns a copy, so callers can change it without touching the state map; a missing
            // state gives an empty list.
            List<ConnectionShape> connectionShapes = new List<ConnectionShape>();
            if (connectionShapesAndStatusMap.ContainsKey(state))
            {
                connectionShapes.AddRange(connectionShapesAndStatusMap[state]);
            }
            return connectionShapes;
        }

        public List<ConnectionShape> GetAndClearConnectionShapes(params ConnectionDataState[] connectionDataStates)
        {
            List<ConnectionShape> connectionShapes = new List<ConnectionShape>();

            // Shapes are gathered in the order the states are passed, and each state's entry is
            // removed, so a second call with the same states returns an empty list.
            foreach (var state in connectionDataStates)
            {
                if (connectionShapesAndStatusMap.ContainsKey(state))
                {
                    connectionShapes.AddRange(connectionShapesAndStatusMap[state]);
                    connectionShapesAndStatusMap.Remove(state);
                }
            }

            return connectionShapes;
        }

        public void UpdateConnectionShapeState(ConnectionDataState state, ConnectionShape connectionShape)
        {
            // Removing the shape from every earlier state first leaves it only in the new state's
            // list, so setting the same state twice does not duplicate it.
            ConnectionShapesToProcess.Remove(connectionShape);
            RemoveFromPreviousStateMap(connectionShape);
            if (connectionShapesAndStatusMap.ContainsKey(state))
            {
                connectionShapesAndStatusMap[state].Add(connectionShape);
            }
            else
            {
                // The first shape for a state creates that state's list.
                connectionShapesAndStatusMap.Add(state, new List<ConnectionShape>() { connectionShape });
            }
            // Only the Commited state can lead to placeholder replacement.
            ResetConnectionDataForLinkConnectionPlaceHolder(state, connectionShape);            
        }

        private void RemoveFromPreviousStateMap(ConnectionShape connectionShape)
        {
            // Keys are collected first and the lists are edited afterwards. Lists that become
            // empty stay in the map under their state.
            var previousStates = new List<ConnectionDataState>();
            connectionShapesAndStatusMap.ForEach(o =>
                                                {
                                                    if (o.Value.Contains(connectionShape))
                                                    {
                                                        previousStates.Add(o.Key);
                                                    }
                                                }
                                                );
            previousStates.Distinct().ForEach(pState =>
            {
                if (connectionShapesAndStatusMap.ContainsKey(pState))
                {
                    connectionShapesAndStatusMap[pState].Remove(connectionShape);
                }
            });
        }
        public void SetDependentShapesMappingForReconnectMode(ConnectionShape connectionShape)
        {
            // Starts from an empty map and clears the dependent lists of both ends, so only the
            // mappings recorded here are undone later.
            ShapeToDependentShapeMapForReconnectMode.Clear();
            connectionShape.ConnectionDestination.DependentShapes.Clear();
            connectionShape.ConnectionSource.DependentShapes.Clear();
            // Both ends point at the connection itself, so on success it is detached from each end
            // and deleted.
            ShapeToDependentShapeMapForReconnectMode[connectionShape.ConnectionSource] = new List<IDrawableShape> { connectionShape };
            ShapeToDependentShapeMapForReconnectMode[connectionShape.ConnectionDestination] = new List<IDrawableShape> { connectionShape };

            foreach (TTapShape tTapShape in connectionShape.ChildTTapShapes)
            {
                // The T-tap's connected shape must be a ConnectionShape, or the cast throws.
                IDrawableShape tTapDestinationShape = ((ConnectionShape)tTapShape.ConnectedShape).ConnectionDestination;

                if (tTapDestinationShape.DependentShapes.Count > 0)
                {
                    // Only connections that end at that destination are recorded. For example, a
                    // destination with one incoming and one outgoing connection maps only to the
                    // incoming one.
                    ShapeToDependentShapeMapForReconnectMode[tTapDestinationShape] = tTapDestinationShape.DependentShapes.Where(cs => cs is ConnectionShape && ((ConnectionShape)cs).ConnectionDestination == tTapDestinationShape).ToList();
                }

                // ToList takes a snapshot, so ClearReconnectionShapeOnSuccess can remove items
                // from DependentShapes while walking this list.
                ShapeToDependentShapeMapForReconnectMode[tTapShape] = tTapShape.DependentShapes.ToList();
            }
        }

        public void ClearReconnectionShapeOnSuccess()
        {
            // Must run after SetDependentShapesMappingForReconnectMode. With an empty map, only
            // ConnectionShapeToReconnect is handled.
            foreach (IDrawableShape sourceShape in ShapeToDependentShapeMapForReconnectMode.Keys)
            {
                foreach (IDrawableShape destination in ShapeToDependentShapeMapForReconnectMode[sourceShape])
                {
                    sourceShape.DependentShapes.Remove(destination);
                    // Connections, T-taps and link placeholders are deleted; other dependents are
                    // only detached.
                    if (destination is TTapShape || destination is ConnectionShape || destination.LayerType == LayerType.LinkPlaceHolder)
                    {
                        destination.DeleteShape();
                    }
                }
                // Device shapes used as keys stay on the canvas; only T-tap and connection keys
                // are deleted.
                if (sourceShape is TTapShape || sourceShape is ConnectionShape)
                {
                    sourceShape.DeleteShape();
                }
            }
            ShapeToDependentShapeMapForReconnectMode.Clear();
            if(ConnectionShapeToReconnect != null)
            {
                ConnectionShapeToReconnect.DeleteShape();
                ConnectionShapeToReconnect = null;
            }          

        }

        public void RaiseCloseConnectionPopupEvent()
        {
            // With no subscriber the call does nothing.
            if (CloseConnectionPopup != null)
            {
                CloseConnectionPopup();
            }
        }

        internal void RemoveConnectionShape(ConnectionShape connectionShape)
        {
            // Same removal as UpdateConnectionShapeState, but the shape is not filed under a new
            // state.
            ConnectionShapesToProcess.Remove(connectionShape);
            RemoveFromPreviousStateMap(connectionShape);
        }

        internal List<ConnectionShape> GetConnectionShapes()
        {
            // Flattens every state's list into a new list; a shape appears once for each state
            // list that holds it.
            return connectionShapesAndStatusMap.SelectMany(keyValue => keyValue.Value).ToList();
        }

        /// <summary>
        /// Leaves the reconnect map, ConnectionShapeToReconnect, the overlay data and the progress
        /// flags as they are.
        /// </summary>
        public void CleanUp()
        {
            SelectedConnection = null;
            ShapeForWhichRubberbandIsToBeContinued = null;
            Canvas = null;
            SelectedConnectionForGangedDevices = null;
            ConnectionShapesToProcess.Clear();
            connectionShapesAndStatusMap.Clear();
        }

        private void ResetConnectionDataForLinkConnectionPlaceHolder(ConnectionDataState state, ConnectionShape connectionShape)
        {
            IConnection connection = connectionShape.GetOwnerConnection();
            // Acts only when overlay data exists, the new state is Commited and the shape's owner
            // connection is a Link.
            if (ConnectionOptionsOverlayData != null && state == ConnectionDataState.Commited && (connection as Link) != null)
            {
                // The swap runs only if at least one overlay entry holds a
                // LinkConnectionPlaceHolder.
                if (ConnectionOptionsOverlayData.Any(connData => 
                    connData.Connections != null && connData.Connections.Any(conn => conn is LinkConnectionPlaceHolder)))
                {
                    foreach(ConnectionOptionsOverlayData connData in ConnectionOptionsOverlayData.Where(cd => cd.Connections != null))
                    {
                        var linkConnectionsPlaceHolder = connData.Connections.Where(conn => conn is LinkConnectionPlaceHolder).ToList();
                        foreach (IConnection linkOption in linkConnectionsPlaceHolder)
                        {
                            // Each placeholder is replaced at its own index, so the list keeps its
                            // order and length. For example, [placeholder, A] becomes [link, A].
                            int index = connData.Connections.IndexOf(linkOption);
                            connData.Connections[index] = connection;
                        }
                    }
                    // The selection follows the new link only when something was already selected;
                    // a null selection stays null.
                    if (SelectedConnection != null)
                    {
                        SelectedConnection = connection;
                    }
                }
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
