/*
 * Drives where the design view's navigation, configuration and details panels sit in the grid. It
 * tracks two things: whether the left navigation is expanded, learned from a UI communication
 * event scoped to its own UIContext, and whether the selected design action cannot use the
 * collapsed layout. A change to either recomputes every placement property. Each setter raises a
 * change notification only when the value differs, and the notified names must match the bindings
 * in DesignView.xaml.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class DesignViewModel : ViewModelBase
    {
        public override void Initialize()
        {
            base.Initialize();
            SetViewProperties();
        }

        protected override void ConfigureEventSubscriptions()
        {
            // Only expand/collapse events for this view model's own UIContext are handled; events
            // for other contexts are ignored.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(NavigationExpandCollapseChanged, QuantumResiUICommunicationType.LeftNavExpandCollapseStateChanged, args => args.UIContext == UIContext);
            SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(DesignActionChanged, null);
        }

        private void NavigationExpandCollapseChanged(UICommunicationEventArgs eventArgs)
        {
            // Data must be a boxed bool; the unboxing cast throws for null or any other type.
            IsExpanded = (bool)eventArgs.Data;
        }

        /// <summary>
        /// Lays out a grid of two rows and three columns. The configuration panel always sits in
        /// column 2 of row 0. When expanded, the left nav spans both rows and the details panel
        /// sits below configuration in column 2. When collapsed, the left nav takes row 0 only and
        /// the details panel fills row 1 from column 0 across all three columns.
        /// </summary>
        private void SetViewProperties()
        {
            ConfigurationPanelColumn = 2;
            ConfigurationPanelColumnSpan = 1;
            ConfigurationPanelRowSpan = 1;

            // For example, with the nav collapsed and DefineLinkAssignment selected, the
            // invalid-collapse flag still gives LeftNavRowSpan 2 and DetailsPanelColumn 2.
            if (isExpanded || isCollapsedViewInvalid)
            {
                LeftNavRowSpan = 2;
                DetailsPanelColumn = 2;
                DetailsPanelColumnSpan = 1;
            }
            else
            {
                LeftNavRowSpan = 1;
                DetailsPanelColumn = 0;
                DetailsPanelColumnSpan = 3;
            }
        }

        private bool isExpanded;
        /// <summary>
        /// Private and raises no change notification; its setter matters only because it recomputes
        /// the layout, and it skips that when the value is unchanged.
        /// </summary>
        bool IsExpanded 
        {
            get { return isExpanded; }
            set 
            {
                if (value != isExpanded)
                {
                    isExpanded = value;
                    SetViewProperties();
                }
            } 
        }

        private int leftNavColumn;
        public int LeftNavColumn
        {
            get { return leftNavColumn; }
            set
            {
                if (value != leftNavColumn)
                {
                    leftNavColumn = value;
                    RaisePropertyChangedEvent("LeftNavColumn");
                }
            }
        }

        private int leftNavRowSpan;
        public int LeftNavRowSpan
        {
            get { return leftNavRowSpan; }
            set
            {
                if (value != leftNavRowSpan)
                {
                    leftNavRowSpan = value;
                    RaisePropertyChangedEvent("LeftNavRowSpan");
                }
            }
        }

        private int configurationPanelColumn;
        public int ConfigurationPanelColumn
        {
            get { return configurationPanelColumn; }
            set
            {
                if (value != configurationPanelColumn)
                {
                    configurationPanelColumn = value;
                    RaisePropertyChangedEvent("ConfigurationPanelColumn");
                }
            }
        }

        private int configurationPanelColumnSpan;
        public int ConfigurationPanelColumnSpan
        {
            get { return configurationPanelColumnSpan; }
            set
            {
                if (value != configurationPanelColumnSpan)
                {
                    configurationPanelColumnSpan = value;
                    RaisePropertyChangedEvent("ConfigurationPanelColumnSpan");
                }
            }
        }
        private int configurationPanelRowSpan;
        public int ConfigurationPanelRowSpan
        {
            get { return configurationPanelRowSpan; }
            set
            {
                if (value != configurationPanelRowSpan)
                {
                    configurationPanelRowSpan = value;
                    RaisePropertyChangedEvent("ConfigurationPanelRowSpan");
                }
            }
        }
        private int detailsPanelColumn;
        public int DetailsPanelColumn
        {
            get { return detailsPanelColumn; }
            set
            {
                if (value != detailsPanelColumn)
                {
                    detailsPanelColumn = value;
                    RaisePropertyChangedEvent("DetailsPanelColumn");
                }
            }
        }

        private int detailsPanelColumnSpan;
        public int DetailsPanelColumnSpan
        {
            get { return detailsPanelColumnSpan; }
            set
            {
                if (value != detailsPanelColumnSpan)
                {
                    detailsPanelColumnSpan = value;
                    RaisePropertyChangedEvent("DetailsPanelColumnSpan");
                }
            }
        }

        private void DesignActionChanged(UIEventArgs<DesignAction> eventArgs)
        {
            var selectedDesignAction = eventArgs.Data;
            // The flag is updated before SetViewProperties so the new layout reflects the newly
            // selected action.
            isCollapsedViewInvalid = GetIsCollapsedViewInvalid(selectedDesignAction);
            SetViewProperties();
        }

        private bool isCollapsedViewInvalid;
        /// <summary>
        /// DefineLinkAssignment and DefineAreaScenes always get the expanded layout; every other
        /// action follows IsExpanded.
        /// </summary>
        private bool GetIsCollapsedViewInvalid(DesignAction selectedDesignAction)
        {
            return selectedDesignAction == DesignAction.DefineLinkAssignment || selectedDesignAction == DesignAction.DefineAreaScenes;
        }
    }
}
