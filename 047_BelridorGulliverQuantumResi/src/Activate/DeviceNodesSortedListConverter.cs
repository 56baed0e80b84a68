/*
 * Builds the link-node list for the device grid from three bound values: all link nodes, a mode
 * flag and the HW48 selection switch. The full list is used when the flag is false or HW48
 * selection is on. Otherwise only nodes whose device family is Pegasus are kept. Any unresolved
 * value gives null and an empty list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  public class DeviceNodesSortedListConverter : IMultiValueConverter
  {
    public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
    {
      if (values.Length != 3 ||
          values[0] == DependencyProperty.UnsetValue ||
          values[1] == DependencyProperty.UnsetValue ||
          values[2] == DependencyProperty.UnsetValue)
      {
        return null;
      }

      ObservableCollection<LinkNodeModelView> allModelView = (ObservableCollection<LinkNodeModelView>)values[0];

      List<LinkNodeModelView> sortedList;

      // Build list
      if (!(bool)values[1])
      {
        sortedList = GetAllDevicesOrderedList(allModelView);
      }
      else
      {
        bool hw48SelectionEnabled = (bool)values[2];
        if (hw48SelectionEnabled)
        {
          sortedList = GetAllDevicesOrderedList(allModelView);
        }
        else
        {
          sortedList = GetOnlyRepeaters(allModelView);
        }
      }

      return sortedList;
    }

    public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new System.NotImplementedException();
    }

    private List<LinkNodeModelView> GetAllDevicesOrderedList(ObservableCollection<LinkNodeModelView> linkNodeModelViews)
    {
      // OrderByDescending re-sorts the path-ordered sequence, and LINQ sorting is stable, so
      // Pegasus nodes come first with path order kept inside each group. Example: A (other), B
      // (Pegasus), C (Pegasus) gives B, C, A.
      return linkNodeModelViews
        .OrderBy(p => p.DeviceModelView.GetFullPath())
        .OrderByDescending(p => p.DeviceModelView is DeviceModelViewBase && ((DeviceModelViewBase)p.DeviceModelView).DeviceFamilyType == DeviceFamily.Pegasus)
        .ToList();
    }

    /// <summary>
    /// No sort is applied, so repeaters keep their order from the collection.
    /// </summary>
    private List<LinkNodeModelView> GetOnlyRepeaters(ObservableCollection<LinkNodeModelView> linkNodeModelViews)
    {
      return linkNodeModelViews
        .Where(p => p.DeviceModelView is DeviceModelViewBase && ((DeviceModelViewBase)p.DeviceModelView).DeviceFamilyType == DeviceFamily.Pegasus)
        .ToList();
    }
  }
}
