/*
 * Exposes a touchscreen label for transfer: its component number, the ID of the owning
 * StandardBelridorDevice, its text and its position within the page template, all read from the
 * wrapped TouchscreenLabelUserInterface when called.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LabelTouchScreenUserInterfaceData : DataObjectBase
    {
        #region Fields

        private TouchscreenLabelUserInterface touchScreenLabelUserInterface;

        #endregion Fields


        #region Public Properties

        public Int64 DeviceComponentNumber
        {
            get
            {
                // This and CommMasterComponentNumber both return ComponentNumber, so they always
                // match.
                return touchScreenLabelUserInterface.ComponentNumber;
            }
        }

        public Int64 CommMasterComponentNumber
        {
            get
            {
                return touchScreenLabelUserInterface.ComponentNumber;
            }
        }

        public Int64 CommMasterDeviceID
        {
            get
            {
                // The owning device is found through GetAncestorObject with
                // ObjectType.StandardBelridorDevice, and that ancestor's ID is sent.
                return GetDefaultID(this.touchScreenLabelUserInterface.GetAncestorObject(ObjectType.StandardBelridorDevice));
            }
        }

        public String LabelText
        {
            get
            {
                return GetDefaultValue(touchScreenLabelUserInterface.LabelText);
            }
        }

        public Int64 PositionInTemplate
        {
            get
            {
                // The position is computed by the label's GetPositionInTemplateValue rather than
                // read from a stored field.
                return touchScreenLabelUserInterface.GetPositionInTemplateValue();
            }
        }

        #endregion Properties

        #region Constructors

        public LabelTouchScreenUserInterfaceData(IDomainObject domainObject)
            : base(domainObject)
        {
            // The constructor is declared below the properties but runs first; a non-label object
            // leaves this field null.
            touchScreenLabelUserInterface = domainObject as TouchscreenLabelUserInterface;
        }

        #endregion Constructors

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    touchScreenLabelUserInterface = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
