/*
 * Walks the WPF element tree upward for IVisualTreeHelper callers. GetParent chooses the parent by
 * element kind, and FindObject repeats that step until an element, or a value projected from it,
 * matches the requested type. GetAutomationId turns an element's automation id into a prefixed
 * label. Null or unsupported input is logged and answered with null or an empty string, not an
 * exception.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.Interfaces;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    [BelridorLogging]
    internal class BelridorVisualTreeHelper : IVisualTreeHelper
    {
        #region STATIC_MEMBERS
        /// <summary>
        /// Projection for FindObject that tests DataContext instead of the element itself;
        /// non-FrameworkElement nodes yield null, so they never match, but the walk carries on past
        /// them.
        /// </summary>
        public static readonly Func<DependencyObject, object> DataContextFunc = (reference) => (reference as FrameworkElement)?.DataContext;
        #endregion

        #region INSTANCE_PROPERTIES
        private static ILogger<BelridorVisualTreeHelper> Log => BelridorLogging<BelridorVisualTreeHelper>.Log;
        #endregion

        #region PUBLIC_METHODS
        /// <summary>
        /// Returns a visual parent associated with DependencyObject
        /// </summary>
        /// <param name="reference">Reference to the DependencyObject for which the search has to be performed</param>
        /// <returns>Visual Parent</returns>
        public DependencyObject GetParent(DependencyObject reference)
        {
            if (reference == null)
            {
                Log.LogWarning("BelridorVisualTreeHelper.GetParent called with null reference {StackTrace}", Environment.StackTrace);
                return null;
            }

            // Content elements are not Visuals, so their logical Parent is used; anything else,
            // such as a Visual3D, is logged and gives null.
            if (reference is Visual visual)
            {
                return VisualTreeHelper.GetParent(visual);
            }
            if (reference is FrameworkContentElement element)
            {
                return element.Parent;
            }
            Log.LogWarning("Cannot get visual parent of object of type {ObjectType}", reference.GetType().ToString());
            return null;
        }

        /// <summary>
        /// Finds a visual parent of a specified type
        /// </summary>
        /// <param name="reference"> Reference to visual from which the search has to be performed </param>
        /// <param name="searchFunc"> This function will be used to modify the DependencyObject that will be checked for this traversal. 
        /// Please see DataContextFunc for an example use case.</param>
        /// <returns>Visual Parent</returns>
        public TObject FindObject<TObject>(DependencyObject reference, Func<DependencyObject, object> searchFunc = null)
        {
            // The start element is tested first, then each ancestor in turn; the walk ends at the
            // first match, or at the root with default(TObject).
            while (reference != null)
            {
                var current = searchFunc == null ? reference : searchFunc(reference);
                if (current is TObject)
                {
                    return (TObject)current; ;
                }
                reference = GetParent(reference);
            }
            return default(TObject);
        }
        public string GetAutomationId(DependencyObject reference)
        { 
            if (reference == null)
            {
                Log.LogWarning("BelridorVisualTreeHelper.GetAutomationId called with null reference {StackTrace}", Environment.StackTrace);
                return  string.Empty;
            }
            // "OkButton" becomes "AutomationID:OkButton"; an unset id gives an empty string.
            var automationID = AutomationProperties.GetAutomationId(reference);
            return !string.IsNullOrEmpty(automationID) ? "AutomationID:" + automationID : string.Empty;
        }
        #endregion
    }
}
