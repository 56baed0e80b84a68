/*
 * Models the wizard's page list and navigation. PageInfo pairs a display name with a view name and
 * tracks a NotVisited, Visiting or Visited state, with change notification. WizardViewModel drives
 * everything through CurrentPageIndex: a move marks the old page Visited and the new page
 * Visiting, then calls SetPage. SetPage publishes WizardPageSelected and refreshes the navigation
 * commands. Cancel and Finish only publish the ProjectWizardReset and WizardFinished messages.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;


namespace Belridor.Gulliver.QuantumResi.Common.Wizard
{
    public enum PageState
    {
        NotVisited,
        Visiting,
        Visited,
    }

    public class PageInfo : INotifyPropertyChanged
    {
        public PageInfo(string displayName, string viewName)
        {
            DisplayName = displayName;
            ViewName = viewName;
        }

        public string DisplayName { get; private set; }
        public string ViewName { get; private set; }

        private PageState pageState = PageState.NotVisited;
        public PageState PageState
        {
            get { return pageState; }
            set
            {
                // Notifies only on a real change, so setting the same state again raises nothing.
                if (value != pageState)
                {
                    pageState = value;
                    OnPropertyChanged("PageState");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class WizardViewModel : ViewModelBase
    {
        /// <summary>
        /// Defaults to 0, but no page is marked Visiting and SetPage does not run until the index
        /// actually changes, because the setter ignores an unchanged value.
        /// </summary>
        private int currentPageIndex;

        public int CurrentPageIndex
        {
            get { return currentPageIndex; }
            set
            {
                if (currentPageIndex != value)
                {
                    // The old page is found through CurrentPageIndex, so it is updated before the
                    // field changes, and only a page still Visiting becomes Visited. Example:
                    // moving from 1 to 2 marks page 1 Visited, then page 2 Visiting.
                    if (currentPageIndex >= 0)
                    {
                        if (Pages?[CurrentPageIndex].PageState == PageState.Visiting)
                            Pages[CurrentPageIndex].PageState = PageState.Visited;
                    }
                    currentPageIndex = value;
                    OnPropertyChanged("CurrentPageIndex");

                    // A negative index leaves no page active and does not call SetPage.
                    if (CurrentPageIndex >= 0 && Pages != null)
                    {
                        Pages[CurrentPageIndex].PageState = PageState.Visiting;
                        SetPage(Pages[CurrentPageIndex]);
                    }
                }
            }
        }

        private IList<PageInfo> pages;
        public IList<PageInfo> Pages
        {
            get { return pages; }
            set
            {
                // Replacing the list raises no notification and does not reset CurrentPageIndex or
                // any page states.
                if (value != pages)
                    pages = value;
            }
        }

        public ICommand CancelCommand { get; private set; }
        public ICommand FinishCommand { get; private set; }
        public ICommand MovePreviousCommand { get; private set; }
        public ICommand MoveNextCommand { get; private set; }

        protected virtual void Cancel(object parameter)
        {
            UICommunicationEventArgs eventArgs4 = new UICommunicationEventArgs(this.UIContext, UICommunicationType.ProjectWizardReset);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs4);
        }

        protected virtual bool CanExecuteFinish(object parameter)
        {
            return true;
        }

        protected virtual void Finish(object parameter)
        {
            UICommunicationEventArgs args = new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.WizardFinished);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        protected virtual bool CanMoveToPreviousPage(object sender)
        {
            if (currentPageIndex > 0)
                return true;

            return false;
        }

        protected virtual void MoveToPreviousPage(object parameter)
        {
            CurrentPageIndex--;
        }

        protected virtual bool CanMoveToNextPage(object sender)
        {
            // With 4 pages, indexes 0 to 2 enable Next and index 3 disables it.
            if (currentPageIndex < Pages.Count-1)
                return true;

            return false;
        }

        protected virtual void MoveToNextPage(object parameter)
        {
            CurrentPageIndex++;
            // A forward move also raises a Pages change so that bindings on Pages re-evaluate; a
            // backward move raises none.
            OnPropertyChanged("Pages");
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.CancelCommand = new DelegateCommand<object>(Cancel, CanCancel);
            this.FinishCommand = new DelegateCommand<object>(Finish, CanExecuteFinish);
            this.MovePreviousCommand = new DelegateCommand<object>(MoveToPreviousPage, CanMoveToPreviousPage);
            this.MoveNextCommand = new DelegateCommand<object>(MoveToNextPage, CanMoveToNextPage);

        }

        protected virtual bool CanCancel(object parameter)
        {
            return true;
        }

        protected virtual void SetPage(PageInfo page)
        {
            // Publishes the selected page first, then refreshes CanExecute for Back, Finish and
            // Next so the buttons match the new index.
            UICommunicationEventArgs eventArgs = new UICommunicationEventArgs(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.WizardPageSelected, page);
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            (this.MovePreviousCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
            (this.FinishCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
            (this.MoveNextCommand as DelegateCommand<object>)?.RaiseCanExecuteChanged();
        }
    }
}
