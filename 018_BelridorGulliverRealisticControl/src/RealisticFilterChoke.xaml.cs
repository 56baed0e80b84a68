/*
 * Creates the filter choke control by handing a resource dictionary path to the base constructor,
 * then building the elements declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure;
// ReSharper disable once RedundantUsingDirective
using Belridor.Gulliver.WpfResources;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticFilterChoke.xaml
    /// </summary>
    public partial class RealisticFilterChoke
    {
        /// <summary>
        /// Path given to the base constructor.
        /// </summary>
        private const string ResourceDictionaryName = "FilterChoke/FilterChokeResources.xaml";

        /// <summary>
        /// Derived Constructor
        /// </summary>
        public RealisticFilterChoke() : base(ResourceDictionaryName)
        {
            // Builds the XAML elements only after the base constructor has run with the dictionary
            // path, because C# runs base constructors before this body.
            InitializeComponent();
        }
    }
}
