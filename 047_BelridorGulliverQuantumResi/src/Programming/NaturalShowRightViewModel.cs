/*
 * Keeps the side panel in step with the daylight show chosen elsewhere: it listens for select and
 * deselect events of a show in the natural-show programming context, exposes that show's project
 * curve guides, and tracks one selected curve guide across two lists. Choosing a guide in either
 * the project list or the override list clears the other and publishes deselect and select events
 * so other views follow. Commands bound from the view toggle a guide's auto vibrancy, delete a
 * guide, or open a modeless assignment popup.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NaturalShowRightViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// Show whose guides the panel lists. It is set only by the selection event handlers and is
        /// null when no show is selected.
        /// </summary>
        private NaturalShowModelView selectedNaturalShow;
        /// <summary>
        /// Guide selected in the project list. Once either selection setter runs with a non-null
        /// value, at most one of this field and the override field is non-null.
        /// </summary>
        private NaturalShowCurveGuideModelView selectedNaturalShowProjectCurveGuide;
        /// <summary>
        /// Guide selected in the override list, the counterpart of the project selection above.
        /// </summary>
        private NaturalShowCurveGuideModelView selectedNaturalShowOverrideCurveGuide;
        #endregion

        #region Public Properties
        /// <summary>
        /// Bound per guide row. The parameter is the guide whose auto vibrancy flips, and a null
        /// parameter does nothing.
        /// </summary>
        public ICommand ToggleAutoVibrancyCommand
        {
            get;
            private set;
        }
        public ICommand DeleteCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// The command parameter is ignored and the assignment popup always opens.
        /// </summary>
        public ICommand OpenAssignmentPopupCommand
        {
            get;
            private set;
        }

        public NaturalShowModelView SelectedNaturalShow
        {
            get
            {
                return selectedNaturalShow;
            }
            // The setter is private because only the event handlers set it. It also raises a
            // change for NaturalShowCurveGuidesForProject so bound lists re-read the filtered
            // guides of the new show.
            private set
            {
                if (selectedNaturalShow != value)
                {
                    selectedNaturalShow = value;
                    RaisePropertyChangedEvent("SelectedNaturalShow");
                    RaisePropertyChangedEvent("NaturalShowCurveGuidesForProject");
                }
            }
        }

        /// <summary>
        /// Rebuilt into a new list on every read, so the view refreshes it only when a change
        /// notification names it. It is an empty list when no show is selected.
        /// </summary>
        public List<NaturalShowCurveGuideModelView> NaturalShowCurveGuidesForProject => GetProjectNaturalShowCurveGuides();

        public NaturalShowCurveGuideModelView SelectedNaturalShowProjectCurveGuide
        {
            get
            {
                return selectedNaturalShowProjectCurveGuide;
            }
            set
            {
                // The equality check stops repeated events when the view sets the same guide
                // again.
                if (selectedNaturalShowProjectCurveGuide != value)
                {
                    // The deselect for the old guide is published before the field changes, so
                    // listeners see the old guide leave before the new one arrives. Setting null
                    // publishes only this deselect.
                    if (selectedNaturalShowProjectCurveGuide != null)
                    {
                        var deselectCurveGuideParameter = new UIEventArgs(UIContext, selectedNaturalShowProjectCurveGuide);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(deselectCurveGuideParameter);
                    }
                    selectedNaturalShowProjectCurveGuide = value;
                    if (value != null)
                    {
                        // Selection is exclusive across the two lists. The override field is
                        // cleared directly, not through its setter, so only its property change is
                        // raised and no deselect event is published for it.
                        selectedNaturalShowOverrideCurveGuide = null;
                        RaisePropertyChangedEvent("SelectedNaturalShowOverrideCurveGuide");
                        UIEventArgs selectCurveGuideParameter = new(UIContext, selectedNaturalShowProjectCurveGuide);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectCurveGuideParameter);
                    }
                    RaisePropertyChangedEvent("SelectedNaturalShowProjectCurveGuide");
                }
            }
        }

        public NaturalShowCurveGuideModelView SelectedNaturalShowOverrideCurveGuide
        {
            get
            {
                return selectedNaturalShowOverrideCurveGuide;
            }
            set
            {
                if (selectedNaturalShowOverrideCurveGuide != value)
                {
                    if (selectedNaturalShowOverrideCurveGuide != null)
                    {
                        var deselectCurveGuideParameter = new UIEventArgs(UIContext, selectedNaturalShowOverrideCurveGuide);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(deselectCurveGuideParameter);
                    }
                    selectedNaturalShowOverrideCurveGuide = value;
                    if (value != null)
                    {
                        // Mirror of the project setter: selecting an override guide clears the
                        // project selection the same way.
                        selectedNaturalShowProjectCurveGuide = null;
                        RaisePropertyChangedEvent("SelectedNaturalShowProjectCurveGuide");
                        UIEventArgs selectCurveGuideParameter = new(UIContext, selectedNaturalShowOverrideCurveGuide);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectCurveGuideParameter);
                    }
                    RaisePropertyChangedEvent("SelectedNaturalShowOverrideCurveGuide");
                }
            }
        }
        #endregion

        #region Protected Methods

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The type test skips events whose data is a curve guide, such as those the setters
            // above publish, so only shows reach the handlers.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnNaturalShowSelected,
                args => (QuantumResiUIContext)args.UIContext == QuantumResiUIContext.NaturalShowProgramming && args.Data is NaturalShowModelView);
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnNaturalShowDeSelected,
                args => (QuantumResiUIContext)args.UIContext == QuantumResiUIContext.NaturalShowProgramming && args.Data is NaturalShowModelView);
        }
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ToggleAutoVibrancyCommand = new DelegateCommand<NaturalShowCurveGuideModelView>(ToggleAutoVibrancy);
            DeleteCommand = new DelegateCommand<NaturalShowCurveGuideModelView>(Delete);
            OpenAssignmentPopupCommand = new DelegateCommand<object>(OpenAssignmentPopup);
        }
        #endregion

        #region Private Methods

        private void OnNaturalShowSelected(UIEventArgs uiEventArgs)
        {
            // The subscription filter ensures Data is a NaturalShowModelView, so this cast matches
            // what was tested.
            SelectedNaturalShow = (NaturalShowModelView)uiEventArgs.Data;
        }

        private void OnNaturalShowDeSelected(UIEventArgs obj)
        {
            // Any show deselection in this context clears the panel, whichever show it names.
            SelectedNaturalShow = null;
        }

        private List<NaturalShowCurveGuideModelView> GetProjectNaturalShowCurveGuides()
        {
            // Keeps only guides flagged for the project. For example, a show with three guides,
            // one of them flagged, yields a one-item list.
            return SelectedNaturalShow != null ? SelectedNaturalShow.NaturalShowCurveGuideModelViewCollection.Where(ncg =>  ncg.IsCurveGuideForProject).ToList() 
                : new List<NaturalShowCurveGuideModelView>();
        }

        private void ToggleAutoVibrancy(NaturalShowCurveGuideModelView curveGuide)
        {
            if (curveGuide != null)
            {
                curveGuide.AutoVibrancy = !curveGuide.AutoVibrancy;
            }
        }

        private void OpenAssignmentPopup(object obj)
        {
            // The popup title is read from the language manager by its I18N key.
            DialogHandle dialogHandle = PrepareDialog("NaturalShowCurveGuideAssignPopup");
            ShowViewAsModelessDialog(dialogHandle, languageManager.GetString(I18NStringKey.CurveGuideCloneAssignmentWindowTitle));
        }


        private void Delete(NaturalShowCurveGuideModelView naturalShowCurveGuide)
        {
            if (naturalShowCurveGuide != null)
            {
                naturalShowCurveGuide.Delete();
            }
        }
        #endregion
    }

}
