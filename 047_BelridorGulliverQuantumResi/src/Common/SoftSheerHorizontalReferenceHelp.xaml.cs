/*
 * Shows fixed horizontal-reference help; the constructor only loads the markup layout.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common;

public partial class SoftSheerHorizontalReferenceHelp : UserControl
{
    public SoftSheerHorizontalReferenceHelp()
    {
        InitializeComponent();
    }
}
