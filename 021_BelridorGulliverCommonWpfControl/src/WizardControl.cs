/*
 * Hosts an ordered set of wizard pages inside a templated control, showing one page at a time next
 * to a list of step labels and back, next, save-and-close and cancel buttons. OnApplyTemplate must
 * run before AddPage, because pages and labels go into the named template panels that it looks up.
 * Each page is kept in pagelist, and its label sits in pageToLabelmap and in pageLabelListStack at
 * the same index. SelectPage is the one path that switches the visible page: it asks
 * BeforePageChangeEvent handlers, swaps visibility and label styles, then raises
 * AfterPageChangeEvent. Save-and-close and cancel reach the host through their events, and a
 * handler can stop the wizard from dropping its current page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.CommonWpfControls
{
    [BelridorLogging]
    public class WizardControl : Control
    {
        /// <summary>
        /// Gets the localized string reader used for exception messages and starts with no pages;
        /// the template parts stay null until OnApplyTemplate runs.
        /// </summary>
        public WizardControl()
        {
            this.stringManager = Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();
            this.pageToLabelmap = new Dictionary<IWizardPageControl, FrameworkElement>();
            this.pagelist = new List<IWizardPageControl>();
        }

        /// <summary>
        /// Raised by SelectPage before any change; handlers may redirect the target through NewPage
        /// or stop the change through Cancel.
        /// </summary>
        public event EventHandler<BeforePageChangeEventArgs> BeforePageChangeEvent;
        /// <summary>
        /// Raised after the new page is shown and carries its index.
        /// </summary>
        public event EventHandler<AfterPageChangeEventArgs> AfterPageChangeEvent;
        /// <summary>
        /// Raised by the save-close command; if the handler leaves Cancel false, the wizard drops
        /// its current page.
        /// </summary>
        public event EventHandler<SaveCloseWizardEventArgs> SaveCloseWizardEvent;
        public event EventHandler<CancelWizardEventArgs> CancelWizardEvent;
        /// <summary>
        /// Raised after the next button's page change, with the page that is current at that point.
        /// </summary>
        public event EventHandler<NextWizardEventArgs> NextWizardEvent;


        /// <summary>
        /// Reads and writes the template's header text block, so it throws if used before
        /// OnApplyTemplate has found it.
        /// </summary>
        public string Header
        {
            get
            {
                return this.txtWizardHeader.Text;
            }
            set
            {
                this.txtWizardHeader.Text = value;
            }
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(WizardControl), new UIPropertyMetadata(""));
       
        /// <summary>
        /// Read only when a page label is created, so it must be set before AddPage for labels to
        /// become clickable.
        /// </summary>
        public static readonly DependencyProperty StepsCanBeSkippedProperty =
            DependencyProperty.Register("StepsCanBeSkipped", typeof(bool), typeof(WizardControl), new UIPropertyMetadata(false));
            
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
       
        public bool StepsCanBeSkipped
        {
            get { return (bool)GetValue(StepsCanBeSkippedProperty); }
            set { SetValue(StepsCanBeSkippedProperty, value); }
        }

        /// <summary>
        /// Points the default style key at this type so that WPF takes the control template from
        /// the theme resources for WizardControl.
        /// </summary>
        static WizardControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WizardControl), new FrameworkPropertyMetadata(typeof(WizardControl)));
        }

        /// <summary>
        /// Builds a step label: a grid with a blank first column 15 units wide and the wrapped text
        /// in the second column. The text block is named textBlock so SelectPageLabel can find it
        /// again and restyle it; the step style resources must be reachable from this control.
        /// </summary>
        private FrameworkElement CreatePageLabel(string pageLabel)
        {
            Grid stackPanel = new Grid();
            stackPanel.Margin = new Thickness(5d);
            ColumnDefinition column0 = new ColumnDefinition();
            column0.Width = new GridLength(15d);
            ColumnDefinition column1 = new ColumnDefinition();
            stackPanel.ColumnDefinitions.Add(column0);
            stackPanel.ColumnDefinitions.Add(column1);

            TextBlock textBlock = new TextBlock();
            textBlock.Name = "textBlock";
            textBlock.SetValue(Grid.ColumnProperty, 1);
            textBlock.SetValue(Grid.RowProperty, 0);
            textBlock.Text = pageLabel;
            textBlock.TextWrapping = TextWrapping.Wrap;
            textBlock.Style = FindResource("UnselectedWizardStepStyle") as Style;
            stackPanel.Children.Add(textBlock);
            // Labels accept clicks only when skipping was allowed at the moment they were created;
            // changing StepsCanBeSkipped later does not touch existing labels.
            if (this.StepsCanBeSkipped)
            {
                stackPanel.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(LabelNavigate);
            }
            return stackPanel;
        }

        /// <summary>
        /// Turns a clicked label into a page index by its position in pageLabelListStack, which
        /// matches pagelist because AddPage inserts both at the same index.
        /// </summary>
        void LabelNavigate(object sender, MouseButtonEventArgs e)
        {
            Grid stackPanel = sender as Grid;
            int selectedPageIndex = this.pageLabelListStack.Children.IndexOf(stackPanel);
            SelectPage(selectedPageIndex);
        }

        /// <summary>
        /// Page-to-label lookup, used to restyle the label of the page being left or entered.
        /// </summary>
        private Dictionary<IWizardPageControl, FrameworkElement> pageToLabelmap;
        /// <summary>
        /// Pages in step order; SelectPage and all the wizard events work with indexes into this
        /// list.
        /// </summary>
        private List<IWizardPageControl> pagelist;
        /// <summary>
        /// Page shown now; null before the first selection and after a save-close or cancel that no
        /// handler cancelled, in which case IndexOf gives -1.
        /// </summary>
        private IWizardPageControl currentPage;

        private TextBlock txtWizardHeader;
        private Button btnBack;
        private Button btnNext;
        private Button btnSaveClose;
        private Button btnCancel;
        private Panel pageGrid;
        private StackPanel pageLabelListStack;

        private Infrastructure.I18N.IBelridorI18NReaderInstance stringManager;


        /// <summary>
        /// Switches a page's label between the selected and unselected step styles; the page must
        /// have been added, or the dictionary lookup throws.
        /// </summary>
        private void SelectPageLabel(IWizardPageControl page, bool select)
        {
            FrameworkElement panel = this.pageToLabelmap[page];

            TextBlock txtBlock = GetFrameworkElementByName(panel, "textBlock") as TextBlock;
            txtBlock.Style = select ? FindResource("SelectedWizardStepStyle") as Style : FindResource("UnselectedWizardStepStyle") as Style;
        }

        /// <summary>
        /// Builds the arguments from the wanted index and the current index and lets every handler
        /// read and change them. It then writes the possibly changed NewPage back through ref, so
        /// SelectPage moves to the redirected page. It returns true when a handler cancelled.
        /// </summary>
        private bool OnBeforePageChange(ref int newPageIndex)
        {
            BeforePageChangeEventArgs beforePageChangeArgs = new BeforePageChangeEventArgs(newPageIndex, this.pagelist.IndexOf(this.currentPage));
            if (BeforePageChangeEvent != null)
            {
                BeforePageChangeEvent.Invoke(this, beforePageChangeArgs);
            }


            // With no handlers attached, the index comes back unchanged and Cancel stays false.
            newPageIndex = beforePageChangeArgs.NewPage;

            return beforePageChangeArgs.Cancel;
        }

        private void OnAfterPageChange()
        {
            // The next and back commands are told to recheck whether they can run; with no
            // handler attached the method then ends here.
            ((DelegateCommand<object>)this.btnNext.Command).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.btnBack.Command).RaiseCanExecuteChanged();

            if (AfterPageChangeEvent == null)
            {
                return;
            }


            AfterPageChangeEventArgs e = new AfterPageChangeEventArgs(this.pagelist.IndexOf(this.currentPage));
            AfterPageChangeEvent.Invoke(this, e);
        }

        private void OnSaveCloseWizard()
        {
            if (SaveCloseWizardEvent == null)
            {
                return;
            }

            // Shows a wait cursor while the handler runs and restores the earlier cursor
            // afterwards, whether or not the handler cancelled.
            Cursor currentCursor = this.Cursor;
            this.Cursor = Cursors.Wait;

            SaveCloseWizardEventArgs e = new SaveCloseWizardEventArgs(this.pagelist.IndexOf(this.currentPage));
            SaveCloseWizardEvent.Invoke(this, e);

            if (!e.Cancel)
            {
                if (this.currentPage != null)
                    this.SelectPageLabel(this.currentPage, false);
                this.currentPage = null;
            }
            this.Cursor = currentCursor;
        }

        private void OnCancelWizard()
        {
            if (CancelWizardEvent == null)
            {
                return;
            }

            // The handler gets the current index; if it leaves Cancel false, the wizard forgets
            // its current page.
            CancelWizardEventArgs e = new CancelWizardEventArgs(this.pagelist.IndexOf(this.currentPage));
            CancelWizardEvent.Invoke(this, e);

            if (!e.Cancel)
            {
                this.currentPage = null;
            }
        }

        private void OnNextWizard()
        {
            if (NextWizardEvent == null)
            {
                return;
            }


            // Looks the page up through its own index, so this is the current page itself; it runs
            // after the move, so it is the page just reached.
            NextWizardEventArgs e = new NextWizardEventArgs(this.pagelist[this.pagelist.IndexOf(this.currentPage)]);
            NextWizardEvent.Invoke(this, e);
        }

        /// <summary>
        /// Searches the visual tree depth first for a descendant with the given Name, going through
        /// a non-matching child's subtree before that child's next sibling. It returns null when
        /// nothing matches or when the element has no visual children.
        /// </summary>
        private FrameworkElement GetFrameworkElementByName(FrameworkElement referenceElement, string childName)
        {
            FrameworkElement child = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
            {
                child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (child != null && child.Name == childName)
                    break;
                else if (child != null)
                {
                    child = GetFrameworkElementByName(child, childName);
                    if (child != null)
                        break;
                }
            }
            return child;
        }

        /// <summary>
        /// Finds the named template parts, then wires next and back to delegate commands whose
        /// can-execute checks read the current index. Save-close and cancel are wired to the shared
        /// routed commands, which this control's command bindings handle.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Log.LogInformation("Template gets applied successfully on wizard control.");

            this.txtWizardHeader = GetFrameworkElementByName(this, "txtWizardHeader") as TextBlock;
            this.btnBack = GetFrameworkElementByName(this, "btnBack") as Button;
            this.btnNext = GetFrameworkElementByName(this, "btnNext") as Button;
            this.btnSaveClose = GetFrameworkElementByName(this, "btnSaveClose") as Button;
            this.btnCancel = GetFrameworkElementByName(this, "btnCancel") as Button;
            this.pageGrid = GetFrameworkElementByName(this, "pageGrid") as Panel;
            this.pageLabelListStack = GetFrameworkElementByName(this, "pageLabelListStack") as StackPanel;

            if ( this.txtWizardHeader == null || this.btnBack == null || this.btnNext == null || this.btnSaveClose == null || this.btnCancel == null || this.pageGrid == null || this.pageLabelListStack == null)
            {
                Log.LogInformation("Visual tree of wizard control is not build yet.");
            }

            this.btnNext.Command = new DelegateCommand<object>(this.btnNextClickCommand_Executed, this.btnNextClickCommand_CanExecute);
            this.btnBack.Command = new DelegateCommand<object>(this.btnBackClickCommand_Executed, this.btnBackClickCommand_CanExecute);
            this.btnSaveClose.Command = WizardCustomCommands.btnSaveCloseClickCommand;
            this.btnCancel.Command = WizardCustomCommands.btnCancelClickCommand;

            // The buttons live inside this control's template, so their routed commands bubble up
            // to these bindings on the control.
            this.CommandBindings.Add(new CommandBinding(WizardCustomCommands.btnSaveCloseClickCommand, this.btnSaveCloseCommand_Executed));
            this.CommandBindings.Add(new CommandBinding(WizardCustomCommands.btnCancelClickCommand, this.btnCancelCommand_Executed, this.btnCancelClickCommand_CanExecute));
            
        }

        /// <summary>
        /// Moves to the page at pageIndex, in this order: a request for the page already shown
        /// returns before any handler is asked; handlers may then cancel or redirect; the final
        /// index is range-checked, and the message gives 0 and the page count as bounds; a redirect
        /// onto the current page also ends quietly. Otherwise the old page is hidden and its label
        /// unselected, the new page shown and its label selected, and AfterPageChangeEvent raised.
        /// Example: with three pages and page 0 current, SelectPage(2) with no handlers hides page
        /// 0, shows page 2 and reports 2.
        /// </summary>
        public void SelectPage(int pageIndex)
        {
            if (this.pagelist[pageIndex] == this.currentPage)
                return;
            if (OnBeforePageChange(ref pageIndex))
                return;
            if (pageIndex < 0 || pageIndex >= this.pagelist.Count)
            {
                throw new ArgumentOutOfRangeException(stringManager.GetExceptionString(I18NStringKey.AelIndexOutOfRange, new object[] { 0, this.pagelist.Count }));
            }
            if (this.pagelist.IndexOf(this.currentPage) == pageIndex)
                return;

            if (this.currentPage != null)
            {
                this.SelectPageLabel(this.currentPage, false);
                ((UIElement)this.currentPage).Visibility = Visibility.Collapsed;
            }
            ((UIElement)this.pagelist[pageIndex]).Visibility = Visibility.Visible;
            this.currentPage = this.pagelist[pageIndex];
            this.SelectPageLabel(this.currentPage, true);
            OnAfterPageChange();
        }

        /// <summary>
        /// Adds a page at a step position; the page must be a UserControl, because it is cast to
        /// one. It starts collapsed, aligned top-left and bound to the page panel's actual width
        /// and height, so it fills that panel. The page is appended to the panel's children, while
        /// its label and its pagelist entry are inserted at index, which keeps label order and step
        /// order aligned. An index above the current page count makes the insert throw.
        /// </summary>
        public void AddPage(IWizardPageControl page, int index, string pageLabel)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page", stringManager.GetExceptionString(I18NStringKey.AelPageCannotBeNull));
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index", stringManager.GetExceptionString(I18NStringKey.AelIndexMustBeZeroOrMore));
            }
            UserControl userControl = (UserControl)page;
            userControl.Visibility = Visibility.Collapsed;
            userControl.HorizontalAlignment = HorizontalAlignment.Left;
            userControl.VerticalAlignment = VerticalAlignment.Top;
            System.Windows.Data.Binding bind = new System.Windows.Data.Binding("ActualHeight");
            bind.Source = this.pageGrid;
            userControl.SetBinding(UserControl.HeightProperty,bind);
            System.Windows.Data.Binding bind1 = new System.Windows.Data.Binding("ActualWidth");
            bind1.Source = this.pageGrid;
            userControl.SetBinding(UserControl.WidthProperty, bind1);
            this.pageGrid.Children.Add((UIElement)page);
            FrameworkElement stkPanel = this.CreatePageLabel(pageLabel);
            this.pageLabelListStack.Children.Insert(index, stkPanel);
            this.pageToLabelmap.Add(page, stkPanel);
            this.pagelist.Insert(index, page);
            page.ParentWizard = this;
        }

        /// <summary>
        /// Takes the page out of the page panel, the label lookup and the step list, and detaches
        /// it from this wizard.
        /// </summary>
        public void RemovePage(IWizardPageControl page)
        {
            this.pageGrid.Children.Remove((UIElement)page);
            FrameworkElement label;
            if (this.pageToLabelmap.TryGetValue(page, out label))
                this.pageLabelListStack.Children.Remove(label);
            this.pageToLabelmap.Remove(page);
            this.pagelist.Remove(page);
            page.ParentWizard = null;
        }

        /// <summary>
        /// WizardButton is a set of flags, so one call can switch several buttons: Back | Next
        /// changes both, while SaveClose and Cancel stay as they are.
        /// </summary>
        public void EnableButton(WizardButton button, bool enable)
        {
            if ((button & WizardButton.Back) > 0)
            {
                this.btnBack.IsEnabled = enable;
            }

            if ((button & WizardButton.Next) > 0)
            {
                this.btnNext.IsEnabled = enable;
            }

            if ((button & WizardButton.SaveClose) > 0)
            {
                this.btnSaveClose.IsEnabled = enable;
            }

            if ((button & WizardButton.Cancel) > 0)
            {
                this.btnCancel.IsEnabled = enable;
            }
        }

        /// <summary>
        /// Only save-close and cancel can be hidden. Any value that contains Back or Next throws
        /// before any visibility changes, so Back | Cancel hides nothing.
        /// </summary>
        public void ShowButton(WizardButton button, bool show)
        {
            Visibility visible = Visibility.Collapsed;
            if (show) { visible = Visibility.Visible; }

            if ((button & WizardButton.Back) > 0)
            {
                throw new BelridorException(I18NStringKey.AelBackButtonCannotBeHidden);
            }

            if ((button & WizardButton.Next) > 0)
            {
                throw new BelridorException(I18NStringKey.AelNextButtonCannotBeHidden);
            }

            if ((button & WizardButton.SaveClose) > 0)
            {
                this.btnSaveClose.Visibility = visible;
            }

            if ((button & WizardButton.Cancel) > 0)
            {
                this.btnCancel.Visibility = visible;
            }
        }
        
        /// <summary>
        /// Next can run while the current page comes before the last one: with three pages, indexes
        /// 0 and 1 allow it and index 2 does not.
        /// </summary>
        private bool btnNextClickCommand_CanExecute(object parameter)
        {
            return this.pagelist.IndexOf(this.currentPage) < this.pagelist.Count - 1;
        }

        /// <summary>
        /// Back can run from index 1 onward; at index 0, or with no current page (-1), it cannot.
        /// </summary>
        private bool btnBackClickCommand_CanExecute(object parameter)
        {
            return this.pagelist.IndexOf(this.currentPage) > 0;
        }

        /// <summary>
        /// Cancel can always run.
        /// </summary>
        private void btnCancelClickCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Moves one step forward, then raises NextWizardEvent. If a BeforePageChangeEvent handler
        /// cancels the move, the event still fires, with the unchanged current page.
        /// </summary>
        private void btnNextClickCommand_Executed(object parameter)
        {
            SelectPage(this.pagelist.IndexOf(this.currentPage) + 1);
            OnNextWizard();
        }

        private void btnBackClickCommand_Executed(object parameter)
        {
            SelectPage(this.pagelist.IndexOf(this.currentPage) - 1);
        }

        private void btnSaveCloseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OnSaveCloseWizard();
        }

        private void btnCancelCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            OnCancelWizard();
        }

        /// <summary>
        /// Logger shared by all instances of this type, supplied by BelridorLogging.
        /// </summary>
        private static ILogger<WizardControl> Log
        {
            get
            {
                return BelridorLogging<WizardControl>.Log;
            }
        }

        /// <summary>
        /// Each value is its own bit so values can be combined with |; EnableButton and ShowButton
        /// test every bit separately.
        /// </summary>
        public enum WizardButton
        {
            Back = 0x1,
            Next = 0x2,
            SaveClose = 0x4,
            Cancel = 0x8

        }
    }
}
