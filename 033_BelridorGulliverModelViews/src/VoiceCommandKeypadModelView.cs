/*
 * Model view for a voice command keypad. It adds a fixed button limit and typed access to its
 * VoiceCommandKeypad domain object on top of ControlStationDeviceModelView.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    public class VoiceCommandKeypadModelView : ControlStationDeviceModelView
    {

        /// <summary>
        /// Expression-bodied, so every read returns 99 for every keypad and nothing is stored per
        /// instance.
        /// </summary>
        public int MaximumNumberOfButtons => 99;

        #region Public and Internal Properties

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }

        internal VoiceCommandKeypad VoiceCommandKeypad
        {
            // Casts the base DomainObject, which throws if it is not a VoiceCommandKeypad.
            get { return (VoiceCommandKeypad)this.DomainObject; }
        }

   

        #endregion



    }
}
