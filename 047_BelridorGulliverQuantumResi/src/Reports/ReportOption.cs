/*
 * Wraps each ReportType in an observable object that a WPF view can bind to, exposing its label
 * and description along with flags for visibility, inclusion in the report package, refresh and
 * load state. GetAllOptions builds one shared, ordered list of non-standalone supported types,
 * reusing instances from a static cache so their state survives a refresh.
 * GetStandaloneReportOptions builds a separate list for standalone types. The two visibility
 * setters mirror their flags into bit masks stored as session preferences, and all instances share
 * those masks. ClearReportOptions and Cleanup reset the shared list, and Cleanup also empties the
 * cache.
 */
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ReportOption : INotifyPropertyChanged
    {
        /// <summary>
        /// Both sentinels wrap ReportType.None, and the class does not override Equals, so they can
        /// only be told apart by reference.
        /// </summary>
        public static readonly ReportOption REPORT_CENTER_OVERVIEW = new ReportOption(ReportType.None);

        public static readonly ReportOption HIDDEN_REPORT = new ReportOption(ReportType.None);

        private ReportType reportType;

        private bool isReportVisible;

        private bool isReportVisibleInReportPackage;

        private bool isReportRefreshRequired;

        /// <summary>
        /// GetAllOptions always returns this same collection instance, so a bound view sees each
        /// insert and removal rather than a new list.
        /// </summary>
        private static ObservableCollection<ReportOption> ReportOptionsList = new();

        /// <summary>
        /// Holds every instance ever created by GetAllOptions, including ones removed from the
        /// list, so a type that regains access is reinserted with its earlier flags. Only Cleanup
        /// empties it.
        /// </summary>
        private static List<ReportOption> reportOptionCache = new();

        /// <summary>
        /// Stays null until GetStandaloneReportOptions first runs.
        /// </summary>
        private static ICollection<ReportOption> StandaloneReportOptionsList;

        /// <summary>
        /// Gets or sets the ReportType - underlying TypeSafeEnum
        /// </summary>
        public ReportType ReportType { get => reportType; private set => reportType = value; }

        /// <summary>
        /// Gets the Description for the underlying object
        /// </summary>
        public string Description => reportType.Description;

        /// <summary>
        /// Gets or sets the IsReportVisible property; When this property is set, it will automatically add / remove the UserOption for the 
        /// underlying ReportType to SelectedReportCenterUserOptions property
        /// </summary>
        public bool IsReportVisible
        {
            get => isReportVisible;
            set
            {
                // Because of this guard, the preference is only written on a real change; a new
                // instance starts false, so setting it to false writes nothing.
                if (isReportVisible != value)
                {
                    isReportVisible = value;
                    // Worked example: if the stored mask is 0b0101 and this type's UserOptions is
                    // 0b0010, setting true stores 0b0111 and setting false stores 0b0101 again;
                    // every bit of UserOptions is set or cleared together.
                    if (value)
                        SelectedReportCenterUserOptions |= ReportType.UserOptions;
                    else
                        SelectedReportCenterUserOptions &= ~ReportType.UserOptions;
                    OnPropertyChanged("IsReportVisible");
                }
            }
        }

        /// <summary>
        /// Gets SelectedReportCenterUserOption from Preference Manager - this is cross lap ReportCenter UserOptions, but store it as Session as preferences are 
        /// not shared across environments
        /// </summary>
        private PreferenceEnumerations.TC_ReportCenterUserOptions SelectedReportCenterUserOptions
        {
            // Every instance reads and writes the same session key, so each change is a
            // read-modify-write of one mask shared by all report options.
            get => (PreferenceEnumerations.TC_ReportCenterUserOptions)PreferenceManager.Instance.GetPreferenceValue("ReportCenterUserOptions", "ShowReportOptions", PreferenceTypes.Session);
            set => PreferenceManager.Instance.SetPreferenceValue("ReportCenterUserOptions", "ShowReportOptions", (int)value, PreferenceTypes.Session);
        }

        /// <summary>
        /// Gets SelectedReportCenterUserOptionInReportPackage from Preference Manager
        /// </summary>
        private PreferenceEnumerations.TC_ReportCenterUserOptions SelectedReportCenterUserOptionsInReportPackage
        {
            // Kept under its own key so the package selection is independent of the on-screen
            // selection.
            get => (PreferenceEnumerations.TC_ReportCenterUserOptions)PreferenceManager.Instance.GetPreferenceValue("ReportCenterUserOptions", "ShowReportOptionsInReportPackage", PreferenceTypes.Session);
            set => PreferenceManager.Instance.SetPreferenceValue("ReportCenterUserOptions", "ShowReportOptionsInReportPackage", (int)value, PreferenceTypes.Session);
        }

        /// <summary>
        /// Gets or sets the IsReportVisibleInReportPackage property; When this property is set, it will automatically add / remove the UserOption for the 
        /// underlying ReportType to SelectedReportCenterUserOptionInReportPackage property
        /// </summary>
        public bool IsReportVisibleInReportPackage
        {
            get => isReportVisibleInReportPackage;
            set
            {
                if (isReportVisibleInReportPackage != value)
                {
                    isReportVisibleInReportPackage = value;
                    if (value)
                        SelectedReportCenterUserOptionsInReportPackage |= ReportType.UserOptions;
                    else
                        SelectedReportCenterUserOptionsInReportPackage &= ~ReportType.UserOptions;
                    OnPropertyChanged("IsReportVisibleInReportPackage");
                }
            }
        }

        /// <summary>
        /// Gets or sets the IsReportRefreshRequired Property
        /// </summary>
        public bool IsReportRefreshRequired
        {
            get => isReportRefreshRequired;
            set
            {
                if (isReportRefreshRequired != value)
                {
                    isReportRefreshRequired = value;
                    // Unlike the visibility flags, this flag only raises a notification and is
                    // never saved to preferences.
                    OnPropertyChanged("IsReportRefreshRequired");
                }
            }
        }

        /// <summary>
        /// Gets the Name for the underlying object
        /// </summary>
        public string Name => reportType.Label;

        // Indicates if Report is Already Loaded
        public bool IsReportLoaded { get; set; } = false;

        /// <summary>
        /// Constructor for ReportOption
        /// </summary>
        /// <param name="reportType"></param>
        private ReportOption(ReportType reportType)
        {
            // The visibility field is not read from preferences here or in GetAllOptions, so it
            // always starts false; only the package flag is synced.
            this.reportType = reportType;
        }

        /// <summary>
        /// Gets a ReportOption for a ReportType
        /// </summary>
        /// <param name="reportType"></param>
        /// <returns></returns>
        public static ReportOption GetReportOption(ReportType reportType)
        {
            // Always creates a new instance that bypasses the cache and shared list, so its flags
            // are not linked to the instances GetAllOptions returns.
            return new ReportOption(reportType);
        }

        /// <summary>
        /// Gets an Observable Collection of all user supported ReportOptions; when refreshAllReports = true, will refresh all existing reportoption in the cache. This
        /// is used for case where the supported reports have changed since startup
        /// </summary>
        /// <param name="refreshAllReports"></param>
        /// <returns></returns>
        public static ObservableCollection<ReportOption> GetAllOptions(bool refreshAllReports = false)
        {
            // Once the list is filled and no refresh is asked for, it is returned unchanged, even
            // if the supported types have changed.
            if (ReportOptionsList.Count == 0 || refreshAllReports)
            {
                if (refreshAllReports)
                {
                    // ToList takes a snapshot first, because removing items from the collection
                    // while enumerating it would throw.
                    foreach (var reportOption2Remove in ReportOptionsList.Where((ReportOption r) => !ReportType.SupportedReportTypes.Contains(r.ReportType)).ToList())   // Remove the report if the user no longer has access
                        ReportOptionsList.Remove(reportOption2Remove);
                }

                foreach (var item in from reportType in ReportType.SupportedReportTypes
                                     where !reportType.IsStandalone && !ReportOptionsList.Any((ReportOption r) => r.ReportType == reportType)  // don't add if it already exists in the list
                                     select reportType)
                {
                    // The position comes from the supported types that are not standalone, so
                    // standalone types do not shift it. For example, with supported [A, S, B]
                    // where S is standalone and the list is empty, A at 0 is added, then B at 1
                    // is at least the count of 1, so it is appended, giving [A, B].
                    int index = ReportType.SupportedReportTypes.Where(r => !r.IsStandalone).ToList().IndexOf(item);
                    if (!reportOptionCache.Any(rOption => rOption.ReportType == item))  // check cache first
                    {
                        var reportOption = new ReportOption(item);
                        // Package and BACnet are never synced, so their package flag stays false.
                        // For other types, a stored mask of 0b0110 and UserOptions of 0b0010 gives
                        // 0b0010 after the AND, which matches, so the flag becomes true; writing
                        // it back leaves the mask as it was.
                        if (reportOption.ReportType != ReportType.ReportPackage && reportOption.reportType != ReportType.BACnet)   // sync it up with the user preference
                            reportOption.IsReportVisibleInReportPackage = (reportOption.SelectedReportCenterUserOptionsInReportPackage & reportOption.ReportType.UserOptions) == reportOption.ReportType.UserOptions;
                        reportOptionCache.Add(reportOption);
                    }

                    // First cannot throw here, because the block above guarantees that the cache
                    // holds this type.
                    var reportOptionToAdd = reportOptionCache.First(r => r.reportType == item);
                    if (index < ReportOptionsList.Count)
                        ReportOptionsList.Insert(index, reportOptionToAdd);
                    else
                        ReportOptionsList.Add(reportOptionToAdd);

                }
            }

            return ReportOptionsList;
        }

        /// <summary>
        /// Gets a Collection of ReportOptions that are standalone (such as Product Sumamry), which can be added to polisher roll without going into polisher
        /// </summary>
        /// <returns></returns>
        public static ICollection<ReportOption> GetStandaloneReportOptions()
        {
            // Rebuilt only when missing or empty. Access changes do not refresh it, Cleanup does
            // not clear it, and its instances never go into the cache.
            if (StandaloneReportOptionsList == null || StandaloneReportOptionsList.Count == 0)
            {
                StandaloneReportOptionsList = new ObservableCollection<ReportOption>();
                foreach (var reportType in from ReportType reportType in ReportType.SupportedReportTypes where reportType.IsStandalone select reportType)
                    StandaloneReportOptionsList.Add(new ReportOption(reportType));
            }

            return StandaloneReportOptionsList;
        }

        /// <summary>
        /// Only the visible list is emptied; cached instances keep their flags and are reused on
        /// the next GetAllOptions call.
        /// </summary>
        public static void ClearReportOptions()
        {
            ReportOptionsList.Clear();
        }

        /// <summary>
        /// Emptying the cache as well means the next build creates fresh instances, whose package
        /// flags are read again from the session preference.
        /// </summary>
        public static void Cleanup()
        {
            ClearReportOptions();
            reportOptionCache.Clear();
        }

        /// <summary>
        /// The PropertyChanged Event of the item changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so the check prevents a
            // NullReferenceException.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is loaded in Report Center
        /// </summary>
        public bool IsLoaded
        {
            get { return isLoaded; }
            set
            {
                // Starts true, unlike the plain IsReportLoaded auto-property, which starts false
                // and raises no notification.
                if (value != isLoaded)
                {
                    isLoaded = value;
                    this.OnPropertyChanged("IsLoaded");
                }
            }
        }

        /// <summary>
        /// The is loaded.
        /// </summary>
        private bool isLoaded = true;
    }
}
