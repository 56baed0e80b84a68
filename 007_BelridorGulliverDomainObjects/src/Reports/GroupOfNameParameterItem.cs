/*
 * Groups report option items under one report category and keeps a three-state check for the group
 * in step with its children. Setting IsEnabled pushes the value to every child, while a flag keeps
 * their change events from raising the group's IsEnabled once per child. Children are subscribed
 * to when added and unsubscribed when removed or on CleanUp. Each child IsEnabled change raises
 * IsEnabled and IsDirty on the group. The group never removes itself from its owner.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using Belridor.Gulliver.InfoObjects.ModelInfo;
  using Belridor.Gulliver.Infrastructure.I18N;
  using Belridor.Gulliver.Infrastructure.Utilities;

  /// <summary>
  /// GroupOfNameParameterItem holds information regarding NameParameterItemForReport items grouped under Category of report
  /// </summary>
  public class GroupOfNameParameterItem : INotifyPropertyChanged
  {   
    #region private members

    private ReportControlCategoryTypeOptions groupEnumType;
    private SortableObservableCollection<NameParameterItemForReport> childReportItems;
    /// <summary>
    /// True only while OnIsEnabledChanges is writing to the children, so
    /// ChildReportItem_PropertyChanged skips raising IsEnabled for each one.
    /// </summary>
    private bool suppressCheckStateUpdation;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="GroupOfNameParameterItem" /> class.
    /// </summary>
    /// <param name="groupEnumType">Type of the group enum.</param>
    public GroupOfNameParameterItem(ReportControlCategoryTypeOptions groupEnumType)
    {
      this.groupEnumType = groupEnumType;
      // The display name is the enum value's localized text, with null passed for the culture.
      this.Name = BelridorEnum.GetValueString(groupEnumType, typeof(I18NInformationAttribute), null);
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets a value indicating whether this instance is enabled.
    /// </summary>
    public bool? IsEnabled
    {
      get
      {
        bool? value = null;
        // Returns true when there is at least one child and every child is true, and false when
        // every child is false. Otherwise it returns null. Examples: true and false give null, and
        // true and null also give null. An empty group gives false, because All is true on an
        // empty sequence.
        if (ChildReportItems.Any() && ChildReportItems.All(child => child.IsEnabled != null && (bool)child.IsEnabled))
        {
          value = true;
        }
        else if (ChildReportItems.All(child => child.IsEnabled != null && !(bool)child.IsEnabled))
        {
          value = false;
        }

        return value;
      }

      set
      {
        // Every child receives the value, null included, before the group announces IsEnabled and
        // IsDirty.
        OnIsEnabledChanges(value);
        this.OnPropertyChanged("IsEnabled");
        this.OnPropertyChanged("IsDirty");
      }
    }

    /// <summary>
    /// Gets or sets the name of the group.
    /// </summary>
    /// <value>
    /// The name of the group.
    /// </value>
    public string Name { get; protected set; }

    /// <summary>
    /// Gets the child report items under this catgeory group.
    /// </summary>
    public SortableObservableCollection<NameParameterItemForReport> ChildReportItems
    {
      get
      {
        if (this.childReportItems == null)
        {
          this.childReportItems = new SortableObservableCollection<NameParameterItemForReport>();
        }

        return this.childReportItems;
      }
    }

    /// <summary>
    /// Gets the category this group is based on.
    /// </summary>
    public ReportControlCategoryTypeOptions Category
    {
      get { return this.groupEnumType; }
    }

    /// <summary>
    /// Called when [is enabled changes].to trigger child report items IsEnabled to be true or false
    /// </summary>
    /// <param name="value">if set to <c>true</c> [value].</param>
    private void OnIsEnabledChanges(bool? value)
    {
      if (!this.suppressCheckStateUpdation)
      {
        this.suppressCheckStateUpdation = true;
        // Each assignment fires the child's change event back into ChildReportItem_PropertyChanged
        // while the flag is set.
        foreach (NameParameterItemForReport child in this.ChildReportItems)
        {
          child.IsEnabled = value;
        }

        this.suppressCheckStateUpdation = false;
      }
    }

    #endregion

    private void HookUnHookPropertyChange(object item, bool isOnlyUnhookEventHandler)
    {
      INotifyPropertyChanged notifyProprtyChanged = item as INotifyPropertyChanged;
      if (notifyProprtyChanged != null)
      {
        // Removing first means a handler is never attached twice to the same item; removing one
        // that was never attached does nothing.
        notifyProprtyChanged.PropertyChanged -= new PropertyChangedEventHandler(this.ChildReportItem_PropertyChanged);
        if (!isOnlyUnhookEventHandler)
        {
          notifyProprtyChanged.PropertyChanged += new PropertyChangedEventHandler(this.ChildReportItem_PropertyChanged);
        }
      }
    }

    #region Routed Event Handlers

    /// <summary>
    /// Called when [child report item property changed].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
    protected void ChildReportItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // IsDirty is raised even while suppressed, so a group-wide set raises it once per child plus
      // once from the setter.
      if (e.PropertyName == "IsEnabled")
      {
        if (!this.suppressCheckStateUpdation)
        {
          this.OnPropertyChanged("IsEnabled");
        }

        this.OnPropertyChanged("IsDirty");
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Adds the report item to the collection and checks for its IsEnabled value for corresponding modification of Group Model Items IsEnabled.
    /// </summary>
    /// <param name="reportItem">The report item.</param>
    public void AddReportItem(NameParameterItemForReport reportItem)
    {
      // An item already in the group is ignored.
      if (!this.ChildReportItems.Contains(reportItem))
      {
        if (reportItem.IsEnabled == null)
        {
          // A new item with no state takes the group's. A mixed group gives true, and an empty
          // group gives false, since IsEnabled reads false when there are no children.
          bool isEnabled = this.IsEnabled != null ? (bool)this.IsEnabled : true;
          reportItem.IsEnabled = isEnabled;
        }

        HookUnHookPropertyChange(reportItem, false);

        this.ChildReportItems.Add(reportItem);

        // Catalogue block items keep insertion order; all other categories are re-sorted by Name
        // after every add.
        if (Category != ReportControlCategoryTypeOptions.CatalogueBlocks)
        {
          this.childReportItems.Sort(item => item.Name);
        }

        this.OnPropertyChanged("IsEnabled");
        this.OnPropertyChanged("IsDirty");
      }
    }

    /// <summary>
    /// Removes the report item from the collection and checks for its IsEnabled value for corresponding modification of Group Model Items IsEnabled.
    /// </summary>
    /// <param name="reportItem">The report item.</param>
    public void RemoveReportItem(NameParameterItemForReport reportItem)
    {
      // Removing an item that is not in the group does nothing.
      if (this.ChildReportItems.Contains(reportItem))
      {
        HookUnHookPropertyChange(reportItem, true);

        this.ChildReportItems.Remove(reportItem);
        this.OnPropertyChanged("IsEnabled");
        this.OnPropertyChanged("IsDirty");
      }
    }

    /// <summary>
    /// Remove all report items from this group. It is upto the parent ReportSettingsItem to remove this group from its List
    /// </summary>
    public void CleanUp()
    {
      // Unsubscribes every item before clearing; CleanUp raises no PropertyChanged event.
      foreach (NameParameterItemForReport reportItem in this.ChildReportItems.ToList())
      {
        HookUnHookPropertyChange(reportItem, true);
      }

      this.ChildReportItems.Clear();
    }

    #endregion

    #region Event Handlers
    public event PropertyChangedEventHandler PropertyChanged;
    #endregion

    #region Event Methods

    /// <summary>
    /// Raises the PropertyChanged event for the given property.
    /// </summary>
    /// <param name="propertyName">The name of the property that has changed.</param>
    public void OnPropertyChanged(string propertyName)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    #endregion
  }
}
