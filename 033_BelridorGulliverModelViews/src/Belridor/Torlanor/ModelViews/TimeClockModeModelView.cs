/*
 * Wraps a time clock mode for the UI, exposing its description, type, randomized minutes and
 * catch-up flag, and reports whether any time clock event or preset uses it. Callers set a current
 * event, and IsAssociatedWithCurrentTimeClockEvent then acts as a toggle that links or unlinks
 * this mode on that event. HasPreValidationException records an unlink that failed validation.
 * After the next toggle that does not throw, any other mode still flagged and associated is
 * unlinked, and all flags are reset.
 */
using System;
using System.Linq;
using ReferenceInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Class that encapsulates the TimeClockMode object
    /// </summary>
    public class TimeClockModeModelView : DomainObjectModelViewBase, IParentModelViewType<DomainModelView, DomainObjects.Domain>
    {
        #region Private Properties
        /// <summary>
        /// Null until a caller sets it; while it is null, the association property reads as false.
        /// </summary>
        private TimeClockEventModelView currentTimeClockEventModelView;
        #endregion

        #region Internal Properties

        internal DomainObjects.TimeClockMode TimeClockMode
        {
            get { return (DomainObjects.TimeClockMode)DomainObject; }
        }

        #endregion

        #region Public Properties

        public string Description
        {
            get { return TimeClockMode.Description; }
        }

        public ReferenceInfo.TimeClockModeType TimeClockModeType
        {
            get { return TimeClockMode.TimeClockModeType; }
        }

        public int RandomizedMinutes
        {
            get { return TimeClockMode.RandomizedMinutes; }
            set { TimeClockMode.RandomizedMinutes = value; }
        }

        public Boolean IsCatchUpMode
        {
            get { return TimeClockMode.IsCatchUpMode; }
            set { TimeClockMode.IsCatchUpMode = value; }
        }


        public TimeClockEventModelView CurrentTimeClockEventModelView
        {
            get
            {
                return currentTimeClockEventModelView;
            }
            set
            {
                // Switching to a different event clears the error flag and makes bindings read the
                // association again for the new event. Setting the same instance does nothing.
                if (currentTimeClockEventModelView != value)
                {
                    currentTimeClockEventModelView = value;
                    HasPreValidationException = false;
                    OnPropertyChanged("IsAssociatedWithCurrentTimeClockEvent");
                }
            }
        }

        #endregion

        public bool IsAssociated
        {
            get
            {
                return IsTimeClockModeAssociatedWithAnyTimeClockEvent();
            }
        }

        public bool IsProgrammed
        {
            get
            {
                return IsTimeClockModeProgrammedToAnyButton();
            }
        }

        /// <summary>
        /// Set when unlinking this mode from the current event threw PreValidationException. It is
        /// cleared on an event change, on a successful link, and by the sweep at the end of any
        /// toggle.
        /// </summary>
        public bool HasPreValidationException
        {
            get;
            set;
        }

        #region Properties

        /// <summary>
        /// This property is true slider level mode (e.g. preset 1) is associated with the current timeclockevent
        /// </summary>
        public bool IsAssociatedWithCurrentTimeClockEvent
        {
            get
            {
                return ((CurrentTimeClockEventModelView != null) &&
                         (CurrentTimeClockEventModelView.IsTimeClockModeAssociated(this)));


            }
            // The setter needs CurrentTimeClockEventModelView to be non-null, and each branch acts
            // only when the association state actually changes.
            set
            {
                if (value)
                {
                    if (CurrentTimeClockEventModelView.IsTimeClockModeAssociated(this) == false)
                    {
                        CurrentTimeClockEventModelView.AssociateTimeClockModeModelView(this);
                        OnPropertyChanged("IsAssociatedWithCurrentTimeClockEvent");
                        HasPreValidationException = false;
                    }
                }
                else
                {
                    if (CurrentTimeClockEventModelView.IsTimeClockModeAssociated(this))
                    {
                        try
                        {
                            CurrentTimeClockEventModelView.DisassociateTimeClockModeModelView(this);
                            OnPropertyChanged("IsAssociatedWithCurrentTimeClockEvent");
                        }
                        catch (PreValidationException)
                        {
                            // The flag is set before the exception propagates, so the sweep below
                            // is skipped for this call and the mode stays associated with its flag
                            // raised.
                            HasPreValidationException = true;
                            throw;
                        }
                    }
                }
                // Runs after every toggle that did not throw. Any other mode that is still
                // associated while flagged is unlinked from the current event, and every mode's
                // flag, this one included, is cleared.
                foreach (TimeClockModeModelView timeClockModeModelView in DomainModelView.TimeClockModeModelViewCollection)
                {
                    if (timeClockModeModelView != this)
                    {
                        if (timeClockModeModelView.HasPreValidationException && timeClockModeModelView.IsAssociatedWithCurrentTimeClockEvent)
                        {
                            CurrentTimeClockEventModelView.DisassociateTimeClockModeModelView(timeClockModeModelView);
                            timeClockModeModelView.OnPropertyChanged("IsAssociatedWithCurrentTimeClockEvent");
                        }
                    }
                    timeClockModeModelView.HasPreValidationException = false;
                }
            }
        }

        #endregion

        #region Methods

        public bool IsTimeClockModeAssociatedWithAnyTimeClockEvent()
        {
            // Scans every event of every time clock in the domain and compares associations by
            // reference, returning on the first match. Returns false when no clocks or events
            // exist.
            foreach (TimeClockModelView timeClockModelView in DomainModelView.TimeClockModelViewCollection)
            {
                foreach (TimeClockEventModelView timeClockEventModelView in timeClockModelView.TimeClockEventModelViewCollection)
                {
                    foreach (TimeClockEventModeAssociationModelView timeClockEventModeAssociationModelView in timeClockEventModelView.TimeClockEventModeAssociationModelViewCollection)
                    {
                        if (timeClockEventModeAssociationModelView.AssociatedTimeClockMode == this)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool IsTimeClockModeProgrammedToAnyButton()
        {
            // Only the first preset that uses this mode is examined. The mode counts as programmed
            // when that preset's global reference count is above zero.
            PresetModelView presetModelView = DomainModelView.PresetModelViewCollection.FirstOrDefault(presetModelView => presetModelView.TimeClockModeModelView == this);

            if (presetModelView != null && presetModelView.GlobalPresetReferenceCount > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
