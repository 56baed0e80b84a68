/*
 * A modal icon picker owned by a native window handle, which returns true only when the user
 * confirms a choice. The window is the DataContext of both itself and the embedded
 * IconsDisplayControl, so the inner list binds to this window's ListOfIcons, which reads back the
 * inner control's cached dictionary, and to SelectedIcon. Done and double-click both go through
 * CloseControl, which asks the user to confirm a daylighting icon for the area controller family;
 * Cancel and Escape close with false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Belridor.Gulliver.DomainObjects.Icons;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for IconListControl.xaml
    /// </summary>
    public sealed partial class IconListControl : Window
    {
        #region Private Data Members
        private bool isChangeSceneNameChecked = true;
        /// <summary>
        /// Set only by the two-argument constructor and compared against the area controller type
        /// name in the daylighting check.
        /// </summary>
        private string familyName;
        #endregion

        #region Constructors
        public IconListControl()
        {
            InitializeComponent();
            DataContext = this;
            iconsDisplayControl.DataContext = this;
        }

        public IconListControl(string familyName, string objectName) : this()
        {
            this.familyName = familyName;
            Title = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IconDialogTitle, objectName);
        }
        #endregion

        #region Public Properties
        public Dictionary<string, IconInfo> ListOfIcons
        {
            get
            {
                return iconsDisplayControl.ListOfIcons;
            }
        }

        public bool IsChangeSceneNameChecked
        {
            get
            {
                return isChangeSceneNameChecked;
            }

            set
            {
                if (isChangeSceneNameChecked != value)
                {
                    isChangeSceneNameChecked = value;
                }
            }
        }

        /// <summary>
        /// Plain property with no change notification, so it must be set before ShowDialog for the
        /// list to show it preselected; afterwards the list's two-way SelectedItem binding writes
        /// the user's choice here.
        /// </summary>
        public KeyValuePair<string, IconInfo> SelectedIcon { get; set; }
        #endregion

        #region EventHandlers
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Done_Click(object sender, RoutedEventArgs e)
        {
            CloseControl();
        }

        private void IconControl_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                DialogResult = false;
                Close();
            }
        }

        private void lst_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CloseControl();
        }
        #endregion
        #region Public methods
        /// <summary>
        /// The handle becomes the native owner, so CenterOwner places the dialog over that window.
        /// ignoredIconName is applied only when non-empty, which rebuilds the icon list before
        /// selectedIcon is looked up in it; a key not in the list leaves nothing preselected. A
        /// BelridorException is shown in an error box and the method returns false.
        /// </summary>
        public bool ShowModalDialog(IntPtr handle, string selectedIcon,string ignoredIconName)
        {
            WindowInteropHelper helper = new WindowInteropHelper(this);
            helper.Owner = handle;
            bool result = false;

            try
            {
                if (!string.IsNullOrEmpty(ignoredIconName))
                {
                    iconsDisplayControl.IgnoredIconName = ignoredIconName;
                }
                if (ListOfIcons.ContainsKey(selectedIcon))
                {
                     SelectedIcon = new KeyValuePair<string, IconInfo>(selectedIcon, ListOfIcons[selectedIcon]);
                }
                result = ShowDialog().Value;
            }
            catch (BelridorException e)
            {
                MessageBox.Show(e.Message, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Error, I18NManager.CurrentUICulture), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return result;
        }
        #endregion
        #region Private methods
        /// <summary>
        /// A No answer to the warning keeps the window open with the current selection, so the user
        /// can pick another icon.
        /// </summary>
        private void CloseControl()
        {
            if (PromptMessageIfDaylightingIconIsSelected() == MessageBoxResult.Yes)
            {
                DialogResult = true;
                Close();
            }
        }

        private MessageBoxResult PromptMessageIfDaylightingIconIsSelected()
        {
            MessageBoxResult result = MessageBoxResult.Yes;

            // A daylighting key in the area controller family shows a Yes/No warning; any other
            // family or key returns Yes without asking.
            if (familyName == ObjectType.AreaController.ToString())
            {
                //Daylighting icon selected
                if (SelectedIcon.Key == "Daylighting")
                {
                    result = MessageBox.Show(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExtendDaylightSensingWarningAndSafetySafetyMsg2, I18NManager.CurrentUICulture), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Warning, I18NManager.CurrentUICulture), MessageBoxButton.YesNo);
                }
            }

            return result;
        }
        #endregion
    }
}
