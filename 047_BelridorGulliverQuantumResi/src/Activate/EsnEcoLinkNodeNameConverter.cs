/*
 * Produces the display name for a ballast link node. Board devices show the part of the device
 * name after the first PathProvider.Separator, trimmed. Other devices show a localized loop label
 * numbered by the node's position among the device's link-owner nodes. Input that is not a
 * LinkNodeModelView on a DeviceModelViewBase is returned unchanged, and conversion back is
 * unsupported.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// This converter will convert the value to a string which will display
    /// the ESNECO node name accordingly. If in design panel it will find the
    /// index of the ESNECO node and convert it to the appropriate string.
    /// </summary>
    public class EsnEcoLinkNodeNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var ballastLinkNode = value as LinkNodeModelView;
            if (ballastLinkNode != null)
            {
                string returnValue;

                var deviceModelView = ballastLinkNode.DeviceModelView as DeviceModelViewBase;
                if (deviceModelView != null)
                {
                    if (deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Board)
                    {
                        returnValue = deviceModelView.DeviceName;
                        // Example: a name of the form "Panel", separator, " Loop 2" becomes "Loop
                        // 2"; a name without the separator is shown whole.
                        int index = returnValue.IndexOf(PathProvider.Separator);
                        if (index > -1)
                        {
                            returnValue = returnValue.Substring(index + 1).Trim();
                        }
                    }
                    else
                    {
                        // The position is 1-based, so the second link owner shows 2; a node that
                        // is not a link owner gets IndexOf -1 and shows 0.
                        int linknodeIndex = deviceModelView.LinkNodeModelViewCollection.Where(p => p.IsLinkOwner).ToList().IndexOf(ballastLinkNode);
                        returnValue = BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)I18NStringKeys.ActivateBallastsLedsLoop, linknodeIndex + 1);
                    }

                    return returnValue;
                }
            }

            // Anything that could not be resolved to a device passes through unchanged.
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
