/*
 * Holds state shared across the shade programming screens in a single instance, and raises
 * PropertyChanged on each change so bound views refresh. The two shade counts are stored in this
 * object. ShadeAlignmentType reads and writes straight through to the project's
 * HyperionInfoModelView, so it always reflects the model. Setting SelectedTab also publishes a UI
 * communication event carrying the new tab. Dispose detaches every listener and calls the
 * Singleton base's Cleanup.
 */
using System;
using System.ComponentModel;
using System.Runtime;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
    public sealed class ProgrammingHyperionCommonData : Singleton<ProgrammingHyperionCommonData>, INotifyPropertyChanged, IDisposable
    {
        #region Member Variables

        private bool isDisposed = false;
        private int countOfParticipatingShades = 0;
        private int countOfParticipatingShadesWithSensor = 0;

        #endregion

        #region Properties
        
         /// <summary>
         /// Both count setters raise PropertyChanged on every assignment, even when the value does
         /// not change.
         /// </summary>
         public int CountOfParticipatingShades
        {
            get
            {
                return countOfParticipatingShades;
            }
            set
            {
                countOfParticipatingShades = value;

                OnPropertyChanged("CountOfParticipatingShades");
            }
        }
        
        public int CountOfParticipatingShadesWithSensor
        {
            get
            {
                return countOfParticipatingShadesWithSensor;
            }
            set
            {
                countOfParticipatingShadesWithSensor = value;

                OnPropertyChanged("CountOfParticipatingShadesWithSensor");
            }
        }

        /// <summary>
        /// Has no backing field. Reads and writes go to SensorGroupingMethod on the project model
        /// view, so a change made here is seen by every other reader of that model.
        /// </summary>
        public SensorGroupingMethod ShadeAlignmentType
        {
            get
            {
                return ProjectModelView.GetInstance.DomainModelView.HyperionInfoModelView.SensorGroupingMethod;
            }
            set
            {
                ProjectModelView.GetInstance.DomainModelView.HyperionInfoModelView.SensorGroupingMethod = value;

                OnPropertyChanged("ShadeAlignmentType");
            }
        }
        #endregion
        #region INotifyPropertyChanged Implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="PropertyChangedEventHandler" />.
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The isDisposed flag makes a second call do nothing. Removing each handler means
        /// subscribers are no longer referenced by this event.
        /// </summary>
        public void Dispose()
        {
            if (!isDisposed)
            {
                if (this.PropertyChanged != null)
                {
                    // GetInvocationList returns a separate array, so handlers can be removed from
                    // the event while this loop runs over it.
                    foreach (var d in this.PropertyChanged.GetInvocationList())
                    {
                        this.PropertyChanged -= (PropertyChangedEventHandler)d;
                    }
                }

                // Runs after the handlers are detached, so no listener is notified during cleanup.
                Singleton<ProgrammingHyperionCommonData>.Cleanup();

                GC.SuppressFinalize(this);

                isDisposed = true;
            }
        }

        /// <summary>
        /// The setter publishes the tab-selection event before raising PropertyChanged. It casts
        /// the QuantumResi communication type to UICommunicationType and passes the new tab as the
        /// payload.
        /// </summary>
        public HyperionTab SelectedTab
        {
            get {return selectedTab;}
            set
            {
                selectedTab = value;
                ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.SelectProgramHyperionTab, selectedTab));
                OnPropertyChanged("SelectedTab");
            }
        }
        /// <summary>
        /// Backing field for SelectedTab; it is only changed through the setter, so each change
        /// also publishes the event.
        /// </summary>
        private HyperionTab selectedTab;
        #endregion

    }
}
