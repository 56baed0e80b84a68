/*
 * Maps a paste type to its shared, cached option list. Only Area, DeviceLocation and Device have
 * lists; every other paste type returns null, so callers must check for null.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    public class PasteSpecialPreferenceFactory
    {
        public static ObservableCollection<PasteSpecialOption> GetPreferenceOptions(PasteTypes pasteType)
        {
            switch (pasteType)
            {
                case PasteTypes.Area:
                    return PasteSpecialAreaOption.GetAllOptions();
                case PasteTypes.DeviceLocation:
                    return PasteSpecialDeviceLocationOption.GetAllDeviceLocationOptions();
                case PasteTypes.Device:
                    return PasteSpecialDeviceOption.GetAllDeviceOptions();
            }
            return null;
        }
    }
}
