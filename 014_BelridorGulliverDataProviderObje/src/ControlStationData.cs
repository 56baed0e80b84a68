/*
 * Exposes a control station's layout and hardware options as flat numeric and text fields, reading
 * each one on demand from the wrapped ControlStation. Related objects such as the colour info are
 * reduced to an ID through GetDefaultID, and boolean options become 1 or 0.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// ControlStationData is the class the wraps the ControlStation and allows
    /// for dynamic properties to be set on the DataObjects
    /// </summary>
    public class ControlStationData : DataObjectBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="controlStationObject"></param>
        public ControlStationData(IDomainObject controlStationObject) : base(controlStationObject)
        {
            controlStation = controlStationObject as ControlStation;
        }

        /// <summary>
        /// Obtained by an as-cast in the constructor; the properties read it without null checks,
        /// so it must be a ControlStation and must not be read after Dispose.
        /// </summary>
        private ControlStation controlStation = null;

        public long? ColorInfoId => GetDefaultID(controlStation.ColorInfo);

        public long CustomSortOrder => controlStation.CustomSortOrder;

        public string BoxNumber => GetDefaultValue(controlStation.BoxNumber);

        public long ShadeGroupCount => controlStation.ShadeGroupCount;

        /// <summary>
        /// Convert.ToUInt32 maps true to 1 and false to 0; the same holds for the two Pico options
        /// below.
        /// </summary>
        public long HasTranslucentCover => Convert.ToUInt32(controlStation.HasTranslucentCover);

        public long UsePicoPedestal => Convert.ToUInt32(controlStation.UsePicoPedestal);

        public long PicoAdapterKitRequired => Convert.ToUInt32(controlStation.PicoAdapterKitRequired);

        public string Xid => controlStation.Xid;

        /// <summary>
        /// dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    controlStation = null;
                }
                base.Dispose(disposing);
            }
        }
   }
}
