/*
 * Builds the list of spec-sheet cover items from the project's bill-of-materials report. It reuses
 * the project's BOM report template, or adds one from the project's BOM report function and fills
 * its parameters when none exists. It then generates report data for the whole project and turns
 * every report item into a cover item with a spec-sheet URL and a QR code. Finally it asks the
 * spec sheet service once which of the collected model numbers are invalid, flags the matching
 * covers as unavailable and drops their QR codes.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ExternalLibraries;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    public class SpecSheetDataProviderFromBOMData : ISpecSheetReportDataProvider
    {
        /// <summary>
        /// Id of the model info whose full model number GetModelNumber uses in place of the item's
        /// own number for MyRoom Plus enclosures.
        /// </summary>
        private const uint MyRoomPlusModelInfoId = 4152;

        public IList<SpecSheetsCoverItem> GetReportData()
        {
            List<SpecSheetsCoverItem> lstSpecSheetCovers = new List<SpecSheetsCoverItem>();

            Project project = Project.Fetch();
            ReportTemplate reportTemplate = project.GetReportTemplates().FirstOrDefault(temp => temp.ReportFunction.FunctionType == ReportFunctionType.BillOfMaterial);

            if (reportTemplate == null)
            {
                var reportFunctionInfo = project.GetReportFunctions().FirstOrDefault(reportFunction => reportFunction.FunctionType == ReportFunctionType.BillOfMaterial);
                if (reportFunctionInfo != null)
                {
                    // A newly added template gets fixed values: the three flag parameters get the
                    // text "100" and the grouping parameter gets the Model grouping. If the
                    // project has no BOM report function either, reportTemplate stays null.
                    reportTemplate = project.AddNewReportTemplate(reportFunctionInfo);
                    const int value = 100;
                    SetReportParameterValue(reportTemplate, ReportFunctionParameterType.ApplyDeviceFilter, value.ToString());
                    SetReportParameterValue(reportTemplate, ReportFunctionParameterType.ApplyReportGroupByFilter, value.ToString());
                    SetReportParameterValue(reportTemplate, ReportFunctionParameterType.IncludePricing, value.ToString());
                    SetReportParameterValue(reportTemplate, ReportFunctionParameterType.BOMGroupBy, ReportGroupBy.Model.ToString());
                }
            }
            ProjectReportData reportData = null;
            // With area groups supported, all of the project's observable area groups are passed;
            // otherwise null is passed in their place. Both calls pass false for the device
            // filter, the group-by filter and pricing.
            if (project.IsAreaGroupSuppored)
            {
                // Generating the SpecSheet covers report data for the whole project. Hence, passed the boolean parameter as false.
                reportData = reportTemplate.GenerateReport(false, false, Project.Fetch().ObservableAreaGroups.ToList(), false);
            }
            else
            {
                reportData = reportTemplate.GenerateReport(false, false, null, false);
            }            

            // Retrieve report items across all groups into a single list
            List<ProjectReportItem> reportItems = reportData.GetGroupsKey().SelectMany(groupKey => 
                    reportData.GetItemGroup(groupKey).GetReportItems(ReportItemType.All)).ToList();
            string modelNumberForURL = string.Empty;
            List<string> modelsToVerify = new();

            // Process each report item in parallel
            reportItems.AsParallel().ForEach(item => {

                // The substituted number feeds both the verification list and the URL, while the
                // cover keeps the item's own ModelNumber.
                modelNumberForURL = GetModelNumber(item.ModelNumber, item.ModelInfo);

                modelsToVerify.Add(modelNumberForURL);
                var specSheet = new SpecSheetsCoverItem
                {
                    ModelNumber = item.ModelNumber,
                    Description = item.Description,
                    ReportControlCategoryTypeOption = item.ReportControlCategoryTypeOption,
                    ModelInfo = item.ModelInfo,
                    ColorInfo = item.ColorInfo,
                    SpecSheetUrl = $"{SpecSheetsCoverReport.SpecSheetBaseURL}{modelNumberForURL}",
                    IsCustomDevice = item.ModelInfo?.IsCustomDevice ?? false
                };
                // The QR code encodes the full spec-sheet URL, which is the base URL ending in
                // "?sku=" followed by the model number.
                specSheet.QRCode = QRCodeProviderManager.Instance.QRCodeProvider.GetQRCodeBitmapSource(specSheet.SpecSheetUrl);
                lstSpecSheetCovers.Add(specSheet);
            });

            // Verify the missing spec sheets only once for the model numbers we are collecting
            var failedModels = SpecSheetServiceManager.Instance.GetInvalidModelNumbers(modelsToVerify.Distinct());

            // If no error and there are invalid model numbers, set IsSpecSheetUnavailable to true for these numbers
            if (!failedModels.HasError && failedModels.Data != null)
            {
                // When the service call reports an error or returns no data, every cover keeps its
                // QR code and stays marked as available.
                foreach (var failedModelNumber in failedModels.Data)
                {
                    // Find and set IsSpecSheetUnavailable for all matching models in lstSpecSheetCovers
                    var matchingModels = lstSpecSheetCovers.Where(x => GetModelNumber(x.ModelNumber, x.ModelInfo).ToUpper(System.Globalization.CultureInfo.InvariantCulture).Equals(failedModelNumber.ToUpper(System.Globalization.CultureInfo.InvariantCulture)));
                    foreach (var model in matchingModels)
                    {
                        model.IsSpecSheetUnavailable = true;
                        model.QRCode = null; // Clear the QR Code for unavailable specsheets
                    }
                }
            }
        
            return lstSpecSheetCovers;
        }

        /// <summary>
        /// In case of MyRoom Plus device, we need to use the ModelNumber stored in database which is in UK format. 
        /// </summary>
        private string GetModelNumber(string modelNumber, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo itemModelInfo)
        {
            // A null model info or null enclosure info leaves the given model number unchanged.
            if (itemModelInfo?.EnclosureInfo != null && itemModelInfo.EnclosureInfo.EnclosureType == Gulliver.InfoObjects.ModelInfo.EnclosureType.MyRoomPlusEnclosure)
            {
                modelNumber = Gulliver.InfoObjects.ModelInfo.ModelInfo.Fetch(MyRoomPlusModelInfoId).GetFullBelridorModelNumber();
            }
            return modelNumber;
        }

        /// <summary>
        /// Sets the value of the template's first parameter with the given type, through
        /// SetProperty with the Value property name; if the template has no such parameter, nothing
        /// happens.
        /// </summary>
        private void SetReportParameterValue(ReportTemplate template, ReportFunctionParameterType parameterType, string value)
        {
            ReportTemplateParameterValue parameterValue = template.GetReportTemplateParameterValues().FirstOrDefault(item => item.ReportFunctionParameterInfo.ParameterType == parameterType);

            if (parameterValue != null)
                parameterValue.SetProperty("Value", value);
        }
    }
}
