/*
 * Server display control. The constructor passes the server resource dictionary path to the base
 * constructor, which runs before InitializeComponent loads the markup.
 */
using System.Windows;
using System.Windows.Controls;

using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticServer.xaml
    /// </summary>
    public partial class RealisticServer : RealisticControlBase
    {
        private const string ResourceDictionaryName = "Server/ServerResources.xaml";

        // CTOR
        public RealisticServer()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }
    }
}
