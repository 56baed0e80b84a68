/*
 * Builds filtered device lists for the activation screen from WPF multi-bindings. The first
 * converter collects its four values and leaves the filtering to
 * ActivateOblaniaDevicesTreeViewModel.GetAllDevices. The second works on its own: it keeps Pegasus
 * link nodes that do not own their link, can narrow them to unactivated parents, and sorts them by
 * the parent's full path. Either converter returns null while any input is unresolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  public class OblaniaDeviceFilteredListConverter : IMultiValueConverter
  {
    public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
    {
      if (values.Length != 4 ||
          values[0] == DependencyProperty.UnsetValue ||
          values[1] == DependencyProperty.UnsetValue ||
          values[2] == DependencyProperty.UnsetValue ||
          values[3] == DependencyProperty.UnsetValue)
      {
        return null;
      }

      // The 'as' casts turn wrongly typed values into null, and these nulls are passed on to
      // GetAllDevices unchanged.
      AreaModelView areaModelView = values[0] as AreaModelView;
      bool? showUnactivatedDevicesOnly = values[1] as bool?;
      ObservableCollection<LinkNodeModelView> allModelView = values[2] as ObservableCollection<LinkNodeModelView>;
      ActivateOblaniaDevicesTopViewState? currentActiveView = values[3] as ActivateOblaniaDevicesTopViewState?;

      return ActivateOblaniaDevicesTreeViewModel.GetAllDevices(areaModelView, showUnactivatedDevicesOnly, allModelView, currentActiveView);
    }
      
    public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new System.NotImplementedException();
    }
  }

  public class OblaniaDeviceNodesFilteredListConverter : IMultiValueConverter
  {
    public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
    {
      if (values.Length != 2 ||
          values[0] == DependencyProperty.UnsetValue ||
          values[1] == DependencyProperty.UnsetValue)
      {
        return null;
      }

      ObservableCollection<LinkNodeModelView> allModelView = values[0] as ObservableCollection<LinkNodeModelView>;
      bool? showUnactivatedDevicesOnly = values[1] as bool?;
      // A missing collection or a flag that is not a bool gives null rather than an empty list.
      if (allModelView != null && showUnactivatedDevicesOnly.HasValue)
      {
        return GetAllDevicesOrderedList(allModelView, showUnactivatedDevicesOnly.Value);
      }
      return null;
    }

    public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new System.NotImplementedException();
    }

    /// <summary>
    /// Example: three Pegasus nodes where one owns the link and one has an activated parent.
    /// Filtering for unactivated devices returns one node, and without that filter it returns two.
    /// </summary>
    private List<PegasusLinkNodeModelView> GetAllDevicesOrderedList(ObservableCollection<LinkNodeModelView> linkNodeModelViews, bool onlyUnactivateDevices)
    {
      IEnumerable<PegasusLinkNodeModelView> pegasusLinkNodeViews = linkNodeModelViews
        .OfType<PegasusLinkNodeModelView>()
        .Where<PegasusLinkNodeModelView>(linkNode => linkNode.IsLinkOwner == false);

      // ToList takes a snapshot when the conversion runs, so later changes to the collection
      // appear only after the binding converts again.
      return onlyUnactivateDevices ?
        pegasusLinkNodeViews
        .Where<PegasusLinkNodeModelView>(p => p.ActivatableParentModelView.IsActivated == false)
        .OrderBy(p=>p.ParentModelView.GetFullPath())
        .ToList() :
        pegasusLinkNodeViews
        .OrderBy(p => p.ParentModelView.GetFullPath())
        .ToList();
    }
  }
}
