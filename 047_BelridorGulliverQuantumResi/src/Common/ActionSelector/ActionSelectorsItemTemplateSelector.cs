/*
 * Chooses how an action list item is shown. TypeSafeEnum instances get TypeSafeEnumDataTemplate
 * and every other item gets EnumDataTemplate, with both templates set as properties from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Common.ActionSelector
{
    /// <summary>
    /// Template selector base on the data.
    /// </summary>
    public class ActionSelectorsItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the data template for the TypeSafeEnum type.
        /// </summary>
        public DataTemplate TypeSafeEnumDataTemplate
        { get; set; }

        /// <summary>
        /// Gets or sets the data template for the EnumType type.
        /// </summary>
        public DataTemplate EnumDataTemplate
        { get; set; }

        /// <summary>
        ///  When overridden in a derived class, returns a System.Windows.DataTemplate
        ///  based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The System.Windows.DependencyObject this template is being applied to; the method can use this element when making it's selection.</param>
        /// <returns>Returns a <see cref="T:System.Windows.DataTemplate"/> or null.  The default value is null.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The is check matches TypeSafeEnum and any type derived from it. A null item fails
            // the check and gets EnumDataTemplate. If the chosen template property was never set,
            // null is returned and WPF falls back to its default presentation.
            if (item is TypeSafeEnum)
            {
                return this.TypeSafeEnumDataTemplate;
            }
            else
            {
                return this.EnumDataTemplate;
            }
        }
    }
}
