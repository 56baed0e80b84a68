/*
 * Holds one row of the spec-sheet cover report: the report item's model, description, category,
 * color selection, spec-sheet URL and QR code, plus values derived from the model info.
 * DeviceColor and ButtonColor are computed on every read by the model's faceplate system from
 * ColorInfo, and ShadeGroupCount and ModelAppearance also read ModelInfo. ModelInfo must therefore
 * be set before any of them is read, and the two color properties also need
 * ControlStationDeviceInfo.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.DomainObjects.Reports
{
    public class SpecSheetsCoverItem : IReportItem, ISpecSheetsCoverItem
    {
        /// <summary>
        /// Settable only inside this assembly; the BOM data provider sets it to true and clears
        /// QRCode when the service lists the model as invalid.
        /// </summary>
        public bool IsSpecSheetUnavailable { get; internal set; }
        public bool IsCustomDevice { get; internal set; }
        public string ModelNumber
        {
            get;set;
        }

        public string Description
        {
            get; set;
        }

        public ReportControlCategoryTypeOptions ReportControlCategoryTypeOption
        {
            get; set;
        }

        public string SpecSheetUrl
        {
            get; set;
        }

        public object ControlImage
        {
            get; set;
        }

        /// <summary>
        /// This is ModelInfo from CSV
        /// </summary>
        public ModelInfo ModelInfo
        {
            get; set;
        }

        /// <summary>
        /// This is model info from controller which has the button colors and button selections based on this Spec Sheets are generated
        /// </summary>
        public ColorInfo ColorInfo
        {
            get; set;
        }

        /// <summary>
        /// This is the color of the device usually screen, device bezel and if there is no bezel then it would be chassis surround
        /// </summary>
        public ColorInfo DeviceColor
        {
            get
            {
                return ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetDeviceColor(ColorInfo);
            }
        }

        public ColorInfo ButtonColor
        {
            get
            {
                return ModelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.GetButtonColor(ColorInfo);
            }
        }

        public object QRCode
        {
            get; set;
        }

        /// <summary>
        /// This is return list of one SpecSheetCover so that can be used in DataTable.
        /// </summary>
        public IList<SpecSheetsCoverItem> AsList
        {
            get
            {
                // Each read creates a new one-element list that holds this item.
                return new List<SpecSheetsCoverItem>() { this };
            }
        }

        /// <summary>
        /// This returns the number of shade groups avaible for a GrafikEye
        /// </summary>
        public int ShadeGroupCount
        {
            get
            {
                // Models without control station device info, and devices that are not GrafikEye
                // units, report zero shade groups; GrafikEye units look up the count by the model
                // info id.
                if (ModelInfo.ControlStationDeviceInfo != null && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.GrafikEyeUnit)
                {
                    return GrafikEyeFilterInfo.Fetch(ModelInfo.Id).NumberOfShadeGroups;
                }

                return 0;
            }
        }

        /// <summary>
        /// This returns the model appearance type for GrafikEye
        /// </summary>
        public Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.PNLKits? ModelAppearance
        {
            get
            {
                // Returns the appearance only when it is a PNLKits value; any other appearance
                // type gives null.
                if (ModelInfo.ModelAppearance is Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.PNLKits modelAppearance)
                {
                    return modelAppearance;
                }

                return null;
            }
        }
    }
}
