/*
 * Wraps a TouchscreenKeypadUserInterface, one keypad page inside a function group. It exposes the
 * page's text, layout info, button and button group collections, and the layouts the page may
 * switch to. Changing the layout resets engraving data on the DynamicKeypadModelView ancestor, so
 * the page must sit under one.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
    #region TouchscreenKeypadUserInterface Model View
    public class TouchscreenKeypadUserInterfaceModelView : DomainObjectModelViewBase,
        IParentModelViewType<TouchscreenFunctionGroupModelView, TouchscreenFunctionGroup>
    {

        #region Properties
        /// <summary>
        /// Property for accessing the associated domain object
        /// </summary>
        internal TouchscreenKeypadUserInterface TouchscreenKeypadUserInterface
        {
            get { return (TouchscreenKeypadUserInterface)DomainObject; }
        }

        public String KeypadText
        {
            get
            {
                return TouchscreenKeypadUserInterface.KeypadText;
            }
            set
            {
                // The value is trimmed before both comparison and storage, so "Scenes " and
                // "Scenes" count as equal and nothing is written.
                if (TouchscreenKeypadUserInterface.KeypadText != value.Trim())
                {
                    TouchscreenKeypadUserInterface.KeypadText = value.Trim();
                }
            }
        }

        /// <summary>
        /// Propety to get the associated TouchscreenKeypadInfo
        /// </summary>
        public TouchscreenKeypadInfo TouchscreenKeypadInfo
        {
            get
            {
                return TouchscreenKeypadUserInterface.TouchscreenKeypadInfo;
            }
            set
            {
                if (TouchscreenKeypadUserInterface.TouchscreenKeypadInfo != value)
                {
                    // The domain value is written first, so the engraving reset that follows works
                    // from the new layout. The notification is raised last.
                    TouchscreenKeypadUserInterface.TouchscreenKeypadInfo = value;
                    ResetDynamicKeypadEngravings();
                    OnPropertyChanged(nameof(TouchscreenKeypadInfo));
                }
            }
        }

        /// <summary>
        /// Created on first access around the page's observable button list, then reused.
        /// </summary>
        private KeypadButtonModelViewCollection _KeypadButtonModelViewCollection;
        /// <summary>
        /// ModelViewCollection of KeypadButton ModelView objects.
        /// </summary>
        public KeypadButtonModelViewCollection KeypadButtonModelViewCollection
        {
            get
            {
                if (_KeypadButtonModelViewCollection == null)
                {
                    _KeypadButtonModelViewCollection = new KeypadButtonModelViewCollection(TouchscreenKeypadUserInterface.ObservableDynamicKeypadButtons, this);
                }
                return _KeypadButtonModelViewCollection;
            }
        }

        private ButtonGroupModelViewCollection _ButtonGroupModelViewCollection;
        public ButtonGroupModelViewCollection ButtonGroupModelViewCollection
        {
            get
            {
                if (_ButtonGroupModelViewCollection == null)
                {
                    _ButtonGroupModelViewCollection = new ButtonGroupModelViewCollection(TouchscreenKeypadUserInterface.ObservableDynamicButtonGroups, this);
                }
                return _ButtonGroupModelViewCollection;
            }
        }

 
        /// <summary>
        /// Builds a new list on every read from the current layout's
        /// AvailableTouchscreenKeypadInfos. It keeps only entries whose template type is
        /// TouchscreenKeypad and takes each entry's Value.
        /// </summary>
        public IList<TouchscreenKeypadInfo> AvailableTouchscreenKeypadInfos
        {
            get
            {
                IList<TouchscreenKeypadInfo> availableTouchscreenKeypadInfos = new List<TouchscreenKeypadInfo>();
                foreach (var touchscreenKeypadInfo in TouchscreenKeypadUserInterface.TouchscreenKeypadInfo.AvailableTouchscreenKeypadInfos)
                {
                    if (touchscreenKeypadInfo.Value.TouchscreenPageTemplateType == TouchscreenPageTemplateType.TouchscreenKeypad)
                    {
                        availableTouchscreenKeypadInfos.Add(touchscreenKeypadInfo.Value);
                    }
                }
                return availableTouchscreenKeypadInfos;
            }
        }

     

        #endregion

        #region Methods
        protected void ResetDynamicKeypadEngravings()
        {
            // Finds the ancestor by object type. The page must have a DynamicKeypadModelView
            // ancestor of that type for the reset call to run.
            var dynamicKeypadMV = GetAncestorObject(ObjectType.YGQ2TSKeypad) as DynamicKeypadModelView;
            dynamicKeypadMV.ResetEngravingDataForCurrentTouchKeypad();
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Copies target and pastes it at current location
        /// </summary>
        /// <param name="targetProgrammableItem"></param>
        public void PasteKeypad(TouchscreenKeypadUserInterfaceModelView targetProgrammableItem)
        {
            // Copying is delegated to the domain object's PasteObjectIn, which is given the source
            // page's domain object.
            TouchscreenKeypadUserInterface.PasteObjectIn(targetProgrammableItem.TouchscreenKeypadUserInterface);
        }
        /// <summary>
        /// Resets each button in turn through the button collection, creating the collection on
        /// first use. Derived classes may override this.
        /// </summary>
        public virtual void ResetEngraving()
        {
            foreach (var btn in KeypadButtonModelViewCollection)
            {
                btn.ResetEngraving();
            }
        }


        #endregion

    }
    #endregion
}
