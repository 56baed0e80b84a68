/*
 * Base class for floor plan printers: subclasses supply Print, and the protected constructor
 * allows only derived construction.
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public abstract class FloorPlanPrintProviderBase : IFloorPlanPrintProvider
    {
        #region Public Methods

        public abstract void Print();
        #endregion Public Methods

        #region Constructor

        protected FloorPlanPrintProviderBase()
        {
        }

        #endregion Constructor
    }
}
