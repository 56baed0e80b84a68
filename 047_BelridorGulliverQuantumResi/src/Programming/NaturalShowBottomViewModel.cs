/*
 * Drives the Natural Show bottom graph. It listens for curve guides being selected or deselected
 * in the NaturalShowProgramming context and holds the current one. While a guide is held, it
 * listens to property changes on that guide and on each step of its parent show, and asks
 * NaturalShowGraphDataProvider to rebuild points for the axis each change affects. Changing the
 * guide always unsubscribes the old one before storing and subscribing the new one, because
 * unsubscribing reaches the steps through the guide still held. It also exposes the astronomic day
 * type and, for that day, the date and the sunrise and sunset times from the project's astronomic
 * properties.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NaturalShowBottomViewModel : ViewModelBase
    {
        #region methods

        /// <summary>
        /// Subscribe to Object Selection changed event 
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnNaturalShowCurveGuideSelected,
                   (args => args.UIContext == QuantumResiUIContext.NaturalShowProgramming && args.Data is NaturalShowCurveGuideModelView)
                );
            // Any deselected curve guide clears the selection, whichever guide was held.
            this.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnNaturalShowCurveGuideDeSelected,
                   (args => args.UIContext == QuantumResiUIContext.NaturalShowProgramming && args.Data is NaturalShowCurveGuideModelView)
                );
        }

        protected override void OnDispose()
        {
            // Unsubscribe from any model property changes
            UnsubscribeToSelectedCurveGuidePropertyChanged();
            base.OnDispose();
        }

        private void OnNaturalShowCurveGuideSelected(UIEventArgs uiEventArgs)
        {
            SelectedNaturalShowCurveGuide = (NaturalShowCurveGuideModelView)uiEventArgs.Data;
        }

        private void OnNaturalShowCurveGuideDeSelected(UIEventArgs uiEventArgs)
        {
            SelectedNaturalShowCurveGuide = null;
        }
        private void PopulateNaturalShowGraphPoints()
        {
            // With no guide held, nothing is rebuilt and the provider keeps its previous points.
            if (SelectedNaturalShowCurveGuide != null)
            {
                // Only the Time axis is rebuilt here; the Intensity and CCT axes are rebuilt only
                // from guide property changes.
                NaturalShowGraphDataProvider.PopulateStepsPointsForAxis(NaturalShowGraphAxisType.Time, SelectedNaturalShowCurveGuide);
                OnPropertyChanged("CCTToShowInGraph");
            }
        }
        private double DefaultCCTToShowInGraph = 7000.0;
        //Show higher end color tuning value if maxCCT value is higher than the default value, 
        // so that graph line will not go above the plot area
        public double CCTToShowInGraph => SelectedNaturalShowCurveGuide != null && (SelectedNaturalShowCurveGuide.MaxCCT > DefaultCCTToShowInGraph) ? 10000.0 : DefaultCCTToShowInGraph;

        private void NaturalShowStep_PropertyChanged(PropertyChangeEventArgs e)
        {
            switch (e.Value.PropertyName)
            {
                case "TimeInMinutes":
                     PopulateNaturalShowGraphPoints();
                     break;
                case "IsDeleted":
                    // Only the deleted step's listener is removed, and the graph is not rebuilt
                    // for the deletion.
                    RemovePropertyChangeListener(e.Sender as INotifyPropertyChanged, NaturalShowStep_PropertyChanged);
                    break;
                default:
                    break;
            }
        }
        private void SelectedNaturalShowCurveGuide_PropertyChanged(PropertyChangeEventArgs e)
        {
            switch (e.Value.PropertyName)
            {
                case "MinIntensity":
                case "MaxIntensity":
                    {
                        // Intensity changes do not raise CCTToShowInGraph, because that value
                        // depends only on MaxCCT.
                        NaturalShowGraphDataProvider.PopulateStepsPointsForAxis(NaturalShowGraphAxisType.Intensity, SelectedNaturalShowCurveGuide);
                        break;
                    }
                case "MinCCT":
                case "MaxCCT":
                    NaturalShowGraphDataProvider.PopulateStepsPointsForAxis(NaturalShowGraphAxisType.CCT, SelectedNaturalShowCurveGuide);
                    // The axis top may cross the 7000 threshold when MaxCCT changes, so the
                    // binding is told to re-read it.
                    OnPropertyChanged("CCTToShowInGraph");
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Subscribe to the curve guide changes and also to the step changes
        /// </summary>
        private void SubscribeToSelectedCurveGuidePropertyChanged()
        {
            if (SelectedNaturalShowCurveGuide != null)
            {
                AddPropertyChangeListener(SelectedNaturalShowCurveGuide, SelectedNaturalShowCurveGuide_PropertyChanged);
                if (ParentNaturalShow != null)
                {
                    // Only the steps in the collection at this moment are subscribed; the
                    // collection is walked nowhere else while this guide stays selected.
                    foreach (NaturalShowStepModelView step in ParentNaturalShow.NaturalShowStepModelViewCollection)
                    {
                        AddPropertyChangeListener(step, NaturalShowStep_PropertyChanged);
                    }
                }
            }
        }
        /// <summary>
        /// Unsubscribe the curve guide changes and also to the step changes
        /// </summary>
        private void UnsubscribeToSelectedCurveGuidePropertyChanged()
        {
            if (SelectedNaturalShowCurveGuide != null)
            {
                RemovePropertyChangeListener(SelectedNaturalShowCurveGuide, SelectedNaturalShowCurveGuide_PropertyChanged);
                if (ParentNaturalShow != null)
                {
                    // The steps are found through the guide still held, so this must run before
                    // the backing field changes.
                    foreach (NaturalShowStepModelView step in ParentNaturalShow.NaturalShowStepModelViewCollection)
                    {
                        RemovePropertyChangeListener(step, NaturalShowStep_PropertyChanged);
                    }
                }
            }
        }
        #endregion methods

        #region NaturalShowGraph

        private NaturalShowGraphDataProvider naturalShowGraphDataProvider;

        public NaturalShowGraphDataProvider NaturalShowGraphDataProvider
        {
            get
            {
                // The provider is created on first access and then reused for the life of the view
                // model.
                if (naturalShowGraphDataProvider == null)
                {
                    naturalShowGraphDataProvider = new NaturalShowGraphDataProvider();
                }
                return naturalShowGraphDataProvider;
            }
        }

        #endregion


        private NaturalShowCurveGuideModelView selectedNaturalShowCurveGuide;

        public NaturalShowCurveGuideModelView SelectedNaturalShowCurveGuide
        {
            get => selectedNaturalShowCurveGuide;
            set
            {
                if (selectedNaturalShowCurveGuide != value)
                {
                    UnsubscribeToSelectedCurveGuidePropertyChanged();
                    selectedNaturalShowCurveGuide = value;
                    // If the new value is null, the subscribe call does nothing, and
                    // PopulateNaturalShowGraphPoints leaves the graph points unchanged.
                    SubscribeToSelectedCurveGuidePropertyChanged();
                    PopulateNaturalShowGraphPoints();
                    OnPropertyChanged(nameof(SelectedNaturalShowCurveGuide));
                }
            }
        }
        public NaturalShowModelView ParentNaturalShow
        {
            get
            {
                if (SelectedNaturalShowCurveGuide == null)
                {
                    return null;
                }
                // Derived on every read from the held guide, so it changes whenever the selection
                // does and is null when nothing is selected.
                return SelectedNaturalShowCurveGuide.ParentNaturalShow;
            }
        }

        public AstronomicDaysType SelectedAstronomicDayType
        {
            // SelectedAstronomicDayType is read from the type, not from ParentNaturalShow, so the
            // value is shared by every place that uses
            // NaturalShowModelView.SelectedAstronomicDayType.
            get => NaturalShowModelView.SelectedAstronomicDayType;
            set
            {
                if (SelectedAstronomicDayType != value)
                {
                    NaturalShowModelView.SelectedAstronomicDayType = value;
                    // Only the Time axis is rebuilt for the new day. The notifications after it
                    // make bindings re-read the guide, the date and the sunrise and sunset values,
                    // which all depend on the day type.
                    PopulateNaturalShowGraphPoints();
                    OnPropertyChanged(nameof(SelectedAstronomicDayType));
                    OnPropertyChanged(nameof(SelectedNaturalShowCurveGuide));
                    OnPropertyChanged(nameof(Date));
                    OnPropertyChanged(nameof(SunriseTime));
                    OnPropertyChanged(nameof(SunsetTime));
                }
            }
        }

        public int SunriseTime => Singleton<ProjectAstronomicProperties>.Instance.GetSunriseTime(SelectedAstronomicDayType);
        public int SunsetTime => Singleton<ProjectAstronomicProperties>.Instance.GetSunsetTime(SelectedAstronomicDayType);

        /// <summary>
        /// Recomputed on each read for the current day type and formatted with the MM/dd/yyyy
        /// pattern.
        /// </summary>
        public string Date => Singleton<ProjectAstronomicProperties>.Instance.GetDate(SelectedAstronomicDayType).ToString("MM/dd/yyyy");
    }
}
