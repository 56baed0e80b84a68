/*
 * Multi-binding converter that decides whether a diagnostics tree item should be shown for the
 * selected processor system when LEAP-capable links are of interest. It expects the tree item
 * first and the selected ProcessorSystemModelView second, and it returns a boxed bool. The result
 * is true only when the item leads to at least one link node reporting IsLinkNodeSupportsLEAP on a
 * processor of that system. Areas, enclosures and processors are searched downwards, while link
 * nodes are checked on their own.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class AreaAndLeapProcessorVisibilityInSubsystemConverter : IMultiValueConverter
    {

        #region IMultiValueConverter Members

        /// <summary>
        /// Converts the value based on the selection from links treeview.
        /// </summary>
        /// <param name="values">Selected Link would be the first element and the Subsystem would be the second element.</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool canShow = false;
            // Any other number of values, or an unset value while the bindings resolve, gives
            // false.
            if (values.Count() == 2 &&
                values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
            {
                // A second value of any other type also gives false.
                ProcessorSystemModelView processorSystem = values[1] as ProcessorSystemModelView;
                if (processorSystem != null)
                {
                    if (values[0] is AreaModelView)
                    {
                        // Example: an area whose leaf area holds an enclosure that can have
                        // processors, with a processor assigned to this system that carries one
                        // LEAP link, returns true; the same processor assigned to another system
                        // does not count.
                        if (((AreaModelView)values[0]).GetAllLeafAreas(true).Any((areaModelView) =>
                            areaModelView.EnclosureModelViewCollection.Any((enclosureModelView) =>
                                enclosureModelView.CanEnclosureHaveProcessors &&
                                enclosureModelView.ProcessorModelViewCollection.Any((processorModelView) =>
                                    (processorModelView.AssignedProcessorSystemModelView == processorSystem &&
                                    processorModelView.LinkNodeModelViewCollection.Any((linkModelView) => linkModelView.IsLinkNodeSupportsLEAP()))))
                            ))
                        {
                            canShow = true;
                        }
                    }
                    else if (values[0] is ProcessorModelView)
                    {
                        ProcessorModelView processorModelView = (ProcessorModelView)values[0];
                        // Processors are matched by membership in the system's own collection,
                        // whereas areas and enclosures compare each processor's assigned system.
                        if (processorSystem.ProcessorModelViewCollection.Contains(processorModelView))
                        {
                            if (processorModelView.LinkNodeModelViewCollection.Any((linkModelView) => linkModelView.IsLinkNodeSupportsLEAP()))
                            {
                                canShow = true;
                            }
                        }
                    }
                    else if (values[0] is EnclosureModelView)
                    {
                        EnclosureModelView enclosureModelView = (EnclosureModelView)values[0];
                        if (enclosureModelView.CanEnclosureHaveProcessors &&
                                enclosureModelView.ProcessorModelViewCollection.Any((processorModelView) =>
                                    (processorModelView.AssignedProcessorSystemModelView == processorSystem &&
                                    processorModelView.LinkNodeModelViewCollection.Any((linkModelView) => linkModelView.IsLinkNodeSupportsLEAP()))))
                        {
                            canShow = true;
                        }
                    }
                    else if (values[0] is LinkNodeModelView)
                    {
                        // A link node is shown whenever it supports LEAP, whatever system is
                        // selected.
                        if (((LinkNodeModelView)values[0]).IsLinkNodeSupportsLEAP())
                            canShow = true;
                    }

                }
            }



            // Items of any other type fall through with false.
            return canShow;
        }

        /// <summary>
        /// Not required
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one way only; a binding that writes back gets NotSupportedException.
            throw new NotSupportedException();
        }
        #endregion


    }
}
