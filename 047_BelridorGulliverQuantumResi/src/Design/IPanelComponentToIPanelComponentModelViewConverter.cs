/*
 * Passes a panel component through unchanged toward the view. On the way back, it maps a
 * PanelComponentItem wrapper to the cached model view for its enclosure device or PoE switch, and
 * a value that is already a panel component model view is kept.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design;

public class IPanelComponentToIPanelComponentModelViewConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is IPanelComponentModelView)
        {
            return value;
        }
        else if (value is PanelComponentItem)
        {
            if (((PanelComponentItem)value).PanelComponent != null)
            {
                // Only enclosure devices and PoE switches map to a model view; an item with no
                // component, another object type or any other value yields null.
                if (((PanelComponentItem)value).PanelComponent.ObjectType == ObjectType.EnclosureDevice)
                {
                    return ModelViewCache.GetModelView<EnclosureDeviceModelView>(((PanelComponentItem)value).PanelComponent);
                }

                if (((PanelComponentItem)value).PanelComponent.ObjectType == ObjectType.PoESwitch)
                {
                    return ModelViewCache.GetModelView<PoESwitchModelView>(((PanelComponentItem)value).PanelComponent);
                }
            }
        }
        
        return null;
    }
}
