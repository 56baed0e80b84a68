/*
 * Assembles the where-programmed screen. The outer view's model goes to the base composer, the
 * details and left-navigation composers are placed into named regions, and the calendar popup is
 * registered so the details view model can open it by name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// This represents the WhereProgrammedViewComposer class.
    /// </summary>
    public class WhereProgrammedViewComposer : CompositeViewComposer<WhereProgrammedView>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WhereProgrammedViewComposer"/> class.
        /// </summary>
        /// <param name="whereComposerViewModel">WhereProgrammedViewModel</param>
        /// <param name="leftNavWhereProgrammedComposer">LeftNavWhereProgrammedViewComposer</param>
        /// <param name="whereProgrammedDetailsViewComposer">WhereProgrammedDetailsViewComposer</param>
        public WhereProgrammedViewComposer(
                                           WhereProgrammedViewModel whereComposerViewModel,
                                           ViewComposer<LeftNavWhereProgrammedViewModel, LeftNavWhereProgrammedView> leftNavWhereProgrammedComposer,
                                           ViewComposer<WhereProgrammedDetailsViewModel, WhereProgrammedDetailsView> whereProgrammedDetailsViewComposer)
            : base(whereComposerViewModel)
        {
            // This ties WhereProgrammedDetailsViewModel and its view to the
            // "WhereProgrammedDetailsRegion" of the outer view.
            this.AddViewComposerToRegion("WhereProgrammedDetailsRegion", whereProgrammedDetailsViewComposer);
                this.AddViewComposerToRegion("WhereProgrammedLeftNavRegion", leftNavWhereProgrammedComposer);
            leftNavWhereProgrammedComposer.ViewName = "LeftNavWhereProgrammedView";
            whereProgrammedDetailsViewComposer.ViewName = "WhereProgrammedDetailsView";
        // Both names must stay "TimeClockEventOccurenceView", the string that
        // WhereProgrammedDetailsViewModel.OpenCalendar passes to PrepareDialog. Renaming either
        // side stops the calendar dialog from being found.
        this.RegisterViewAsPopUp<TimeClockEventOccurenceViewModel, TimeClockEventOccurenceView>("TimeClockEventOccurenceView", "TimeClockEventOccurenceView");
        }

        #endregion
    }
}
