/*
 * Presents a reusable time clock routine. It reports whether the routine is weekly, its exception
 * schedule type and its color, and builds the text shown for the events applied to it. Associated
 * events are fetched through the parent view, which must be a TimeClockModelView. After
 * initialization, any change to the routine's event associations raises notifications for
 * AssociatedTimeClockEvents and AppliedEventsDisplayText. Deleting the routine first removes each
 * association and, depending on the product type, the time clock event it points to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    public class ReusableRoutineModelView : DomainObjectModelViewBase, IParentModelViewType<TimeClockModelView, TimeClock>
    {
        #region properties

        /// <summary>
        /// Gets the Reusable Routine.
        /// </summary>
        internal ReusableRoutine ReusableRoutine
        {
            get
            {
                return ( ReusableRoutine )DomainObject;
            }
        }

        /// <summary>
        /// Gets the collection of observable RoutineEventAssociations.
        /// </summary>
        public BelridorObservableReadOnlyCollection<RoutineEventAssociation> ObservableRoutineEventAssociations
        {
            get
            {
                return ReusableRoutine.ObservableRoutineEventAssociations;
            }
        }

        /// <summary>
        /// Gets the applied events text for the applied routine model view. This text will differ depending on if the routine is weekly or calendar based.
        /// The following is the text structure for weekly or calendar based routines;
        /// If the Routine is weekly based - If there are one or more event associated with the routine then the applied events text 
        /// will display the name of the routine otherwise it displays the description of the routine associations.
        /// If the Routine is calendar based - If there are one or more event associated with the routine then the applied events text 
        /// will display the description of the routine associations.
        /// </summary>
        public string AppliedEventsDisplayText
        {
            get
            {
                string appliedEventsDisplayText = "";

                //If the routine is weekly and has event(s) associated with it, then display routine's name instead of desceiption.
                if (IsWeeklyRoutine && ((TimeClockModelView)ParentModelView).TimeClockType == TimeClockType.Default && ObservableRoutineEventAssociations.Count > 0)
                {
                    appliedEventsDisplayText = Name;
                }
                else
                {
                    //Display the associated time clock events using the applied collapsible control. The control features shown when two or more events are associated with a routine; 
                    //otherwise the text should be displayed as standard text (not within the collapsible control).
                    StringBuilder sb = new StringBuilder();
                    // Events are ordered by SortOrder, so the two names shown have the lowest sort
                    // orders. For example, five events give the first two names on separate lines
                    // followed by the show-more text for 3. Exactly two events give both names and
                    // no show-more text, and no events give an empty string.
                    List<TimeClockEventModelView> timeClockEventMVList = AssociatedTimeClockEvents.OrderBy(x => x.TimeClockEvent.SortOrder).ToList();
                    for (int i = 0; i < timeClockEventMVList.Count; i++)
                    {
                        if( i == 2 )
                        {
                            sb.Append( VisualIdManager.GetManager().GetString( I18NStringKey.TimeClock_ViewRoutineEvents_ShowMore, timeClockEventMVList.Count - 2 ) );
                            break;                            
                        }
                        else
                        {
                            sb.AppendLine(timeClockEventMVList[i].Name);
                        }
                    }
                    
                    // Trim removes the line break that AppendLine leaves after the last name.
                    appliedEventsDisplayText = sb.ToString().Trim();
                }

                return appliedEventsDisplayText;
            }
        }

        /// <summary>
        /// ColorDrawing property to store the color.
        /// </summary>
        public Color ColorDrawing
        {
            get
            {
                return ReusableRoutine.ColorDrawing;
            }            
        }

        /// <summary>
        /// Gets a list of associated TimeClockEvents.
        /// </summary>
        public ObservableCollection<TimeClockEventModelView> AssociatedTimeClockEvents
        {
            get
            {
                // Not cached: every read asks the parent again.
                return ( ( TimeClockModelView )ParentModelView ).GetAssociatedTimeClockEventsToRoutine( this );
            }
        }

        /// <summary>
        /// Gets if the routine is based on a calendar.
        /// </summary>
        public bool IsAnnual
        {
            get
            {
                // Always returns false, whatever the exception schedule type is.
                return false;
            }
        }

        /// <summary>
        /// Gets if the routine is in the weekly routine pane.
        /// </summary>
        public bool IsWeeklyRoutine
        {
            get
            {
                // A routine counts as weekly when at least one default schedule is assigned to it.
                return ReusableRoutine.GetAssignedDefaultSchedules().Count > 0;
            }
        }

        /// <summary>
        /// Gets if the routine is based on a calendar.
        /// </summary>
        public ExceptionScheduleType ExceptionScheduleType
        {
            get
            {
                return ReusableRoutine.ExceptionScheduleType;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Initialize the Myself
        /// </summary>
        /// <param name="domainObject"></param>
        protected override void InitializeMyself( DomainObjectBase domainObject )
        {
            base.InitializeMyself( domainObject );

            // Subscribing after base initialization has set the domain object keeps the two
            // dependent properties in step with added and removed associations.
            ReusableRoutine.ObservableRoutineEventAssociations.CollectionChanged += new NotifyCollectionChangedEventHandler( ObservableRoutineEventAssociations_CollectionChanged );
        }

        /// <summary>
        /// Toggles if this routine is based on a calendar.
        /// </summary>
        public void ToggleIsAnnual( DateTime date )
        {
            // Defaults to annual with year 0. Only a routine that is already annual switches to
            // calendar, taking the year of date. So an annual routine becomes calendar with that
            // year, and a calendar routine becomes annual with year 0.
            ExceptionScheduleType exceptionScheduleType = ExceptionScheduleType.RepeatAnnually;
            int year = 0;

            //Toggle
            if( ExceptionScheduleType == ExceptionScheduleType.RepeatAnnually )
            {
                exceptionScheduleType = ExceptionScheduleType.DifferentForEachYear;
                year = date.Year;
            }

            ReusableRoutine.SetExceptionScheduleType( exceptionScheduleType, year );
        }
        
        /// <summary>
        /// Deletes the routine, including its routine event associations and disassociates each associated time clock event from the routine.
        /// </summary>
        public override void Delete()
        {
            TimeClockEvent currentTimeClockEvent = null;
            // Walks from the end, so an association leaving the collection when it is deleted
            // cannot shift the indices still to be visited.
            for( int i = ReusableRoutine.ObservableRoutineEventAssociations.Count - 1; i >= 0; i-- )
            {
                var routineEventAssociation = ReusableRoutine.ObservableRoutineEventAssociations.ElementAt( i );
                // The event is read before the association is deleted, because the association is
                // the only link to the event here.
                currentTimeClockEvent = routineEventAssociation.TimeClockEventAssignedTo;
                (routineEventAssociation as DomainObjectBase).Delete();

                // Pulsar classic processors share time clock events across multiple time clocks. 
                // The following test is being added to prevent these still eventual consistent time clocks from deleted.
                if( !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() )
                {
                    // For product types that fail the check, each event reached through an
                    // association is deleted along with the association.
                    currentTimeClockEvent.Delete();
                }
            }

            // Runs last, so the routine itself is deleted only after its associations.
            base.Delete();
        }
        
        /// <summary>
        /// Creates a new RoutineEventAssociation and associates it with this routine.
        /// </summary>
        /// <param name="timeClockEvent"></param>
        /// <returns></returns>
        public RoutineEventAssociation AddNewRoutineEventAssociation( TimeClockEvent timeClockEvent )
        {
            return ReusableRoutine.AddNewRoutineEventAssociation( timeClockEvent );
        }

        /// <summary>
        /// Creates a new TimeClockEventModelView and associates it with this routine.
        /// </summary>
        /// <returns></returns>
        public TimeClockEventModelView AddNewTimeClockEventModelView()
        {
            // The parent creates the event view and ties it to this routine.
            return ( ( TimeClockModelView )ParentModelView ).AddNewTimeClockEventModelViewAssociatedWithRoutine( this );
        }

        /// <summary>
        /// This function sets the exception time clock type
        /// </summary>
        /// <param name="year">Default year is 0, example:2030</param>
        public void SetExceptionScheduleType( int year )
        {
            // ToList copies the schedules first, so deleting them does not disturb the
            // enumeration. All existing exception schedules are removed before the new type is
            // set.
            ReusableRoutine.GetExceptionSchedules().ToList().ForEach( ( ExceptionSchedule exceptionSchedule ) => { exceptionSchedule.Delete(); } );
            // Year 0 selects annual, and any other year selects calendar with that year.
            ReusableRoutine.SetExceptionScheduleType( year == 0 ? ExceptionScheduleType.RepeatAnnually : ExceptionScheduleType.DifferentForEachYear, year );

        }
        
        /// <summary>
        /// Is this routine has any exception schedules associated with it?
        /// </summary>
        /// <returns></returns>
        public bool AreExceptionSchedulesAssociated()
        {
            // True when at least one exception schedule exists.
            return ReusableRoutine.GetExceptionSchedules().Count != 0;
        }
        
        #endregion

        #region events

        /// <summary>
        /// Called when ObservableRoutineEventAssociations receives CollectionChanged event. Notifies all dependent properties to update.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ObservableRoutineEventAssociations_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            // Only notifications are raised; readers recompute both properties from the parent.
            OnPropertyChanged( "AssociatedTimeClockEvents" );
            UpdateCalendarProperties();
        }
        
        /// <summary>
        /// Sends notifications for calendar properties to update.
        /// </summary>
        public void UpdateCalendarProperties()
        {
            OnPropertyChanged( "AppliedEventsDisplayText" );
        }
        
        /// <summary>
        /// Sets reusable routine Exception scheldule type
        /// </summary>
        public void SetExceptionScheduleType(ExceptionScheduleType exceptionScheduleType, ushort year)
        {
            // Passes the type and year straight through. The other SetExceptionScheduleType
            // overload also deletes the existing exception schedules and derives the type from the
            // year.
            ReusableRoutine.SetExceptionScheduleType(exceptionScheduleType, year);
        }

        #endregion
    }
}
