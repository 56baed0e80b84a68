/*
 * Mutable holder for a connection kind and wire index, plus an optional gang position, that
 * callers pass to ConnectionPointCalculator and may change in place.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer {
    public class ConnectionTypeData
    {
        public ConnectionTypeData()
        {
        }

        public ConnectionTypeData(DestinationType destinationType, int connectionLineWireIndex = 0)
        {
            this.destinationType = destinationType;
            this.connectionLineWireIndex = connectionLineWireIndex;
        }

        public ConnectionTypeData(DestinationType destinationType, int connectionLineWireIndex, int gangPosition)
        {
            this.destinationType = destinationType;
            this.connectionLineWireIndex = connectionLineWireIndex;
            this.gangPosition = gangPosition;
        }


        public DestinationType destinationType;
        public int connectionLineWireIndex;
        /// <summary>
        /// Stays null unless the three-argument constructor sets it; the parameterless constructor
        /// leaves the type at its default value and the index at 0.
        /// </summary>
        public int? gangPosition;
    }
}
