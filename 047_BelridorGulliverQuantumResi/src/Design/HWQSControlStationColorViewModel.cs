/*
 * Chooses the faceplate colour shown for the selected control station, falling back to the
 * faceplate system's default colour when the station's current colour is not among the offered
 * choices. SetDefaultColor matches by abbreviation against a flat list.
 * SetDefaultColorInColorGroup searches every group in ColorInfoDictionary, then asks the first
 * device's properties to refresh FaceplateStyle. AreCsdFaceplatesSame checks whether each device
 * can be ganged with the one before it.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class HWQSControlStationColorViewModel : ControlStationColorViewModel
    {
        protected override void SetDefaultColor(IList<ColorInfo> commonColors)
        {
            bool colorFound = false;
            foreach (ColorInfo colorInfo in commonColors)
            {
                // On a match, the entry from commonColors is assigned, not
                // SelectedControlStation.ColorInfo itself.
                if (colorInfo.Abbreviation.Equals(SelectedControlStation.ColorInfo.Abbreviation))
                {
                    ControlStationColor = colorInfo;
                    colorFound = true;
                    break;
                }
            }
            if (!colorFound)
            {
                ControlStationColor = SelectedControlStation.FaceplateSystemInfo.DefaultColor;
            }
        }

        protected override void SetDefaultColorInColorGroup()
        {
            bool colorFound = false;
            foreach (var kvp in ColorInfoDictionary)
            {
                if (kvp.Value.Exists(color => color.Abbreviation.Equals(SelectedControlStation.ColorInfo.Abbreviation)))
                {
                    // Unlike SetDefaultColor, the station's own ColorInfo is kept once any group
                    // contains its abbreviation.
                    ControlStationColor = SelectedControlStation.ColorInfo;
                    colorFound = true;
                    break;
                }
            }
            if (!colorFound)
            {
                ControlStationColor = SelectedControlStation.FaceplateSystemInfo.DefaultColor;
            }

            // Nothing is raised when there are no devices or the first has no properties model
            // view.
            if (SelectedControlStation.DeviceModelViewCollection.Count > 0 && SelectedControlStation.DeviceModelViewCollection[0].PropertiesModelView != null)
            {
                SelectedControlStation.DeviceModelViewCollection[0].PropertiesModelView.OnPropertyChanged("FaceplateStyle");
            }
        }

        protected override bool AreCsdFaceplatesSame()
        {
            bool sameFaceplates = true;

            // With zero or one device the loop never runs and true is returned. A single
            // non-gangable pair makes the result false.
            for (int i = 1; i < SelectedControlStation.DeviceModelViewCollection.Count; i++)
            {
                if (!SelectedControlStation.DeviceModelViewCollection[i - 1].ControlStationDeviceInfo.IsGangableWith(SelectedControlStation.DeviceModelViewCollection[i].ControlStationDeviceInfo))
                {
                    sameFaceplates =  false;
                }
            }

            return sameFaceplates;
        }
    }
}
