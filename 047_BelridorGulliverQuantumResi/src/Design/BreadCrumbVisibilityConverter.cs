/*
 * Decides whether a link's breadcrumb is shown from four bound values. These are a flag for
 * whether the scope is the complete area list, two candidate links, and the link that defines the
 * current scope. Outside QN products it shows only when the scope is the complete list. A link
 * equal to the scope link is hidden, and so is every link when a QN scope link is a DBI link.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Determines visibility of breadcrumb based on the database scope
    /// </summary>
    /// <remarks>Visible only if scope is the complete database or if scope is a link node and can be shown as breadcrumb (only for QN products)</remarks>
    public class BreadCrumbVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert level and scope link node and return visibility
        /// </summary>
        /// <param name="values">Area and Link node</param>
        /// <param name="targetType">Not used</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">Culture</param>
        /// <returns>Visibility</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] must be a boxed bool; an unset binding value collapses the breadcrumb.
            if (!(values[0] is bool))
                return Visibility.Collapsed;
            var isScopeCompleteAreaList = (bool)values[0];
            var isQnProduct = GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct();

            // Non-QN products need the complete-area-list scope; QN products go on to the link
            // checks either way.
            if (!(isScopeCompleteAreaList) && !isQnProduct)
                return Visibility.Collapsed;

            LinkModelView linkMv = null;
            LinkModelView scopeLinkNodeMv = null;

            // values[1] is preferred over values[2]; if neither is a link, no breadcrumb is shown.
            if (values[1] is LinkModelView)
                linkMv = values[1] as LinkModelView;
            else if (values[2] is LinkModelView)
                linkMv = values[2] as LinkModelView;
            else
                return Visibility.Collapsed;

            // With no scope link there is nothing to compare against, so the breadcrumb shows.
            // Otherwise a QN DBI scope link hides it, and after that only a link other than the
            // scope link shows one.
            if (values[3] is LinkModelView)
                scopeLinkNodeMv = values[3] as LinkModelView;
            else
                return Visibility.Visible;
            //---------------------------------------------------------------------------
            if (isQnProduct && scopeLinkNodeMv.IsDbiLink)
                return Visibility.Collapsed;
            //---------------------------------------------------------------------------
            if (linkMv != scopeLinkNodeMv)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }
        /// <summary>
        /// Throws if a binding tries to write back, so the binding must be one-way.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
