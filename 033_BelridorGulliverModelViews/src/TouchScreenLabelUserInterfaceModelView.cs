/*
 * Exposes one label on a touchscreen audio keypad page for binding. The label text is read-write,
 * and its slot in the page template is read-only. Both are read straight from the domain object on
 * each access.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.ComponentModel;
using System;
using Belridor.Gulliver.DomainObjects;


namespace Belridor.Gulliver.ModelViews
{
    #region TouchScreenLabelUserInterface Model View
    public class TouchScreenLabelUserInterfaceModelView : DomainObjectModelViewBase,
        IParentModelViewType<TouchscreenAudioKeypadUserInterfaceModelView, TouchscreenAudioKeypadUserInterface>
    {
        #region Bindable Properties

        #region Public Properties
        /// <summary>
        /// Property for accessing the associated domain object
        /// </summary>
        private TouchscreenLabelUserInterface TouchscreenLabelUserInterface
        {
            // Private cast of the base DomainObject, so the domain type is not visible outside
            // this view.
            get { return (TouchscreenLabelUserInterface)DomainObject; }
        }

        /// <summary>
        /// Propety to get the associated LabelText
        /// </summary>
        public String LabelText
        {
            get
            {
                return TouchscreenLabelUserInterface.LabelText;
            }
            set
            {
                // The value is written as given, with no trimming or equality check.
                TouchscreenLabelUserInterface.LabelText = value;
            }
        }

        /// <summary>
        /// Propety to get the PositionInTemplate
        /// </summary>
        public uint PositionInTemplate
        {
            get
            {
                // Read-only here, because the slot is owned by the domain object.
                return TouchscreenLabelUserInterface.PositionInTemplate;
            }
        }

        #endregion
        #endregion
    }
    #endregion
}
