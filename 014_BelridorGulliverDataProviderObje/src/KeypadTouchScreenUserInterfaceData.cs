/*
 * Exposes one keypad page of a touchscreen for transfer: its component number, the ID of the
 * owning StandardBelridorDevice, its keypad info and page template, its page position, a fixed
 * image code and its text. Each getter reads the wrapped TouchscreenKeypadUserInterface when
 * called.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class KeypadTouchScreenUserInterfaceData : DataObjectBase
    {
        #region Fields

        private TouchscreenKeypadUserInterface touchScreenKeypadUserInterface;

        #endregion

        #region Constructors

        public KeypadTouchScreenUserInterfaceData(IDomainObject domainObject)
            : base(domainObject)
        {
            this.touchScreenKeypadUserInterface = domainObject as TouchscreenKeypadUserInterface;
        }

        #endregion

        #region Public Properties

        public Int64 DeviceComponentNumber
        {
            get
            {
                // The device component number and the comm master component number are both taken
                // from ComponentNumber, so the two properties always carry the same value.
                return touchScreenKeypadUserInterface.ComponentNumber;
            }
        }

        public Int64 CommMasterComponentNumber
        {
            get
            {
                return touchScreenKeypadUserInterface.ComponentNumber;
            }
        }

        public Int64 CommMasterDeviceID
        {
            get
            {
                // The comm master is found by walking up to the ancestor of type
                // StandardBelridorDevice and sending its ID.
                return GetDefaultID(touchScreenKeypadUserInterface.GetAncestorObject(ObjectType.StandardBelridorDevice));
            }
        }

        public Int64 TouchscreenKeypadInfoID
        {
            get
            {
                return GetDefaultID(touchScreenKeypadUserInterface.TouchscreenKeypadInfo);
            }
        }

        public Int64 PageIndex
        {
            get
            {
                // The value sent is the page's index within its group, as PageIndexInGroup, not a
                // global page number.
                return touchScreenKeypadUserInterface.PageIndexInGroup;
            }
        }

        public Int64 PageTemplateID
        {
            get
            {
                // With no keypad info the template is sent as 0; otherwise the template type is
                // cast to its numeric code.
                return touchScreenKeypadUserInterface.TouchscreenKeypadInfo == null ? 0 : (Int64) touchScreenKeypadUserInterface.TouchscreenKeypadInfo.TouchscreenPageTemplateType;
            }
        }

        public Int64 KeypadImage
        {
            get
            {
                // Always 21 for every keypad page, whatever the wrapped object holds.
                return 21;
            }
        }

        public String KeypadText
        {
            get
            {
                return GetDefaultValue(touchScreenKeypadUserInterface.KeypadText);
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {

                if (disposing)
                {
                    touchScreenKeypadUserInterface = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
