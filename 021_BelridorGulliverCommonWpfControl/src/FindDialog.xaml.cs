/*
 * A find window for an ISearchable view: the first Find press calls BeginSearch with the typed
 * text and then FindNext, later presses only call FindNext, and editing the text starts over. A
 * message box reports when BeginSearch refuses the text, when the first FindNext finds nothing, or
 * when a later one runs out of matches. A static list keeps at most one dialog open, because each
 * new dialog closes the ones already listed before adding itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.CommonWpfControls
{
    // Interaction logic for FindDialog.xaml
    public partial class FindDialog : Window
    {
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        private ISearchable ownerView;

        I18NStringKey formTitleStringKey;

        /// <summary>
        /// Shared by all instances; after a constructor finishes it holds only the new dialog, and
        /// a dialog leaves it when it closes on its own.
        /// </summary>
        static List<FindDialog> openFindDialogs = new List<FindDialog>();

        /// <summary>
        /// False until the first FindNext after BeginSearch succeeds; while true, Find skips
        /// BeginSearch and continues from the previous match.
        /// </summary>
        bool currentlyInSearch = false;

        /// <summary>
        /// Set while the constructor closes older dialogs so their Closing handlers leave the list
        /// alone, since removing from openFindDialogs inside the foreach would throw
        /// InvalidOperationException.
        /// </summary>
        static bool currentlyClearingOpenDialogs = false;

        public FindDialog()
        {
            InitializeComponent();
        }

        public FindDialog(I18NStringKey formTitleStringKey, ISearchable ownerView)
        {
            InitializeComponent();

            Topmost = true;

            this.ownerView = ownerView;
            this.formTitleStringKey = formTitleStringKey;

            LoadStrings();

            currentlyInSearch = false;

            // With AcceptsReturn the text box receives Enter, and its PreviewKeyDown handler then
            // moves focus to the Find button instead of starting a search.
            textBoxFindText.AcceptsReturn = true;
            textBoxFindText.Focus();

            if (openFindDialogs.Count > 0)
            {
                currentlyClearingOpenDialogs = true;

                foreach (FindDialog d in openFindDialogs)
                {
                    try
                    {
                        d.Close();
                    }
                    catch
                    {
                        // ignore all errors from this
                    }
                }

                currentlyClearingOpenDialogs = false;

                openFindDialogs.Clear();
            }

            openFindDialogs.Add(this);

            // Subscribed after the clearing loop, so only this dialog's own later close removes it
            // from the list.
            Closing += new System.ComponentModel.CancelEventHandler(FindDialog_Closing);
        }

        private void LoadStrings()
        {
            Title = stringManager.GetString(formTitleStringKey);
            textFindText.Text = stringManager.GetString(I18NStringKey.AbbrevFind);
            buttonStart.Content = stringManager.GetString(I18NStringKey.Find);
            buttonCancel.Content = stringManager.GetString(I18NStringKey.Cancel);
        }

        /// <summary>
        /// True means at least one earlier FindNext succeeded, and false means the very first one
        /// failed; either way the next Find press starts a new search.
        /// </summary>
        private void SearchComplete(bool matchesFound)
        {
            currentlyInSearch = false;

            if (matchesFound)
            {
                MessageBox.Show(stringManager.GetString(I18NStringKey.SearchComplete), stringManager.GetString(I18NStringKey.FindInProgress));
            }
            else
            {
                MessageBox.Show(stringManager.GetString(I18NStringKey.NoitemsFoundInProject), stringManager.GetString(I18NStringKey.FindInProgress));
            }
        }

        /// <summary>
        /// Example: typing lamp and pressing Find calls BeginSearch("lamp"); if FindNext succeeds
        /// the flag is set, and each later press calls FindNext until it returns false, which
        /// reports completion and puts focus back in the text box.
        /// </summary>
        private void Search()
        {
            if (!currentlyInSearch)
            {
                if (ownerView.BeginSearch(textBoxFindText.Text))
                {
                    if (!ownerView.FindNext())
                    {
                        SearchComplete(matchesFound: false);
                    }
                    else
                    {
                        currentlyInSearch = true;
                    }
                }
                else
                {
                    MessageBox.Show(stringManager.GetString(I18NStringKey.SearchFailed), stringManager.GetString(I18NStringKey.FindInProgress));
                }
            }
            else
            {
                if (!ownerView.FindNext())
                {
                    SearchComplete(matchesFound: true);

                    textBoxFindText.Focus();
                }
            }
        }

        /// <summary>
        /// Swaps the background to light blue and back twice, with 100 ms non-blocking delays on the
        /// calling thread, ends on the original brush and returns focus to the text box.
        /// </summary>
        public async void FlashForm()
        {
            System.Windows.Media.Brush currentBackgroundColor = Background;

            Background = System.Windows.Media.Brushes.LightBlue;
            InvalidateVisual();
            await System.Threading.Tasks.Task.Delay(100);
            Background = currentBackgroundColor;
            InvalidateVisual();
            await System.Threading.Tasks.Task.Delay(100);
            Background = System.Windows.Media.Brushes.LightBlue;
            InvalidateVisual();
            await System.Threading.Tasks.Task.Delay(100);
            Background = currentBackgroundColor;
            InvalidateVisual();

            textBoxFindText.Focus();
        }

        private void buttonStart_Click(object sender, RoutedEventArgs e)
        {
            Search();
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void textBoxFindText_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                buttonStart.Focus();
            }
        }

        /// <summary>
        /// Any edit drops the current search, so the next Find calls BeginSearch with the new text.
        /// </summary>
        private void textBoxFindText_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            currentlyInSearch = false;
        }

        private void FindDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!currentlyClearingOpenDialogs)
            {
                if (openFindDialogs.Contains(this))
                {
                    openFindDialogs.Remove(this);
                }
            }
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Close the window when Escape is pressed
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                Close();
            }
        }
    }

}
