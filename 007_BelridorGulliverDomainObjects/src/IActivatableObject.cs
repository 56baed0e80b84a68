/*
 * Exposes a read-write serial number together with a read-write SerialNumberState.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Interface for the items which needs to be activated..
    /// </summary>
    public interface IActivatableObject
    {
        /// <summary>
        /// Gets or sets the value of serial number of given item
        /// </summary>
        uint SerialNumber { get; set; }

        /// <summary>
        /// No member here ties this state to the number; implementers keep them in step.
        /// </summary>
        SerialNumberState SerialNumberState {get;set;}
    }
}
