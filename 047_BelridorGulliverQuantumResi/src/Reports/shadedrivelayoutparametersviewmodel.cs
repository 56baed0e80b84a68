/*
 * Holds the shade drive layout report's display options and keeps them in user preferences. The
 * callout switches have no fields and read or write preferences on every access. The error,
 * warning and deviation switches keep a local field, which is written through to preferences on
 * change and loaded from them in OnInitialize. Turning the EDU callout on or off also resets those
 * three switches, and the project's design or bid phase decides whether deviations may show. Each
 * change raises PropertyChanged and publishes a report parameters change.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

using System;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutParametersViewModel : GraphicalParametersViewModel
    {
        #region Constructors

        public ShadeDriveLayoutParametersViewModel()
        {
            // Outside the design or bid phase, deviations start visible, and this setter also
            // saves the preference and publishes. InitializeShadePreferenceOptions, run from
            // OnInitialize, reloads all three flags from preferences and replaces this value.
            if (!ProjectModelView.GetInstance.IsProjectInDesignOrBidPhase)
            {
                IsDeviationVisible = true;
            }
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets GraphicalReportLayoutData.
        /// </summary>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData { get => Singleton<ShadeDriveLayoutReportData>.Instance; }

        /// <summary>
        /// Gets or sets a value indicating whether [IsEDUCalloutVisible].
        /// </summary>
        public bool IsEDUCalloutVisible
        {
            // The value is read from user preferences on every get, and the cast requires the
            // stored preference to be a bool.
            get { return (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsEDUVisibleInShadeDriveLayoutReport, PreferenceTypes.User); }
            set
            {
                // Setting the same value does nothing. When switched on, errors show, warnings
                // hide, and deviations show only outside the design or bid phase; when switched
                // off, all three hide. IsShadeEnabled follows the callout. Each of those setters
                // saves its own preference and publishes its own change before the final publish
                // here.
                if (IsEDUCalloutVisible != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsEDUVisibleInShadeDriveLayoutReport, PreferenceTypes.User, value);
                    this.IsShadeEnabled = value;
                    this.OnPropertyChanged(nameof(IsEDUCalloutVisible));
                    if (value)
                    {
                        IsDeviationVisible = !ProjectModelView.GetInstance.IsProjectInDesignOrBidPhase;
                        IsWarningVisible = false;
                        IsErrorVisible = true;
                    }
                    else
                    {
                        IsDeviationVisible = false;
                        IsWarningVisible = false;
                        IsErrorVisible = false;
                    }

                    this.PublishReportParamsChanged(ReportType.ShadeDriveLayout);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [IsConnectionVisible].
        /// </summary>
        public bool IsConnectionVisible
        {
            get { return (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsConnectionVisibleInShadeDriveLayoutReport, PreferenceTypes.User); }
            set
            {
                // Read straight from preferences like the EDU callout, but a change here touches
                // no other switch.
                if (IsConnectionVisible != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsConnectionVisibleInShadeDriveLayoutReport, PreferenceTypes.User, value);
                    this.OnPropertyChanged(nameof(IsConnectionVisible));
                    this.PublishReportParamsChanged(ReportType.ShadeDriveLayout);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [IsAreaVisible].
        /// </summary>
        public bool IsAreaVisible
        {
            get { return (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsAreaVisibleInShadeDriveLayoutReport, PreferenceTypes.User); }
            set
            {
                // Same pattern as IsConnectionVisible: saved, announced and published, with no
                // effect on the other switches.
                if (IsAreaVisible != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsAreaVisibleInShadeDriveLayoutReport, PreferenceTypes.User, value);
                    this.OnPropertyChanged(nameof(IsAreaVisible));
                    this.PublishReportParamsChanged(ReportType.ShadeDriveLayout);
                }
            }
        }

        /// <summary>
        /// Not persisted; OnInitialize and the EDU callout setter keep it equal to
        /// IsEDUCalloutVisible. It is true until then.
        /// </summary>
        private bool isShadeEnabled = true;

        /// <summary>
        /// Gets and sets the IsShadeEnabled property.
        /// </summary>
        public bool IsShadeEnabled
        {
            get { return this.isShadeEnabled; }
            set
            {
                if (this.isShadeEnabled != value)
                {
                    this.isShadeEnabled = value;
                    this.OnPropertyChanged(nameof(IsShadeEnabled));
                }
            }
        }

        /// <summary>
        /// Starts true. The setter writes the preference before updating the field, and
        /// OnInitialize replaces the value with the stored preference.
        /// </summary>
        private bool isErrorVisible = true;

        /// <summary>
        /// Gets and sets the IsErrorVisible property.
        /// </summary>
        public bool IsErrorVisible
        {
            get { return this.isErrorVisible; }
            set
            {
                if (this.isErrorVisible != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsErrorVisibleInShadeDriveLayoutReport, PreferenceTypes.User, value);
                    this.isErrorVisible = value;
                    this.OnPropertyChanged(nameof(IsErrorVisible));
                    this.PublishReportParamsChanged(ReportType.ShadeDriveLayout);
                }
            }
        }

        /// <summary>
        /// Starts false and is persisted through the preference on change, like isErrorVisible.
        /// </summary>
        private bool isWarningVisible;

        /// <summary>
        /// Gets and sets the IsWarningVisible property.
        /// </summary>
        public bool IsWarningVisible
        {
            get { return this.isWarningVisible; }
            set
            {
                if (this.isWarningVisible != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsWarningVisibleInShadeDriveLayoutReport, PreferenceTypes.User, value);
                    this.isWarningVisible = value;
                    this.OnPropertyChanged(nameof(IsWarningVisible));
                    this.PublishReportParamsChanged(ReportType.ShadeDriveLayout);
                }
            }
        }

        /// <summary>
        /// Starts false and is set by the constructor outside the design or bid phase. It is
        /// persisted on change.
        /// </summary>
        private bool isDeviationVisible;

        /// <summary>
        /// Gets and sets the IsDeviationVisible property.
        /// </summary>
        public bool IsDeviationVisible
        {
            get { return this.isDeviationVisible; }
            set
            {
                if (this.isDeviationVisible != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsDeviationVisibleInShadeDriveLayoutReport, PreferenceTypes.User, value);
                    this.isDeviationVisible = value;
                    this.OnPropertyChanged(nameof(IsDeviationVisible));
                    this.PublishReportParamsChanged(ReportType.ShadeDriveLayout);
                }
            }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// On a phase change, deviations follow the EDU callout outside the design or bid phase and
        /// hide inside it, warnings always hide, and errors follow the EDU callout. For example,
        /// with the callout on and the project leaving the bid phase, deviations and errors show
        /// and warnings hide.
        /// </summary>
        protected override void Project_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            base.Project_PropertyChanged(eventArgs);
            if (eventArgs.Value.PropertyName == nameof(ProjectModelView.IsProjectInDesignOrBidPhase))
            {
                if (!ProjectModelView.GetInstance.IsProjectInDesignOrBidPhase)
                {
                    IsDeviationVisible = IsEDUCalloutVisible;
                }
                else
                {
                    IsDeviationVisible = false;
                }

                IsWarningVisible = false;
                IsErrorVisible = IsEDUCalloutVisible;
            }
            else if (eventArgs.Value.PropertyName == nameof(ProjectModelView.QuotationNumber))
            {
                // Only an empty quotation number resets errors to follow the EDU callout; a
                // non-empty number leaves them unchanged.
                if (string.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationNumber))
                {
                    IsErrorVisible = IsEDUCalloutVisible;
                }
            }
        }
        /// <summary>
        /// Implements the OnInitialize method.
        /// </summary>
        protected override void OnInitialize()
        {
            // The faded value is assigned to the field directly, so no change handler or
            // preference write runs for it. IsShadeEnabled is synced to the callout preference
            // before the marker flags are loaded, and loading them here lets the stored
            // preferences win over the constructor's deviation default.
            this.ParametersReportType = ReportType.ShadeDriveLayout;
            this.selectedFloorPlanFadedValue = Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                                                                PreferenceInfoType.ShadeDriveLayoutReportFadedValue, PreferenceTypes.User));
            this.IsShadeEnabled = this.IsEDUCalloutVisible;
            this.InitializeShadePreferenceOptions();
        }

        /// <summary>
        /// Saves the selected floor plan faded value to the user preferences.
        /// </summary>
        protected override void OnSelectedFloorPlanFadedValueChanged(double value)
        {
            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ShadeDriveLayoutReportFadedValue, PreferenceTypes.User, value);
        }

        /// <summary>
        /// Initialize the Shade Preference options
        /// </summary>
        private void InitializeShadePreferenceOptions()
        {
            // Loading through the setters means that a flag whose stored value differs from its
            // field default is saved back to the same preference and published. For example, a
            // stored warning value of true changes the field from false, writes true again and
            // publishes.
            this.IsWarningVisible = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsWarningVisibleInShadeDriveLayoutReport, PreferenceTypes.User);
            this.IsErrorVisible = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsErrorVisibleInShadeDriveLayoutReport, PreferenceTypes.User);
            this.IsDeviationVisible = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsDeviationVisibleInShadeDriveLayoutReport, PreferenceTypes.User);
        }
        #endregion
    }
}
