/*
 * Filters and orders the modules of a panel for display, accepting either domain components or
 * their model views and returning a new list. The binding parameter picks the filter: Esn keeps
 * ordinary modules, Control keeps third-party interfaces and wire landing boards, and anything
 * else keeps every item. Both branches apply the same filter, sort by Position ascending and then
 * reverse, so the highest position comes first.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class QSPanelComponentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                QSPanelComponentFilterType filter = QSPanelComponentFilterType.Unknown;
                // When the parameter is set, it must be a QSPanelComponentFilterType, because the
                // unboxing cast throws for any other type. An unset or null parameter leaves the
                // filter at Unknown, which keeps all items.
                if (parameter != DependencyProperty.UnsetValue && parameter != null)
                {
                    filter = (QSPanelComponentFilterType)parameter;
                }
                if (value is System.Collections.Generic.IList<IPanelComponent>)
                {
                    var panelComponents = value as System.Collections.Generic.IList<IPanelComponent>;
                    List<IPanelComponent> panelComponentsList = null;
                    if (filter == QSPanelComponentFilterType.Esn)
                    {
                        // Items with a null EnclosureDeviceInfo pass the third-party test, because
                        // the null-conditional yields null, which is not equal to
                        // THIRD_PARTY_INTERFACE.
                        panelComponentsList = panelComponents.Where(item => (!item.ComponentModelInfo.IsDINModuleForQSPanel()) && (item.ComponentModelInfo.ProcessorInfo == null && item.ComponentModelInfo.EnclosureDeviceInfo?.EnclosureDeviceType != Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.THIRD_PARTY_INTERFACE && !item.ComponentModelInfo.IsWireLandingBoard())).OrderBy(item => item.Position).ToList();
                    }
                    else if (filter == QSPanelComponentFilterType.Control)
                    {
                        // && binds tighter than ||, so this keeps items that have no processor and
                        // are third-party interfaces, plus every wire landing board whatever its
                        // processor.
                        panelComponentsList = panelComponents.Where(item => (item.ComponentModelInfo.ProcessorInfo == null && item.ComponentModelInfo.EnclosureDeviceInfo?.EnclosureDeviceType == Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.THIRD_PARTY_INTERFACE || item.ComponentModelInfo.IsWireLandingBoard())).OrderBy(item => item.Position).ToList();
                    }
                    else
                    {
                        panelComponentsList = panelComponents.OrderBy(item => item.Position).ToList();
                    }
                    // OrderBy is stable, so after the reverse, items with equal Position come out
                    // in reverse source order. Example: positions 1, 3, 2 sort to 1, 2, 3 and are
                    // returned as 3, 2, 1.
                    panelComponentsList.Reverse();
                    return panelComponentsList;
                }
                // to convert the modelview to modelview
                else
                {
                    // Any value that is not an IList<IPanelComponent> is read as a
                    // PanelComponentModelViewCollection here.
                    var panelComponentModelViews = value as PanelComponentModelViewCollection;
                    List<IPanelComponentModelView> panelComponentModelViewList = null;
                    if (filter == QSPanelComponentFilterType.Esn)
                    {
                        panelComponentModelViewList = panelComponentModelViews.Where(item => (!item.ComponentModelInfo.IsDINModuleForQSPanel()) && (item.ComponentModelInfo.ProcessorInfo == null && item.ComponentModelInfo.EnclosureDeviceInfo?.EnclosureDeviceType != Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.THIRD_PARTY_INTERFACE && !item.ComponentModelInfo.IsWireLandingBoard())).OrderBy(item => item.Position).ToList();
                    }
                    else if (filter == QSPanelComponentFilterType.Control)
                    {
                        panelComponentModelViewList = panelComponentModelViews.Where(item => (item.ComponentModelInfo.ProcessorInfo == null && item.ComponentModelInfo.EnclosureDeviceInfo?.EnclosureDeviceType == Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.THIRD_PARTY_INTERFACE || item.ComponentModelInfo.IsWireLandingBoard())).OrderBy(item => item.Position).ToList();
                    }
                    else
                    {
                        panelComponentModelViewList = panelComponentModelViews.OrderBy(item => item.Position).ToList();
                    }
                    panelComponentModelViewList.Reverse();
                    return panelComponentModelViewList;
                }
            }
            // A null value is passed back unchanged.
            return value;
        }

        /// <summary>
        /// One-way only: a filtered and reordered list cannot be mapped back to its source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
