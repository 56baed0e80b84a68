/*
 * Reads settings from the DALI ballasts on the chosen loops and writes them to a CSV file, one
 * loop at a time, through a chain of callbacks driven by the addressing receiver base. The
 * EstimatedTime getter collects the chosen loops into selectedDaliLoops, and the export later
 * walks that list. The export command resets state, validates the selection, asks for a file and
 * enters activation mode for the first loop. Once the loop's assigned addresses arrive, each
 * selected parameter is either taken from the model or queried from the processor for each
 * ballast, and every reply moves the indexes on and triggers the next query. After the last
 * ballast, missing ballasts are added, activation mode is left, and the exit response moves on to
 * the next loop; when no loops remain, the CSV is written on the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.ComponentModel;
using System.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions;
using Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.DALIParameterExtraction
{
    /// <summary>
    /// The three index fields are the only record of progress through loops, ballasts and
    /// parameters. The hook overrides below read and advance them, so a second export started
    /// mid-run would reset them through InitializeState.
    /// </summary>
    public class DALIParameterExtractionViewModel : AdvanceBallastAddressingCallbackReceiver
    {
        /// <summary>
        /// Built on first use and never rebuilt. Its order sets both the query order and the CSV
        /// column order.
        /// </summary>
        private List<DALIParameter> daliParameters;
        /// <summary>
        /// Holds one entry per ballast row, added as each queried or missing ballast finishes. It
        /// is null until the first row and cleared before each export.
        /// </summary>
        private List<FetchedBallastInfo> fetchedBallastInfo;
        /// <summary>
        /// Caches the checked parameters plus any follow-up commands. It is built on first use in
        /// an export and kept for the rest of that run, so the indexes below always refer to one
        /// fixed list.
        /// </summary>
        private List<DALIParameter> selectedDaliParameters;
        /// <summary>
        /// Index into selectedDaliLoops of the loop in progress. Only the exit-addressing-mode
        /// response advances it.
        /// </summary>
        private int loopNumberBeingQueried;
        /// <summary>
        /// Index into ballastAddressesInSpace of the ballast being read.
        /// </summary>
        private int ballastIndexBeingQueried;
        /// <summary>
        /// Index into the selected parameter list of the value being read for the current ballast.
        /// </summary>
        private int ballastPropertyIndexBeingQueried;
        /// <summary>
        /// Filled as a side effect of the EstimatedTime getter, not by the export itself.
        /// </summary>
        private List<LinkNodeModelView> selectedDaliLoops;
        /// <summary>
        /// Zero-based addresses of the ballasts assigned on the current loop, kept in ascending
        /// order.
        /// </summary>
        private List<int> ballastAddressesInSpace;
        /// <summary>
        /// Values read so far for the current ballast, in the same order as the selected parameter
        /// list.
        /// </summary>
        private List<KeyValuePair<DALIParameter, string>> parametersFetched;
        private string exportDaliParametersFilePath;

        /// <summary>
        /// Numeric string ids, cast to I18NStringKey when the success, estimate and validation
        /// messages are looked up.
        /// </summary>
        private const int BallastParametersExtactedSuccessfullyMessageId = 28035;
        private const int EstimatedTimeStringId = 27740;
        private const int NoLoopSelectedStringId = 28350;
        private const int NoParameterSelectedStringId = 28351;

        public DALIParameterExtractionViewModel()
        {
            
        }

        public DomainModelView DomainModelView
        {
            get { return ProjectModelView.GetInstance.SelectedDomainModelView; }
        }

        public AreaModelView RootAreaModelView
        {
            get
            {
                return (ApplicationViewModel.Instance.SelectedRootAreaParentModelView).RootAreaModelView;
            }
        }

        /// <summary>
        /// OnProcessorSystemSelected raises a change for this property, so the bound tree refreshes
        /// when a processor system is selected.
        /// </summary>
        public ICollection SourceCollection
        {
            get
            {
                return RootAreaModelView.AreaModelViewCollection;
            }            
        }

        /// <summary>
        /// Drives the select-all toggle. It is raised again whenever any parameter's
        /// ExtractParameterValue changes.
        /// </summary>
        public bool AllDALIParametersSelected
        {
            get 
            {
                return DALIParameters.All(daliParameter => daliParameter.ExtractParameterValue);
            }       
        }

        public List<DALIParameter> DALIParameters
        {
            get
            {
                // The same instances are returned on every later read, so checkbox state is kept
                // between exports.
                if (daliParameters == null)
                {
                    daliParameters = new List<DALIParameter>();

                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.GUIName), BallastCommandType.FetchGUIName, ParameterValueTypes.String));
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.LoopAddress), BallastCommandType.FetchShortAddress));
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.GroupPresence), BallastCommandType.QueryGroups0To7));
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.DeviceType), BallastCommandType.QueryDeviceType));
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.VersionNumber), BallastCommandType.QueryVersionNumber));
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.Status), BallastCommandType.QueryStatus, ParameterValueTypes.String));
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.ActualLevel), BallastCommandType.QueryActualLevel));
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.PhysicalMinimum), BallastCommandType.QueryPhysicalMinimumLevel));
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.MaximumLevel), BallastCommandType.QueryMaxLevel));
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.MinimumLevel), BallastCommandType.QueryMinLevel));
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.PermanentFailureLevel), BallastCommandType.QuerySystemFailureLevel));
                    // Fade time and fade rate share one query command. ProcessQueryBallastResponse
                    // tells them apart by name and takes the upper or lower half of the reply.
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.FadeTime), BallastCommandType.QueryFadeTimeFadeRate));
                    daliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.FadeRate), BallastCommandType.QueryFadeTimeFadeRate));

                    // Reading the property here returns the field just assigned, so the list is
                    // not rebuilt. The subscription keeps AllDALIParametersSelected in step with
                    // each checkbox.
                    foreach (DALIParameter daliParameter in DALIParameters)
                    {
                        daliParameter.PropertyChanged += new PropertyChangedEventHandler(daliParameter_PropertyChanged);
                    }
                }
                return daliParameters;
            }
        }

        public string EstimatedTime
        {
            get
            {
                // Stays empty when no project is open.
                var estimatedTime = string.Empty;
                if (!ProjectModelView.IsProjectNull)
                {
                    const int timePerLoop = 3;
                    var rootArea = (ProjectModelView.GetInstance).RootAreaModelView;
                    // Walks from the leaf areas down through enclosures, processors, link nodes
                    // and devices, skipping any level whose flag is false. If the flag is
                    // nullable, a null (partly selected) parent still passes. Only ballast-type
                    // loops whose own flag is exactly true are kept, and the list is stored for
                    // the export.
                    selectedDaliLoops = (from area in rootArea.GetAllLeafAreas(false)
                                         where !(area.IsSelectedForExtractingDaliParameter == false)
                                         from enclosure in area.EnclosureModelViewCollection
                                         where !(enclosure.IsSelectedForExtractingDaliParameter == false)
                                         from processor in enclosure.ProcessorModelViewCollection
                                         where !(processor.IsSelectedForExtractingDaliParameter == false)
                                         from linkNode in processor.LinkNodeModelViewCollection
                                         where !(linkNode.IsSelectedForExtractingDaliParameter == false)
                                         from device in linkNode.DeviceNodesOnAssignedLink
                                         where !(device.IsSelectedForExtractingDaliParameter == false)
                                         from daliLoop in device.DeviceModelView.LinkNodeModelViewCollection
                                         where daliLoop.IsLinkTypeBallast && daliLoop.IsSelectedForExtractingDaliParameter == true
                                         select daliLoop).ToList();
                    // Allows three minutes per loop. For example, four selected loops give 12,
                    // which is passed as the argument of the localised estimate string.
                    var estimatedTimInMinute = timePerLoop * selectedDaliLoops.Count;
                    estimatedTime = languageManager.GetString((I18NStringKey)EstimatedTimeStringId, estimatedTimInMinute);
                }
                return estimatedTime;
            }
        }

        public ICommand CloseWindowCommand { get; private set; }

        public ICommand DALIParameterSelectAllToggleCommand { get; private set; }

        public ICommand ExportDaliParametersToCSVFileCommand { get; private set; }

        public ICommand SelectAllDaliLoopsCommand { get; private set; }

        public ICommand ClearAllDaliLoopsCommand { get; private set; }

        protected override void ConfigureCommands()
        {
            CloseWindowCommand = new DelegateCommand<object>(CloseWindow);
            DALIParameterSelectAllToggleCommand = new DelegateCommand<object>(DALIParameterSelectAllToggle);
            ExportDaliParametersToCSVFileCommand = new DelegateCommand<object>(ExportDaliParametersToCSV);
            // Changing the root flag is what RootAreaModelView_PropertyChanged listens for, which
            // leads to the estimate and the loop list being recomputed.
            SelectAllDaliLoopsCommand = new DelegateCommand<object>(parameters => (ProjectModelView.GetInstance).RootAreaModelView.IsSelectedForExtractingDaliParameter = true);
            ClearAllDaliLoopsCommand = new DelegateCommand<object>(parameters => (ProjectModelView.GetInstance).RootAreaModelView.IsSelectedForExtractingDaliParameter = false);
         }
        protected override void ConfigureEventSubscriptions()
        {
            // Only application-context selections whose data is a processor system refresh the
            // tree source.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnProcessorSystemSelected,
                                                                args => args.UIContext == UIContext.Application && args.Data is ProcessorSystemModelView);
            // The refresh request runs OnViewLoad, which clears the selection and starts listening
            // for selection changes.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnViewLoad, (UICommunicationType)QuantumResiUICommunicationType.RefreshExtractDaliParametersDetails, null);
        }

        private void OnProcessorSystemSelected(UIEventArgs obj)
        {
            OnPropertyChanged("SourceCollection");
        }

        private void CloseWindow(object parameter)
        {
            // After the popup closes, the ActivateBallasts context is told that the export screen
            // has finished.
            ClosePopupView("DALIParameterExtractionView");
            var uiEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.ActivateBallasts, (UICommunicationType)QuantumResiUICommunicationType.DALIParametersExportCompleted);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiEventArgs);
        }

        private void DALIParameterSelectAllToggle(object parameter)
        {
            // For example, with 12 of 13 checked, the toggle checks all 13. Only when every
            // parameter is checked does it clear them all.
            if (AllDALIParametersSelected)
            {
                DALIParameters.ForEach(daliParameter => daliParameter.ExtractParameterValue = false);
            }
            else
            {
                DALIParameters.ForEach(daliParameter => daliParameter.ExtractParameterValue = true);
            }
        }

        /// <summary>
        /// The GUI name and loop address come from the project model rather than the ballast, so
        /// they are answered here without a bus query. Any other command returns false, and the
        /// caller then sends it to the processor.
        /// </summary>
        private bool FetchCommandValueFromUI(BallastCommandType ballastCommandType)
        {
            var  fetched = false;
            var parameterValue = string.Empty;

            switch (ballastCommandType)
            {
                case BallastCommandType.FetchGUIName:
                    parameterValue = FetchGUIName(ballastAddressesInSpace[ballastIndexBeingQueried]);
                    break;
                case BallastCommandType.FetchShortAddress:
                    parameterValue = ballastAddressesInSpace[ballastIndexBeingQueried].ToString();
                    break;
            }

            if (!string.IsNullOrEmpty(parameterValue))
            {
                // Keyed by the selected parameter at the current index, so parametersFetched stays
                // aligned with the selected list.
                parametersFetched.Add(new KeyValuePair<DALIParameter, string>(GetSelectedDaliParameters()[ballastPropertyIndexBeingQueried], parameterValue));
                fetched = true;
            }
            return fetched;
        }

        /// <summary>
        /// Matches a non-owner link node on the loop's assigned link by its zero-based address. A
        /// ballast with no such node gets the localised Not Used text.
        /// </summary>
        private string FetchGUIName(int ballastAddress)
        {
            var guiName = string.Empty;
            var assignedLinkNode = daliLoopBeingQueried.LinkAssignedTo.LinkNodeModelViewCollection.FirstOrDefault(linkNode => (!linkNode.LinkNodeInfo.IsLinkOwner) && linkNode.AddressOnLinkZeroBased == ballastAddress);
            if (assignedLinkNode != null)
            {
                guiName = assignedLinkNode.AssignedLoadModelView.FullPathWithoutAreaWithAngleSeparator;
            }
            else
            {
                guiName = languageManager.GetString(I18NStringKey.NotUsed);
            }

            return guiName;
        }

       /// <summary>
       /// Clears the root area selection each time the view is refreshed, then watches that root
       /// for selection changes so the estimate can be updated.
       /// </summary>
       private void OnViewLoad(UIEventArgs uiEventArgs)
       {
            (ProjectModelView.GetInstance).RootAreaModelView.IsSelectedForExtractingDaliParameter = false;
            (ProjectModelView.GetInstance).RootAreaModelView.PropertyChanged += RootAreaModelView_PropertyChanged;
        }

 

        private void RootAreaModelView_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            if (eventArgs.PropertyName == "IsSelectedForExtractingDaliParameter")
            {
                // Recomputing EstimatedTime also refreshes selectedDaliLoops, which the export
                // reads.
                OnPropertyChanged("EstimatedTime");
            }
        }

        private void daliParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ExtractParameterValue"))
            {
                RaisePropertyChangedEvent("AllDALIParametersSelected");
            }
        }

        /// <summary>
        /// Builds one row for the given loop from the values in order. Entries whose command is
        /// QueryGroups8To16 are left out, because ProcessQueryBallastResponse has
        /// already folded that reply into the Group Presence entry.
        /// </summary>
        private void AddBallastDatasForExport(LinkNodeModelView ownerDaliLoop, List<KeyValuePair<DALIParameter, string>> ballastParameters)
        {
            if (fetchedBallastInfo == null)
            {
                fetchedBallastInfo = new List<FetchedBallastInfo>();
            }
            var ballastInfo = new FetchedBallastInfo(ownerDaliLoop);
            foreach (var parameterQueried in ballastParameters)
            {
                var parameterValue = parameterQueried.Value;
                if (parameterQueried.Key.BallastCommandType != BallastCommandType.QueryGroups8To16)
                {
                    ballastInfo.AddData(parameterQueried.Key.ParameterName, parameterValue, parameterQueried.Key.ParameterValueType);
                }
            }
            fetchedBallastInfo.Add(ballastInfo);
        }

        /// <summary>
        /// For example, if Loop Address and Group Presence are checked and GetAdditionalCommand
        /// returns a command for Group Presence, the result has three entries. The third is named
        /// Group Presence and carries that extra command.
        /// </summary>
        private List<DALIParameter> GetSelectedDaliParameters()
        {
            if (selectedDaliParameters == null)
            {
                selectedDaliParameters = new List<DALIParameter>();
                DALIParameters.Where(daliParameter => daliParameter.ExtractParameterValue).ToList().ForEach(delegate(DALIParameter parameter)
                {
                    selectedDaliParameters.Add(parameter);
                    if (GetAdditionalCommand(parameter.BallastCommandType) != null)
                    {
                        selectedDaliParameters.Add(new DALIParameter(languageManager.GetString(I18NStringKey.GroupPresence), 
                                                                     GetAdditionalCommand(parameter.BallastCommandType).Value));
                    }
                });
            }
            return selectedDaliParameters;
        }

        private string GetFetchedBallastInformationAsCSVData()
        {
            var stringBuilder = new StringBuilder();
            // The file starts with the project name on its own line, followed by the creation
            // label and the current time formatted in the report culture.
            stringBuilder.Append(Project.Fetch().Name);
            stringBuilder.AppendLine();
            stringBuilder.Append(VisualIdManager.GetManager().GetString(I18NStringKey.CreationDate));
            stringBuilder.Append(',');
            stringBuilder.Append(DateTime.Now.ToString("MMMM dd yyyy   hh:mm tt", ReportUtilities.ReportCultureInfo));
            if (fetchedBallastInfo != null && fetchedBallastInfo.Count > 0)
            {
                // Taking distinct names collapses the extra Group Presence entry into one header
                // column, which matches the rows built without the upper entry.
                var selectedDaliParameters = GetSelectedDaliParameters().Select(parameter => parameter.ParameterName).Distinct().ToList();
                // Rows are grouped by loop. Groups follow the order in which loops first appear,
                // which is the query order.
                var groupedBallastData = from x in fetchedBallastInfo
                                         group x by x.DaliLoop;

                foreach (var ballastDataGroup in groupedBallastData)
                {
                    stringBuilder.AppendLine();

                    stringBuilder.Append(VisualIdManager.GetManager().GetString(I18NStringKey.Loop));
                    stringBuilder.Append(',');

                    var daliLoop = ballastDataGroup.Key;
                    // The loop label uses the loop's zero-based position among its device's link
                    // nodes, appended to the device path after the bracket text.
                    var deviceBallastIsAssignedTo = daliLoop.GetAncestorObject(ObjectType.EnclosureDevice) as EnclosureDeviceModelView;
                    var loop = deviceBallastIsAssignedTo.LinkNodeModelViewCollection.IndexOf(daliLoop);
                    var loopName = VisualIdManager.GetManager().GetString(I18NStringKey.LoopX, loop);
                    var completeLoopNameWithLocation = string.Format("{0}{1}{2}", deviceBallastIsAssignedTo.FullPathWithoutAreaWithAngleSeparator,
                                                                                    VisualIdManager.GetManager().GetString(I18NStringKey.BracketStart),
                                                                                    loopName);
                    stringBuilder.Append(completeLoopNameWithLocation);
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine();

                    foreach (var parameter in selectedDaliParameters)
                    {
                        stringBuilder.Append(parameter);
                        stringBuilder.Append(',');
                    }
                    // Removes the trailing comma left by the loop above. The same is done after
                    // each data row.
                    stringBuilder.Length--;
                    stringBuilder.AppendLine();

                    // Within a loop, queried ballasts come first in ascending address order,
                    // followed by the missing ballasts added by AddMIABallasts.
                    foreach (var data in ballastDataGroup)
                    {
                        foreach (var parameterData in data.Parameters)
                        {
                            var parameterValue =  DomainObjectImporter.MakeValueCsvFriendly(parameterData.Value);
                            stringBuilder.Append(parameterValue);
                            stringBuilder.Append(',');
                        }
                        stringBuilder.Length--;
                        stringBuilder.AppendLine();
                    }
                }
            }

            return stringBuilder.ToString();
        }

        private void ExportDaliParametersToCSV(object commandParameters)
        {
            // The reset must come first, so the cache of selected parameters is rebuilt from the
            // current checkboxes when validation reads it.
            InitializeState();

            if (ValidateParametersSelection())
            {
                exportDaliParametersFilePath = UtilityFunctions.GetFileNameFromFileService("Dali Ballast Parameters (.csv)|*.csv", "Belridor Dali Ballast Parameters", true, ".csv");
                // An empty path ends the command without fetching anything.
                if (!string.IsNullOrEmpty(exportDaliParametersFilePath))
                {
                    //Validate the folder which we are trying to write
                    var checkAccess = UtilityFunctions.HasWriteAccessToFolder(exportDaliParametersFilePath);
                    // If the folder cannot be written to, the error is shown and no ballast is
                    // queried.
                    if (!checkAccess.Result)
                    {
                        MessageDialogService.ShowError(checkAccess.Message);
                        return;
                    }

                    UtilityFunctions.SetWaitCursor();
                    // The wait cursor and IsCommandInProgress stay on until the final step in
                    // FetchBallastDataForNextLoop restores them.
                    this.IsCommandInProgress = true;
                    FetchBallastData();
                }
            }
        }

        /// <summary>
        /// Runs at the start of each loop so that the previous loop's indexes and values do not
        /// carry over. It also makes parametersFetched non-null before any reply arrives.
        /// </summary>
        private void ResetDaliLoopData()
        {
            ballastIndexBeingQueried = 0;
            ballastPropertyIndexBeingQueried = 0;
            parametersFetched = new List<KeyValuePair<DALIParameter, string>>();
        }

        private void FetchBallastData()
        {
            FetchBallastDataForNextLoop();
        }

        private bool ValidateParametersSelection()
        { 
            var areValidationsSuccessful = true;

            // The loops come from the last EstimatedTime evaluation; if none are selected, the
            // export stops here with a message.
            if(selectedDaliLoops == null || selectedDaliLoops.Count == 0)
            {
                MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)NoLoopSelectedStringId), null, false);
                areValidationsSuccessful = false;
            }

            else if(GetSelectedDaliParameters().Count == 0)
            {
                // This call also builds the cache of selected parameters that the rest of the run
                // uses.
                MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)NoParameterSelectedStringId), null, false);
                areValidationsSuccessful = false;
            }

            return areValidationsSuccessful;

        }

        /// <summary>
        /// Resetting the loop index restarts from the first loop, and clearing fetchedBallastInfo
        /// drops the rows of an earlier export.
        /// </summary>
        private void InitializeState()
        {
            loopNumberBeingQueried = 0;
            fetchedBallastInfo = null;
            selectedDaliParameters = null;
        }

        private void FetchBallastDataForNextLoop()
        {
            ResetDaliLoopData();
            // Each loop starts by entering activation mode on the processor that controls the
            // loop's device. The chain then resumes in HandleUnaddressedBallastResponseCommand
            // once the loop's addresses are known.
            if (loopNumberBeingQueried < selectedDaliLoops.Count)
            {
                daliLoopBeingQueried = selectedDaliLoops[loopNumberBeingQueried];
                var enclosureDeviceModelView = daliLoopBeingQueried.ParentModelView as DeviceModelViewBase;
                processorBeingQueried = enclosureDeviceModelView.LinkNodeOnControllingProcessor.ParentModelView as ProcessorModelView;
                EnterActivationMode();
            }
            else
            {
                // Once every loop is done, the CSV is built, written and confirmed on the UI
                // thread, and the busy state is cleared.
                RunOnUIThread(() =>
                                    {
                                        var csvData = GetFetchedBallastInformationAsCSVData();
                                        ImportExportCsvManager.ExportCSVFile(exportDaliParametersFilePath, new string[] { csvData }, false);
                                        MessageDialogService.ShowInformation(languageManager.GetString((I18NStringKey)BallastParametersExtactedSuccessfullyMessageId), null, false);
                                        IsCommandInProgress = false;
                                        UtilityFunctions.SetDefaultCursor();
                                    });
            }
        }

        private void QueryNextBallastProperty()
        {
            // A ballast is complete when every selected parameter has a value. For example, with 5
            // selected parameters, the index reaching 5 stores the row and moves to the next
            // address with the property index back at 0. The same branch runs when the loop has no
            // assigned addresses.
            if(ballastPropertyIndexBeingQueried >= GetSelectedDaliParameters().Count || ballastAddressesInSpace.Count == 0)
            {
                AddBallastDatasForExport(selectedDaliLoops[loopNumberBeingQueried], parametersFetched);
                ballastIndexBeingQueried++;
                parametersFetched = new List<KeyValuePair<DALIParameter,string>>();
                ballastPropertyIndexBeingQueried = 0;
            }

            if (ballastIndexBeingQueried < ballastAddressesInSpace.Count && GetSelectedDaliParameters().Any())
            {
                // Values known from the model are recorded at once, and the method recurses
                // straight to the next parameter without touching the bus.
                if (FetchCommandValueFromUI(GetSelectedDaliParameters()[ballastPropertyIndexBeingQueried].BallastCommandType))
                {
                    ballastPropertyIndexBeingQueried++;
                    QueryNextBallastProperty();
                    return;
                }
               
                    // Only a bus query starts the 8000 ms timer. ProcessQueryBallastResponse
                    // disposes it when the reply arrives and continues the chain.
                    StartTimer(8000);
                    processorBeingQueried.QueryBallastProperty(daliLoopBeingQueried, (ushort)ballastAddressesInSpace[ballastIndexBeingQueried],
                                                               GetSelectedDaliParameters()[ballastPropertyIndexBeingQueried].BallastCommandType);
                
                
            }
            else
            {
                // After the last address, ballasts flagged as missing get their rows. Leaving
                // activation mode then leads to HandleExitAddressingModeResponse and the next
                // loop.
                AddMIABallasts();
                ExitActivationMode();
            }
        }

        /// <summary>
        /// Reads the missing-ballast bitmap of the current loop's communicator and uses each set
        /// bit's index as a ballast address. For example, bits 3 and 17 give rows for addresses 3
        /// and 17, each with the model GUI name, the address, a missing status text, and Not
        /// Assigned for every other parameter.
        /// </summary>
        private void AddMIABallasts()
        {

            if (daliLoopBeingQueried != null)
            {
                var ballastCommunicator = BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(daliLoopBeingQueried.LinkNode);
                var miaBallastsBitMap = ballastCommunicator.MIABallasts;
                var miaBallasts = Enumerable.Range(0, miaBallastsBitMap.Count).Where(index => miaBallastsBitMap[index])
                                              .Select(index => index).ToList();
                var parameterValue = string.Empty;
                var notAvailable = languageManager.GetString(I18NStringKey.NotAvailableWithDynamicValue,languageManager.GetString(I18NStringKey.NoFeedback),BelridorEnum.GetValueString(BallastStatus.BallastMissing));
                var notAssigned = VisualIdManager.GetManager().GetString(I18NStringKey.NotAssigned);
                foreach (var miaBallast in miaBallasts)
                {
                    // A fresh list is made for each missing ballast, so rows do not share values.
                    parametersFetched = new List<KeyValuePair<DALIParameter, string>>();
                    foreach (var selectedDaliParameter in GetSelectedDaliParameters())
                    {
                      
                        switch (selectedDaliParameter.BallastCommandType)
                        {
                            case BallastCommandType.FetchGUIName:
                                {
                                    parameterValue = FetchGUIName(miaBallast);
                                    break;
                                }
                            case BallastCommandType.QueryStatus:
                                {
                                    parameterValue = notAvailable;
                                    break;
                                }
                            case BallastCommandType.FetchShortAddress:
                                {
                                    parameterValue = miaBallast.ToString();
                                    break;
                                }
                            default:
                                {
                                    parameterValue = notAssigned;
                                    break;
                                }
                        }
                        parametersFetched.Add(new KeyValuePair<DALIParameter, string>(selectedDaliParameter, parameterValue));
                    }
                     AddBallastDatasForExport(daliLoopBeingQueried, parametersFetched);
                }
            }
        }

        /// <summary>
        /// Decodes a reply for the parameter at the current index, stores it, then advances the
        /// index and continues the chain. A command the switch does not handle is stored as an
        /// empty value.
        /// </summary>
        public override void ProcessQueryBallastResponse(ushort data)
        {
            DisposeTimer();

            var parameterValue = string.Empty;

            switch (GetSelectedDaliParameters()[ballastPropertyIndexBeingQueried].BallastCommandType)
            {
                case BallastCommandType.QueryVersionNumber:
                case BallastCommandType.QueryDeviceType:
                case BallastCommandType.QueryPhysicalMinimumLevel:
                case BallastCommandType.QueryActualLevel:
                case BallastCommandType.QueryMaxLevel:
                case BallastCommandType.QueryMinLevel:
                case BallastCommandType.QuerySystemFailureLevel:
                case BallastCommandType.QueryGroups0To7:
                    {
                        // For level, type, version and group presence replies, the value recorded
                        // is the index of the first set bit. A result of -1 leaves the value
                        // empty.
                        var firstSetBitIndex = GetIndexOfFirstSetBit(data);
                        if (firstSetBitIndex != -1)
                        {
                            parameterValue = firstSetBitIndex.ToString();
                        }
                        break;
                    }                        
                case BallastCommandType.QueryFadeTimeFadeRate:
                    if (GetSelectedDaliParameters()[ballastPropertyIndexBeingQueried].ParameterName == languageManager.GetString(I18NStringKey.FadeTime))
                    {
                        // For example, a reply of 0x47 gives a fade time of 4 from the upper half
                        // and a fade rate of 7 from the lower half.
                        parameterValue = ((data & 0xF0) >> 4).ToString();
                    }
                    else
                    {
                        parameterValue = (data & 0x0F).ToString();
                    }
                    break;
                case BallastCommandType.QueryStatus:
                    // The raw reply is read as a DaliBallastStatus. A good status gives the
                    // localised operating text; otherwise a no-feedback text carrying the status
                    // error string is used.
                    var ballastStatus = (DaliBallastStatus)data;
                    if (ballastStatus.IsGood())
                    {
                        parameterValue = languageManager.GetString(I18NStringKey.BallastIsOperatingCorrectly);
                    }
                    else
                    {
                        parameterValue = languageManager.GetString(I18NStringKey.NotAvailableWithDynamicValue, languageManager.GetString(I18NStringKey.NoFeedback), ballastStatus.GetErrorString());
                    }
                   break;
                case BallastCommandType.QueryGroups8To16:
                    // Looks up the Group Presence entry already stored for this ballast. Only when
                    // that entry is empty does the upper reply, shifted up 8 bits, fill it in. The
                    // upper entry itself is still appended below and later left out of the row.
                    var groupPresence = parametersFetched.FindIndex(x => x.Key.BallastCommandType == BallastCommandType.QueryGroups0To7);
                    if (string.IsNullOrEmpty(parametersFetched[groupPresence].Value))
                    {
                        var firstSetBitIndex = GetIndexOfFirstSetBit((ushort)(data << 8));
                        if (firstSetBitIndex != -1)
                        {
                            parameterValue = firstSetBitIndex.ToString();
                        }
                        parametersFetched[groupPresence] = new KeyValuePair<DALIParameter, string>(parametersFetched[groupPresence].Key, parameterValue);
                    }
                    break;
            }

            parametersFetched.Add(new KeyValuePair<DALIParameter, string>(GetSelectedDaliParameters()[ballastPropertyIndexBeingQueried], parameterValue));
            ballastPropertyIndexBeingQueried++;

            QueryNextBallastProperty();
        }

        protected override void HandleUnaddressedBallastResponseCommand()
        {
            var ballastCommunicator = BallastAddressingCommunicationsManager.Instance.GetBallastAddressingCommunicator(daliLoopBeingQueried.LinkNode);
            var totalBallastsOnLoop = ballastCommunicator.TotalBallastsOnLoop;
            // Each true flag in TotalBallastsOnLoop marks an assigned address, and its position is
            // the address. For example, flags false, true, true give addresses 1 and 2.
            ballastAddressesInSpace = totalBallastsOnLoop.Select((isballastAssigned, index) => new { isballastAssigned, index })
                                                         .Where(ballast => ballast.isballastAssigned).Select(ballast => ballast.index).ToList();
            // Ascending addresses fix the order of the queried rows in the CSV.
            ballastAddressesInSpace.Sort();
            QueryNextBallastProperty();
        }

        protected override void HandleExitAddressingModeResponse()
        {
            // This is the only place the loop index advances, so each loop is fully finished
            // before the next one enters activation mode.
            loopNumberBeingQueried++;
            FetchBallastDataForNextLoop();
        }

    }
}
