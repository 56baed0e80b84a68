/*
 * Works out whether a tree node appears in the firmware tool, and returns a bool. The rule builds
 * up from the link nodes. A link node shows if its flag is set. A processor shows if any of its
 * link nodes shows. An enclosure shows if it can hold processors and has a processor that shows.
 * An area shows if any leaf area from GetAllLeafAreas(true) has such an enclosure. Any other node
 * type, or an unset value, gives false.
 */
using Belridor.Gulliver.ModelViews;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
   public class LinkAndProcessorVisibilityInFirmwareConverter : IMultiValueConverter
   {
      public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         bool show = false;
         if (values[0] != DependencyProperty.UnsetValue)
         {
            if (values[0] is AreaModelView)
            {
               //This check is for Area
               if ((values[0] as AreaModelView).GetAllLeafAreas(true).Any(areaModelView => areaModelView.EnclosureModelViewCollection.Any(enclosureModelView => enclosureModelView.CanEnclosureHaveProcessors && enclosureModelView.ProcessorModelViewCollection.Any(processorModelView => ShowProcessorNode(processorModelView)))))
               {
                  show = true;
               }
            }
            else if (values[0] is ProcessorModelView)
            {
               //This check is for Processor
               ProcessorModelView pModelView = (ProcessorModelView)values[0];
               if (ShowProcessorNode(pModelView))
               {
                  show = true;
               }
            }
            else if (values[0] is EnclosureModelView)
            {
               EnclosureModelView enclosureModelView = (EnclosureModelView)values[0];

               // Processors in an enclosure that cannot hold processors are ignored, even if their
               // link nodes are flagged.
               if (enclosureModelView.CanEnclosureHaveProcessors && enclosureModelView.ProcessorModelViewCollection.Any(processorModelView => ShowProcessorNode(processorModelView)))
               {
                  show = true;
               }
            }
            else if (values[0] is LinkNodeModelView && ((LinkNodeModelView)values[0]).ShowLinkNodeInDeviceFirmwareTool)
            {
               //This check is for LinkNode being displayed
               show = true;
            }
         }
         return show;
      }

      private bool ShowProcessorNode(ProcessorModelView processorModelView)
      {
         // A processor with no link nodes gives false.
         return processorModelView.LinkNodeModelViewCollection.Any(linkModelView => linkModelView.ShowLinkNodeInDeviceFirmwareTool);
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
      {
         // The converter is one-way, and a write-back throws.
         throw new NotSupportedException();
      }
   }
}
