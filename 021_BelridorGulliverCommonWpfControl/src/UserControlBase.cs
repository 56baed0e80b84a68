/*
 * Written here (not in the first commit): a control that shows the view its View property is bound to,
 * written from 047's xaml (the activate-devices screen hosts its filter view through it:
 * <CommonWpfControls:UserControlBase View="{Binding View}" />).
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls
{
    public class UserControlBase : UserControl
    {
        public static readonly DependencyProperty ViewProperty =
            DependencyProperty.Register(nameof(View), typeof(object), typeof(UserControlBase), new PropertyMetadata(null, OnViewChanged));

        public object View
        {
            get { return GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((UserControlBase)d).Content = e.NewValue;
        }
    }
}
