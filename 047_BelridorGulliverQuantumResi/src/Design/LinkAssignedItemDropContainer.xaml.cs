/*
 * Dashed, animated drop-hint box whose Text and BorderTag dependency properties supply its caption
 * and the Tag of its inner Border, which the drop target reads as the drop type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class LinkAssignedItemDropContainer : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(LinkAssignedItemDropContainer));

        public static readonly DependencyProperty BorderTagType = DependencyProperty.Register("BorderTag", typeof(object), typeof(LinkAssignedItemDropContainer));

        public LinkAssignedItemDropContainer()
        {
            InitializeComponent();
            // Makes the markup's bindings resolve against this control's own properties.
            this.DataContext = this;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public object BorderTag
        {
            get { return GetValue(BorderTagType); }
            set { SetValue(BorderTagType, value); }
        }
    }
}
