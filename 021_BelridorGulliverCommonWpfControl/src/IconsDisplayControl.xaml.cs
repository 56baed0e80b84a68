/*
 * A list box of icons for one family, whose items and selection bind to ListOfIcons and
 * SelectedIcon on whatever DataContext the host sets. ListOfIcons asks IconManager for the
 * family's icons, leaving out ignoredIconName, on first read and caches the dictionary. Setting a
 * different IgnoredIconName clears that cache and assigns the fresh dictionary straight to the
 * list's ItemsSource. On first load the control puts keyboard focus on the list and then on the
 * selected item's container, if one exists.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.CommonWpfControls
{

    /// <summary>
    /// Interaction logic for IconsDisplayControl.xaml
    /// </summary>
    public partial class IconsDisplayControl
    {
        /// <summary>
        /// Defaults to Scene; it is read only when the icon cache is filled, so a later change does
        /// not reload the list.
        /// </summary>
        public static readonly DependencyProperty FamilyNameProperty =
         DependencyProperty.Register(
             "FamilyName",
             typeof(string),
             typeof(IconsDisplayControl),
             new UIPropertyMetadata("Scene"));

        public static readonly DependencyProperty IsChangeSceneNameCheckedProperty =
        DependencyProperty.Register(
            "IsChangeSceneNameChecked",
            typeof(bool),
            typeof(IconsDisplayControl),
            new UIPropertyMetadata(true));

        /// <summary>
        /// Holds a dictionary entry; the default is an entry whose key and value are both null.
        /// </summary>
        public static readonly DependencyProperty SelectedIconProperty =
            DependencyProperty.Register(
                "SelectedIcon",
                typeof(KeyValuePair<string, Belridor.Gulliver.DomainObjects.Icons.IconInfo>),
                typeof(IconsDisplayControl),
                new PropertyMetadata(default(KeyValuePair<string, Belridor.Gulliver.DomainObjects.Icons.IconInfo>), SelectedIconPropertyChange));

        string ignoredIconName;

        public static readonly DependencyProperty IsMarginNeededProperty =
        DependencyProperty.Register(
            "IsMarginNeeded",
            typeof(bool),
            typeof(IconsDisplayControl),
            new UIPropertyMetadata(false));

        public IconsDisplayControl()
        {
            InitializeComponent();

            Loaded += IconsDisplayControl_Loaded;
        }

        void IconsDisplayControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unsubscribes first so the focus step runs only on the first Loaded, not each time
            // the control is put back into the tree.
            Loaded -= IconsDisplayControl_Loaded;

            // set the focus on the list
            Keyboard.Focus(iconsList);

            // Containers exist only after the list has generated them; with no selection or no
            // container yet, lbi is null and focus stays on the list itself.
            ListBoxItem lbi = iconsList.ItemContainerGenerator.ContainerFromIndex(iconsList.SelectedIndex) as ListBoxItem;

            if (lbi != null)
            {
                lbi.Focus();
            }
        }

        //No need to bind the properties since we are using the control in two different places 
        //in IconListControl.xaml-->  As Window.Resources and as an embedded control

        public Dictionary<string, Belridor.Gulliver.DomainObjects.Icons.IconInfo> ListOfIcons
        {
            get
            {
                if (listOfIcons == null)
                    listOfIcons = Gulliver.DomainObjects.Icons.IconManager.Instance.GetListOfIconsForFamily(FamilyName, ignoredIconName);
                return listOfIcons;
            }
        }

        Dictionary<string, Belridor.Gulliver.DomainObjects.Icons.IconInfo> listOfIcons;

        public string IgnoredIconName
        {
            get
            {
                return ignoredIconName;
            }
            set
            {
                // An equal name keeps the cached dictionary and the current ItemsSource.
                if (!string.Equals(value, ignoredIconName))
                {
                    ignoredIconName = value;
                    listOfIcons = null;
                    // Assigning directly replaces the XAML binding on ItemsSource with this
                    // dictionary.
                    this.iconsList.ItemsSource = ListOfIcons;
                }
            }
        }

        public string FamilyName
        {
            get { return (string)GetValue(FamilyNameProperty); }
            set { SetValue(FamilyNameProperty, value); }
        }

        public bool IsChangeSceneNameChecked
        {
            get { return (bool)GetValue(IsChangeSceneNameCheckedProperty); }
            set { SetValue(IsChangeSceneNameCheckedProperty, value); }
        }

        public KeyValuePair<string, Belridor.Gulliver.DomainObjects.Icons.IconInfo> SelectedIcon
        {
            get { return (KeyValuePair<string, Belridor.Gulliver.DomainObjects.Icons.IconInfo>)GetValue(SelectedIconProperty); }
            set { SetValue(SelectedIconProperty, value); }
        }
        static void SelectedIconPropertyChange(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
        }

        public bool IsMarginNeeded
        {
            get { return (bool)GetValue(IsMarginNeededProperty); }
            set { SetValue(IsMarginNeededProperty, value); }
        }
    }
}
