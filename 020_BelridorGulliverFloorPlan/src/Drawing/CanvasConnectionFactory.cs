/*
 * Written from its callers (the floor-plan renderers, ChainConnectionsCreator): the factory that keeps one connection
 * creator per owner of chained graphical objects. The renderer registers every graphical object it draws; an object
 * that belongs to a chain owner (a switch leg's fixture assignments, ChainConnectionsCreator.GetChainConnectionOwner)
 * gets one ChainConnectionsCreator for that owner, which draws the chain once the renderer hands over the shape map
 * and keeps it in step while ListenPropertyChanges is on; RecreateConnections redraws the links of one object of a
 * registered owner. A creator unregisters itself when its owner is deleted.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>Draws connections that no connection object owns (ChainConnectionsCreator).</summary>
    public interface ICanvasConnectionCreator : IDisposable
    {
        void CreateConnection(ICanvas canvas, Dictionary<uint, IShape> shapeMap);

        bool IsConnectionCreatedByCreator(ConnectionShape connectionShape);

        void RecreateConnections(IGraphicalDomainObject graphicalDomainObject);
    }

    public class CanvasConnectionFactory : IDisposable
    {
        private readonly Dictionary<IGraphicalData, ICanvasConnectionCreator> connectionCreators = new Dictionary<IGraphicalData, ICanvasConnectionCreator>();

        /// <summary>Whether the creators rebuild their connections when their owner's graphical data changes.</summary>
        public bool ListenPropertyChanges { get; set; }

        public void RegisterForConnection(IGraphicalDomainObject graphicalObject)
        {
            if (graphicalObject == null)
            {
                return;
            }

            IGraphicalData owner = ChainConnectionsCreator.GetChainConnectionOwner(graphicalObject);
            if (owner != null && !connectionCreators.ContainsKey(owner))
            {
                connectionCreators.Add(owner, new ChainConnectionsCreator(owner, this));
            }
        }

        public void UnRegister(IGraphicalData owner)
        {
            connectionCreators.Remove(owner);
        }

        /// <summary>Redraws the chain links of one object of a registered owner (after it is pasted, restored or reassigned).</summary>
        public void RecreateConnections(System.ComponentModel.INotifyPropertyChanged owner, IGraphicalDomainObject graphicalDomainObject)
        {
            if (owner is IGraphicalData graphicalData && connectionCreators.TryGetValue(graphicalData, out ICanvasConnectionCreator creator))
            {
                creator.RecreateConnections(graphicalDomainObject);
            }
        }

        public void CreateConnection(ICanvas canvas, Dictionary<uint, IShape> shapeMap)
        {
            foreach (ICanvasConnectionCreator creator in connectionCreators.Values.ToList())
            {
                creator.CreateConnection(canvas, shapeMap);
            }
        }

        public bool IsConnectionCreatedByCreator(ConnectionShape connectionShape)
        {
            return connectionCreators.Values.Any(creator => creator.IsConnectionCreatedByCreator(connectionShape));
        }

        public void Dispose()
        {
            foreach (ICanvasConnectionCreator creator in connectionCreators.Values.ToList())
            {
                creator.Dispose();
            }

            connectionCreators.Clear();
        }
    }
}
