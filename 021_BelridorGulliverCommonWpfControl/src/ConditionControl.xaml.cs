/*
 * Shows a condition chain as a row of combo boxes, one for each link from the root down to
 * FirstTermObject. Setting FirstTermObject rebuilds ItemsCollection by walking Parent links, and
 * the XAML ItemsControl renders one ComboBox per entry. A pick that isn't already a link of the
 * chain goes to the ConditionChanged command. The control never sets FirstTermObject itself, so
 * the owner must assign it again for the row to change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for ConditionControl.xaml
    /// </summary>
    public partial class ConditionControl : UserControl
    {
        public static readonly DependencyProperty FirstTermObjectProperty =
            DependencyProperty.Register("FirstTermObject",
                                        typeof(ConditionObjectWrapper),
                                        typeof(ConditionControl),
                                        new PropertyMetadata(OnFirstTermObjectChanged));

        public static readonly DependencyProperty DisplayModeProperty =
            DependencyProperty.Register("DisplayMode",
                                        typeof(ModelViewModes),
                                        typeof(ConditionControl),
                                        new PropertyMetadata(ModelViewModes.View));
        
        public static DependencyProperty ConditionChangedProperty =
            DependencyProperty.Register("ConditionChanged",
                                        typeof(ICommand),
                                        typeof(ConditionControl));

        /// <summary>
        /// Rebuilds only when the new value is non-null; setting FirstTermObject to null leaves the
        /// existing combo boxes in place.
        /// </summary>
        public static void OnFirstTermObjectChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var instance = obj as ConditionControl;

            if (instance != null && instance.FirstTermObject != null)
            {
                instance.UpdateSelectedItemAndConditions();
            }
        }

        private void UpdateSelectedItemAndConditions()
        {
            this.ItemsCollection.Clear();

            // Walks up through Parent, inserting each link at the front, so the list runs from the
            // root and ends with FirstTermObject.
            List<ConditionObjectWrapper> conditionChain = new List<ConditionObjectWrapper>();
            if (FirstTermObject != null)
            {
                ConditionObjectWrapper item = FirstTermObject;
                do
                {
                    conditionChain.Insert(0, item);
                    item = item.Parent;
                } while (item != null);

                // The root combo takes its choices from FirstTermObject.ConditionType, and each
                // later combo takes them from the previous link. Example: for the chain A (root) ←
                // B ← C, the combos are (A, C.ConditionType), (B, A) and (C, B).
                ConditionComboDisplayObject first =
                    new ConditionComboDisplayObject(conditionChain[0], FirstTermObject.ConditionType);
                this.ItemsCollection.Add(first);
                for (int i = 1; i < conditionChain.Count; i++)
                {
                    ConditionComboDisplayObject item2 = new ConditionComboDisplayObject(conditionChain[i], conditionChain[i-1]);
                    this.ItemsCollection.Add(item2);
                }
            }
        }

        #region Constructor
        public ConditionControl()
        {
            // Created before InitializeComponent so the XAML binding and the rebuild always find a
            // collection. The ItemsControl then follows Clear and Add through the
            // ObservableCollection's notifications.
            this.ItemsCollection = new ObservableCollection<ConditionComboDisplayObject>();
            InitializeComponent();
        }
        #endregion

        #region Properties
        public IList<ConditionComboDisplayObject> ItemsCollection { get; set; }

        public ConditionObjectWrapper FirstTermObject
        {
            get { return (ConditionObjectWrapper) GetValue(FirstTermObjectProperty); }
            set { SetValue(FirstTermObjectProperty, value); }
        }

        public ModelViewModes DisplayMode
        {
            get { return (ModelViewModes)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        public ICommand ConditionChanged
        {
            get { return (ICommand) GetValue(ConditionChangedProperty); }
            set { SetValue(ConditionChangedProperty, value); }
        }

        #endregion

        /// <summary>
        /// SelectedItem is bound one way, so a pick is never written back and reaches the owner
        /// only through ConditionChanged. The Contains check drops events whose new item is already
        /// a link, as when a combo first applies its bound selection. Items that aren't
        /// ConditionObjectWrapper are ignored.
        /// </summary>
        private void ConditionObjectWrapper_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ConditionChanged != null && e.AddedItems.Count > 0)
            {
                ConditionObjectWrapper newSelectedItem = e.AddedItems[0] as ConditionObjectWrapper;
                if (newSelectedItem != null)
                {
                    if (!ItemsCollection.Select(i => i.SelectedConditionItem).Contains(newSelectedItem))
                    {
                        ConditionChanged.Execute(e.AddedItems[0]);
                    }
                }
            }
        }
    }
}
