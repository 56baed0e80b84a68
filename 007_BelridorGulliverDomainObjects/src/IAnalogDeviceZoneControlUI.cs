/*
 * Internal contract giving an analog device's zone control slider a read-write low-end type.
 */
namespace Belridor.Gulliver.DomainObjects
{
    #region internal interfaces

    /// <summary>
    /// Interface extends extened device to implement functionality for analog device ui slider
    /// </summary>
    internal interface IAnalogDeviceZoneControlUI
    {
        LowEndType SliderLowEndType {get;set;}
    }
    #endregion //internal interfaces
}
