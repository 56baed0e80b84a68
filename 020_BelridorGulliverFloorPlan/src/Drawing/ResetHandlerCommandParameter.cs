/*
 * Wraps the IHandler that a reset command uses to reset other handlers, fixed at construction.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// This class is the encapsulation for the information needed to be passed to reset other handler thru reset handler.
    /// </summary>
    public class ResetHandlerCommandParameter
    {
       /// <summary>
        /// Initializes a new instance of the <see cref="ResetHandlerCommandParameter"/> class.
        /// </summary>
        /// <param name="handler">Handler which is required to reset other handler.</param>
        public ResetHandlerCommandParameter(IHandler handler)
        {
            // The handler is stored as given, and a null handler is accepted here.
            this.Handler = handler;
        }

        /// <summary>
        /// Gets Handler which is required to reset other handler.
        /// </summary>
        public IHandler Handler
        {
            get;
            private set;
        }
    }
}
