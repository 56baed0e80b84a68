/*
 * Builds, from XAML, a new Style that inherits BasedOn and also takes every setter and trigger of
 * MergeStyle and of MergeStyle's own BasedOn chain, so in effect the style has two parents.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// Markup extension to the Style class that keep the derived style from the BasedOn property and also adds
    /// Setters and Triggers defines in the MergedStylesExtension.
    /// </summary>
    [MarkupExtensionReturnType(typeof(Style))]
    public class MergedStylesExtension : MarkupExtension
    {
        #region INSTANCE_PROPERTIES
        public Style BasedOn { get; set; }

        public Style MergeStyle { get; set; }
        #endregion

        #region PUBLIC_METHODS
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Without MergeStyle, the BasedOn style is returned as it is; otherwise BasedOn must
            // be non-null, because its TargetType is read for the new style.
            if (MergeStyle == null)
            {
                return BasedOn;
            }
            var result = new Style(BasedOn.TargetType, BasedOn);
            MergeWithStyle(result, MergeStyle);
            return result;
        }

        private static void MergeWithStyle(Style style, Style mergeStyle)
        {
            // Ancestors are merged first: for a chain where B is based on A, A's setters and
            // triggers are added before B's.
            if (mergeStyle.BasedOn != null)
            {
                //recursively ensure all parent styles are merged into the new object
                MergeWithStyle(style, mergeStyle.BasedOn);
            }
            //Based on http://msdn.microsoft.com/en-us/library/system.windows.style%28VS.110%29.aspx
            //Adding a Setter or Trigger with a null value to Setters or Triggers respectively will throw and exception
            foreach (SetterBase setter in mergeStyle.Setters)
            {
                style.Setters.Add(setter);
            }
            foreach (TriggerBase trigger in mergeStyle.Triggers)
            {
                style.Triggers.Add(trigger);
            }
        }
        #endregion
    }
}
