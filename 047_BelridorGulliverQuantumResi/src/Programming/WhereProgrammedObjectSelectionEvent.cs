using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Event raised when an object is selected in the where programmed view.
    /// </summary>
    /// <typeparam name="DomainObjectModelViewBase">Type of the selected object</typeparam>
    public class WhereProgrammedObjectSelectionEvent<DomainObjectModelViewBase> : UIEventBase<UIEventArgs<DomainObjectModelViewBase>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WhereProgrammedObjectSelectionEvent{DomainObjectModelViewBase}"/> class.
        /// </summary>
        /// <param name="UIEventArgs">The event args</param>
        public WhereProgrammedObjectSelectionEvent(UIEventArgs<DomainObjectModelViewBase> UIEventArgs)
            : base(UIEventArgs)
        {
        }
    }
}
