/*
 * Edits the RFI report parameters. The RFI number and both dates are read from and written to the
 * shared ProjectModelView instance, the contact names come from the project's contact list, and
 * the reply-page and reply-option settings are project preferences. Every setter that accepts a
 * change calls PublishReportParamsChanged for the RFI report. The date setters parse text and
 * throw BelridorException before storing anything when a date cannot be parsed, is too early, or
 * breaks the request-before-reply order.
 */
using ReferenceInfo = Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// RfiReportParametersViewModel class perform all the logic for the RFI report parameters view.
/// </summary>
public class RFIReportParametersViewModel : ReportParametersViewModelBase
{
    #region --- Private variables

    /// <summary>
    /// Placeholder RFI number that is stored briefly when the user clears the field; see
    /// SetRFINumber.
    /// </summary>
    private const string dummyValue = "-";
    /// <summary>
    /// The shared instance that holds the RFI number and dates; the getters read straight from it
    /// and keep no copy.
    /// </summary>
    private ProjectModelView projectModelView = ProjectModelView.GetInstance;

    #endregion

    #region --- Initialize Block
    public override void Initialize()
    {
        base.Initialize();
        ParametersReportType = ReportType.RFIReport;
    }


    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();
        // Only ObjectSelectedEvent messages whose UIContext is ProjectInformation trigger the
        // refresh of the contact names.
        SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnContactInformationChanged, args => args.UIContext == QuantumResiUIContext.ProjectInformation);
        ShowProjectInformationPopupCommand = new DelegateCommand<object>(ShowProjectInformationPopup);
    }
    #endregion

    #region --- Commands
    public ICommand ShowProjectInformationPopupCommand { get; private set; }

    #endregion

    #region --- Public Properties

    public string RFINumber
    {
        get => projectModelView.RFIID;
        set
        {
            // Equal input is ignored, so re-entering the current number raises no notification and
            // publishes nothing.
            if (projectModelView.RFIID != value )
            {
                SetRFINumber(value);
                PublishReportParamsChanged(ReportType.RFIReport);
            }
        }
    }

    public string DateOfRequest
    {
        get { return projectModelView.DateOfRequest.Value.ToShortDateString(); }
        set
        {
            if (projectModelView.DateOfRequest.Value.ToShortDateString() != value )
            {
                var dateOfRequest = GetDate(value);
                // This check runs before storing. For example, a request date after the current
                // reply date throws and leaves the stored request date unchanged. The reply date
                // is read back through the RequestedReplyDate string property.
                if (dateOfRequest > Convert.ToDateTime(RequestedReplyDate))
                {
                    throw new BelridorException(I18NStringKey.RFI_ReportView_RFIDateDueGreaterThanToday, ExceptionSeverity.Fatal);
                }
                // SqlDateTime.MinValue is the earliest value a SQL Server datetime can hold, so
                // any earlier date is refused with the minimum-date message.
                if (dateOfRequest < (DateTime)SqlDateTime.MinValue)
                {
                    throw new BelridorException(I18NStringKey.Datetime_MinMessage, ExceptionSeverity.Fatal);
                }
                projectModelView.DateOfRequest = dateOfRequest;
                PublishReportParamsChanged(ReportType.RFIReport);
                OnPropertyChanged(nameof(DateOfRequest));
            }
        }
    }

    public string RequestedReplyDate
    {
        get { return projectModelView.RequestReplyDate.Value.Date.ToShortDateString(); }
        set
        {
            if (projectModelView.RequestReplyDate.Value.ToShortDateString() != value )
            {
                var requestReplyDate = GetDate(value);
                // This mirrors the request-date check: a reply date earlier than the stored
                // request date throws the same message key, and nothing is stored.
                if (requestReplyDate < Convert.ToDateTime(DateOfRequest))
                {
                    throw new BelridorException(I18NStringKey.RFI_ReportView_RFIDateDueGreaterThanToday, ExceptionSeverity.Fatal);
                }
                if (requestReplyDate < (DateTime)SqlDateTime.MinValue)
                {
                    throw new BelridorException(I18NStringKey.Datetime_MinMessage, ExceptionSeverity.Fatal);
                }
                projectModelView.RequestReplyDate = requestReplyDate;
                PublishReportParamsChanged(ReportType.RFIReport);
                OnPropertyChanged(nameof(RequestedReplyDate));
            }
        }
    }

    public string BelridorContactName
    {
        get
        {
            // Reading this property also records its result in belridorContactName, which
            // OnContactInformationChanged reads later. When no contact has the Belridor contact
            // description, the localized placeholder text in the report culture is returned
            // instead.
            var belridorContact = Project.Fetch().ObservableContactInformations.FirstOrDefault(cnt => cnt.Description == ContactDescriptionType.BelridorContact.GetValueString());
            if (belridorContact != null)
            {
                belridorContactName = belridorContact.ContactName;
            }
            else
            {
                belridorContactName = languageManager.GetString(I18NStringKey.Report_Common_DummyString, ReportUtilities.ReportCultureInfo);
            }
            return belridorContactName;
        }
    }

    public string RepName
    {
        get
        {
            // A representative counts only if its Company is non-empty. The company is what gets
            // returned, and the result is also recorded in repName.
            var belridorRep = Project.Fetch().ObservableContactInformations.FirstOrDefault(cnt => cnt.Description == ContactDescriptionType.BelridorRepresentative.GetValueString() && !string.IsNullOrEmpty(cnt.Company));
            if (belridorRep != null)
            {
                repName = belridorRep.Company;
            }
            else
            {
                repName = languageManager.GetString(I18NStringKey.Report_Common_DummyString, ReportUtilities.ReportCultureInfo);
            }
            return repName;
        }
    }

    /// <summary>
    /// This is set only as a side effect of the getters above, so it holds the last value a getter
    /// returned, not necessarily the current contact.
    /// </summary>
    private string belridorContactName;//Variable to Keep track of the earlier Name before updating
    private string repName;//Variable to Keep track of the earlier repName before updating

    private void SetRFINumber(string rfiNumberValue)
    {
        // For null or empty input, the placeholder is stored and announced first. A dispatcher
        // operation queued at Render priority then stores the input itself and raises the change
        // again, so bound views see two distinct values in turn. Other input is stored and
        // announced once.
        if (string.IsNullOrEmpty(rfiNumberValue))
        {
            projectModelView.RFIID = dummyValue;
            OnPropertyChanged(nameof(RFINumber));
            EnqueDispatcherOperation((Action)(() =>
            {
                projectModelView.RFIID = rfiNumberValue;
                RaisePropertyChangedEventAsync(nameof(RFINumber), DispatcherPriority.Render);
            }), DispatcherPriority.Render);
        }
        else
        {
            projectModelView.RFIID = rfiNumberValue;
            OnPropertyChanged(nameof(RFINumber));
        }
    }

    private DateTime GetDate(string date)
    {
        var dateValue = default(DateTime);
        try
        {
            // Parsing uses the current culture, the same one that formats the displayed dates.
            // Any failure, including null input, is rethrown as
            // BelridorException with the minimum-date message key.
            dateValue = DateTime.Parse(date, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None);
        }
        catch
        {
            throw new BelridorException(I18NStringKey.Datetime_MinMessage, ExceptionSeverity.Fatal);
        }
        return dateValue;
    }


    /// <summary>
    /// Refreshes the contact and representative names after a change in the project information popup
    /// </summary>
    private void OnContactInformationChanged(UIEventArgs eventArgs)
    {
        // The fields are copied first because the notifications below can make bound views read
        // the getters again, and those getters overwrite the fields.
        var originalBelridorContactName = belridorContactName;
        var originalRepName = repName;

        OnPropertyChanged(nameof(BelridorContactName));
        OnPropertyChanged(nameof(RepName));
        PublishReportParamsOnContactChange(originalBelridorContactName, belridorContactName);
        PublishReportParamsOnContactChange(originalRepName, repName);
    }
    private void ShowProjectInformationPopup(object parameter)
    {
        DialogHandle highLevelDialog = PrepareDialog("ProjectInformationMainView");

        //This event will handle the Initialize the RFI ProjectInformationMainViewModel with the selected RFI ContactInformation.
        UICommunicationEventArgs UIComevent = new UICommunicationEventArgs(
            uiContext: UIContext,
            communicationType: QuantumResiUICommunicationType.OpeningProjectInformationFromRfiReport,
            data: parameter);
        // This is published after the dialog is prepared and before it is shown, and it carries
        // the command parameter as its payload.
        EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(UIComevent);

        ShowViewAsModalDialog(highLevelDialog, true, languageManager.GetString(I18NStringKey.Header_Project_Information_Text));
    }

    public bool IncludeReplyPage
    {
        // Reads false when the preference does not exist; otherwise the stored project value is
        // cast to bool.
        get => PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.IncludeRFIReportReplySheet) &&
            (bool)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.IncludeRFIReportReplySheet, ReferenceInfo.PreferenceTypes.Project);
        set
        {
            // When the preference does not exist, the assignment is dropped and nothing is
            // published.
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.IncludeRFIReportReplySheet))
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.IncludeRFIReportReplySheet, ReferenceInfo.PreferenceTypes.Project, value);
                PublishReportParamsChanged(ReportType.RFIReport);
            }
        }
    }

    public RfiReplyOptions SelectedRfiReplyOption
    {
        // Falls back to Print when the preference does not exist; a stored value is cast back to
        // the enum.
        get => PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.RFIRepliesOption) ?
            (RfiReplyOptions)PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.RFIRepliesOption, ReferenceInfo.PreferenceTypes.Project) : RfiReplyOptions.Print;
        set
        {
            if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.RFIRepliesOption))
            {
                // The option is stored as its integer value. After the change is published, the
                // option's name is sent as an "RFI report" monitoring event.
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.RFIRepliesOption, ReferenceInfo.PreferenceTypes.Project, (int)value);
                PublishReportParamsChanged(ReportType.RFIReport);
                DaldeVoUtilities.LogAppCenterEvent("RFI report",
                    new Dictionary<string, string> { { "SelectedReplyOption", value.ToString() } });
            }
        }
    }

    public bool IsInlineResponseOptionAvailable => FeatureFlagType.EnableRFIInlineResponseOption.IsFeatureFlagEnabled();

    /// <summary>
    /// Built from Enum.GetValues, so any value added to RfiReplyOptions appears in this list
    /// without further changes.
    /// </summary>
    public IEnumerable<RfiReplyOptions> AvailableReplyOptions =>
        Enum.GetValues(typeof(RfiReplyOptions)).OfType<RfiReplyOptions>();

    protected override void PublishReportPrintPageNumbersChanged()
    {
        // Expects an RFI entry among the options and flags it for refresh before the base class
        // publishes the page-number change. If there is no such entry, report is null and the
        // assignment throws.
        ReportOption report = ReportOption.GetAllOptions(false).Where(report => report.ReportType == ReportType.RFIReport).FirstOrDefault();

        report.IsReportRefreshRequired = true;
        base.PublishReportPrintPageNumbersChanged();
    }

    private void PublishReportParamsOnContactChange(string originalValue,string newValue)
    {
        if (string.Compare(originalValue, newValue) != 0)
        {
            PublishReportParamsChanged(ReportType.RFIReport);
        }
    }
    #endregion
}
