/*
 * Builds a breadcrumb path for the model view in DataContext and splits it into NamesArray,
 * trimming it from the left with an ellipsis until its measured width fits the control.
 * UpdateModelViewCollection walks from the DataContext up to the root area and subscribes to each
 * ancestor's PropertyChanged, so renames and moves trigger a refresh. GenerateFullPath then turns
 * the DataContext into a path string chosen by NameDisplayMode, ShowProjectNameOnly and PostFix,
 * or falls back to FullPath when the chain is empty. GenerateStringArrayOnSizeChanged measures and
 * trims that string. Size changes, FullPath changes and model view notifications all end in that
 * last step, so NamesArray follows the current width. Unloaded drops every subscription and Loaded
 * rebuilds the chain when it is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common;

/// <summary>
/// Displays the path indicating current location on tree view in divided cells. 
/// </summary>
public partial class BreadCrumbBarControl : UserControl, INotifyPropertyChanged
{
    #region Fields

    /// <summary>
    /// Declared before ContentForegroundColorProperty because static field initializers run in
    /// textual order; placed below it, the converter would still be null when the default brush is
    /// created.
    /// </summary>
    private static BrushConverter brushConverter = new BrushConverter();

    /// <summary>
    /// Fallback path, used only while the model view chain is empty. Its change callback copies the
    /// new value straight into the working path and re-measures, so it also replaces a model view
    /// path until GenerateFullPath next runs.
    /// </summary>
    public static readonly DependencyProperty FullPathProperty = DependencyProperty.Register("FullPath", typeof(string), typeof(BreadCrumbBarControl), new PropertyMetadata(string.Empty, OnFullPathPropertyChanged));

    // Specifies how names are displayed
    public static DependencyProperty NameDisplayModeProperty = DependencyProperty.Register("NameDisplayMode",
        typeof(NameDisplayModes),
        typeof(BreadCrumbBarControl),
        new PropertyMetadata(NameDisplayModes.NameWithPath, OnNameDisplayModePropertyChanged));

    public static DependencyProperty MouseClickCommandProperty = DependencyProperty.Register("MouseClickCommand", typeof(ICommand), typeof(BreadCrumbBarControl));
    public static DependencyProperty MouseClickCommandParameterProperty = DependencyProperty.Register("MouseClickCommandParameter", typeof(object), typeof(BreadCrumbBarControl));

    public static DependencyProperty MouseDoubleClickCommandProperty = DependencyProperty.Register("MouseDoubleClickCommand", typeof(ICommand), typeof(BreadCrumbBarControl));
    public static DependencyProperty MouseDoubleClickCommandParameterProperty = DependencyProperty.Register("MouseDoubleClickCommandParameter", typeof(object), typeof(BreadCrumbBarControl));

    public static DependencyProperty ContentForegroundColorProperty = DependencyProperty.Register("ContentForegroundColor", typeof(Brush), typeof(BreadCrumbBarControl), new PropertyMetadata((Brush)brushConverter.ConvertFromString("#FF1D9E76")));

    /// <summary>
    /// Text appended to the generated path whenever it is neither null nor empty; changing it
    /// regenerates the whole path.
    /// </summary>
    public static DependencyProperty PostFixProperty = DependencyProperty.Register("PostFix", typeof(string), typeof(BreadCrumbBarControl), new PropertyMetadata(string.Empty, OnPostFixPropertyChanged));

    public static readonly DependencyProperty ShowProjectNameOnlyProperty = DependencyProperty.Register("ShowProjectNameOnly", typeof(bool), typeof(BreadCrumbBarControl), new UIPropertyMetadata(false));

    public static readonly DependencyProperty ShowDefaultFontColorProperty = DependencyProperty.Register("ShowDefaultFontColor", typeof(bool), typeof(BreadCrumbBarControl));

    /// <summary>
    /// Prefix used after trimming when the original path had no backslash, so there is no separator
    /// to put after the dots.
    /// </summary>
    private const string ellipsisString = "...";

    private const string separator = @"\";

    /// <summary>
    /// Working path that is measured and split. GenerateFullPath writes it through the notifying
    /// setter; the FullPath callback writes it directly.
    /// </summary>
    private string modelViewBaseFullPath;

    /// <summary>
    /// Chain from the first level below the root area down to the DataContext, each entry
    /// subscribed to ModelViewBasePropertyChangeHandler. GenerateFullPath reads only whether it is
    /// empty, never its contents.
    /// </summary>
    private List<DomainObjectModelViewBase> modelViewCollection;

    /// <summary>
    /// Display segments after trimming; null when nothing could be measured.
    /// </summary>
    private string[] namesArray;

    #endregion Fields

    #region Initialization 

    /// <summary>
    /// Constructor
    /// </summary>
    public BreadCrumbBarControl()
    {
        InitializeComponent();
        // DataContextChanged rebuilds the chain, while SizeChanged only re-trims the current path.
        // Loaded and Unloaded work as a pair: subscriptions to the model views are dropped while
        // the control is out of the tree and restored when it returns.
        DataContextChanged += this.BreadCrumbBarControl_DataContextChanged;
        this.SizeChanged += this.BreadCrumbBarControl_SizeChanged;
        this.Loaded += this.BreadCrumbBarControl_Loaded;
        this.Unloaded += this.BreadCrumbBarControl_Unloaded;
    }

    #endregion Initialization 

    #region Interface 

    /// <summary>
    /// Gets or sets the name display mode
    /// </summary>
    public NameDisplayModes NameDisplayMode
    {
        get
        {
            return (NameDisplayModes)this.GetValue(NameDisplayModeProperty);
        }
        set
        {
            this.SetValue(NameDisplayModeProperty, value);
        }
    }

    public ICommand MouseClickCommand
    {
        get
        {
            return (ICommand)this.GetValue(MouseClickCommandProperty);
        }
        set
        {
            this.SetValue(MouseClickCommandProperty, value);
        }
    }

    public object MouseClickCommandParameter
    {
        get
        {
            return this.GetValue(MouseClickCommandParameterProperty);
        }
        set
        {
            this.SetValue(MouseClickCommandParameterProperty, value);
        }
    }

    public ICommand MouseDoubleClickCommand
    {
        get
        {
            return (ICommand)this.GetValue(MouseDoubleClickCommandProperty);
        }
        set
        {
            this.SetValue(MouseDoubleClickCommandProperty, value);
        }
    }

    public object MouseDoubleClickCommandParameter
    {
        get
        {
            return this.GetValue(MouseDoubleClickCommandParameterProperty);
        }
        set
        {
            this.SetValue(MouseDoubleClickCommandParameterProperty, value);
        }
    }

    public Brush ContentForegroundColor
    {
        get
        {
            return (Brush)this.GetValue(ContentForegroundColorProperty);
        }
        set
        {
            this.SetValue(ContentForegroundColorProperty, value);
        }
    }

    public bool ShowProjectNameOnly
    {
        get { return (bool)this.GetValue(ShowProjectNameOnlyProperty); }
        set { this.SetValue(ShowProjectNameOnlyProperty, value); }
    }

    public bool ShowDefaultFontColor
    {
        get
        {
            return (bool)this.GetValue(ShowDefaultFontColorProperty);
        }

        set
        {
            this.SetValue(ShowDefaultFontColorProperty, value);
        }
    }

    /// <summary>
    /// Gets or sets full path string
    /// Second precedence over full path generation
    /// </summary>
    public string FullPath
    {
        get
        {
            return (string)this.GetValue(FullPathProperty);
        }

        set
        {
            this.SetValue(FullPathProperty, value);
        }
    }

    /// <summary>
    /// Gets or sets the collection of model view objects constructing full path string
    /// First precedence over full path generation
    /// </summary>
    private List<DomainObjectModelViewBase> ModelViewCollection
    {
        get
        {
            // Created on first access, so callers never see a null list.
            if (this.modelViewCollection == null)
            {
                this.modelViewCollection = new List<DomainObjectModelViewBase>();
            }

            return this.modelViewCollection;
        }

        set
        {
            this.modelViewCollection = value;
        }
    }

    /// <summary>
    /// Gets array of strings separated from full path string
    /// </summary>
    public string[] NamesArray
    {
        get
        {
            return this.namesArray;
        }

        // Raises a notification on every re-trim, including the reset to null at the start of each
        // measurement.
        private set
        {
            this.namesArray = value;
            this.OnPropertyChanged("NamesArray");
        }
    }

    /// <summary>
    /// Gets merged full path of the model view objects
    /// </summary>
    public string ModelViewBaseFullPath
    {
        get
        {
            return this.modelViewBaseFullPath;
        }

        private set
        {
            this.modelViewBaseFullPath = value;
            this.OnPropertyChanged("ModelViewBaseFullPath");
        }
    }

    #endregion Interface 

    public static void SetNameDisplayMode(DependencyObject dependencyObject, NameDisplayModes value)
    {
        dependencyObject.SetValue(NameDisplayModeProperty, value);
    }

    public static string GetPostFix(DependencyObject dependencyObject)
    {
        return (string)dependencyObject.GetValue(PostFixProperty);
    }

    public static void SetPostFix(DependencyObject dependencyObject, NameDisplayModes value)
    {
        dependencyObject.SetValue(PostFixProperty, value);
    }

    #region Property Values Chnaged callback

    /// <summary>
    /// Handling DataContextChanged event to update Model View Collection
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">value</param>
    private void BreadCrumbBarControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        UpdateModelViewCollection();
    }

    /// <summary>
    /// Callback method for NameDisplayModeProperty to generate full path
    /// </summary>
    /// <param name="d">dependency object</param>
    /// <param name="e">event</param>
    private static void OnNameDisplayModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Only the path text is recomputed; the subscribed chain stays as it is.
        if (d is BreadCrumbBarControl)
        {
            (d as BreadCrumbBarControl).GenerateFullPath();
        }
    }

    /// <summary>
    /// Callback method for FullPathProperty to regenerate array of strings on size change
    /// </summary>
    /// <param name="d">dependency object</param>
    /// <param name="e">event</param>
    private static void OnFullPathPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        BreadCrumbBarControl control = d as BreadCrumbBarControl;
        if (control != null)
        {
            if (e.NewValue != null)
            {
                // Assigned to the field rather than the property, so no ModelViewBaseFullPath
                // notification is raised here. A null value leaves the previous path in place.
                control.modelViewBaseFullPath = e.NewValue.ToString();
            }

            // Re-trims at once, so the new path is measured against the current width.
            control.GenerateStringArrayOnSizeChanged();
        }
    }

    /// <summary>
    /// Callback method for PostFixProperty to generate full path
    /// </summary>
    /// <param name="d">dependency object</param>
    /// <param name="e">event</param>
    private static void OnPostFixPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is BreadCrumbBarControl)
        {
            (d as BreadCrumbBarControl).GenerateFullPath();
        }
    }

    /// <summary>
    /// Property changed callback handler when the property is bound from model view
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">event</param>
    private void ModelViewBasePropertyChangeHandler(Object sender, PropertyChangedEventArgs e)
    {
        // A new parent or a deletion changes which ancestors form the chain, so the chain is
        // rebuilt and resubscribed. A rename keeps the chain and only regenerates the text.
        if (e.PropertyName == "BelridorParent" || e.PropertyName == "IsDeleted")
        {
            UpdateModelViewCollection();
        }
        else if (e.PropertyName == "Name")
        {
            GenerateFullPath();
        }
    }

    /// <summary>
    /// Size Changed event of the control to regenerate array of strings on size change
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">value</param>
    private void BreadCrumbBarControl_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Width changes only re-trim the existing path; neither the chain nor the full path is
        // rebuilt.
        GenerateStringArrayOnSizeChanged();
    }

    /// <summary>
    /// REmove the handlers on unloding the control 
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">value</param>
    private void BreadCrumbBarControl_Unloaded(object sender, RoutedEventArgs e)
    {
        RemoveHandlersAndClearCollection();
    }

    /// <summary>
    /// Loaded event handler to generate model view collection
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">value</param>
    private void BreadCrumbBarControl_Loaded(object sender, RoutedEventArgs e)
    {
        // DataContextChanged has usually built the chain already. It is rebuilt here only after
        // Unloaded has cleared it, so reloading the control restores its subscriptions.
        if (this.ModelViewCollection.Count == 0)
        {
            UpdateModelViewCollection();
        }
    }

    #endregion Property Values Chnaged callback

    #region Helper Methods

    /// <summary>
    /// Update model view collection
    /// </summary>
    private void UpdateModelViewCollection()
    {
        // Unsubscribes from the old chain first, so switching DataContext leaves no handlers on
        // model views that are no longer shown.
        this.RemoveHandlersAndClearCollection();
        if (DataContext != null && DataContext is DomainObjectModelViewBase)
        {
            // Walk up the tree. Note the root area is not included.
            DomainObjectModelViewBase currentModelViewObject = (DataContext as DomainObjectModelViewBase);

            // An object with no Area ancestor is shown alone. A deleted object gets no chain, so
            // GenerateFullPath falls back to FullPath.
            if (!currentModelViewObject.IsDeleted && currentModelViewObject.GetAncestorObject(Infrastructure.DomainObjectFramework.ObjectType.Area) == null)
            {
                currentModelViewObject.PropertyChanged += ModelViewBasePropertyChangeHandler;
                this.ModelViewCollection.Insert(0, currentModelViewObject);
            }
            else if (!currentModelViewObject.IsDeleted)
            {
                currentModelViewObject = (DataContext as DomainObjectModelViewBase);
                // Each pass inserts at the front, so the list ends up ordered from the top
                // ancestor down to the DataContext. The loop stops at the root AreaModelView,
                // which is never added; for root area > Building > Floor the chain is [Building,
                // Floor].
                while (!(currentModelViewObject is AreaModelView) || !(currentModelViewObject as AreaModelView).IsRoot)
                {
                    currentModelViewObject.PropertyChanged += ModelViewBasePropertyChangeHandler;
                    this.ModelViewCollection.Insert(0, currentModelViewObject);
                    currentModelViewObject = currentModelViewObject.ParentModelView;
                }

                // Selecting the root area itself leaves the chain empty. With ShowProjectNameOnly
                // set, the project singleton is added and watched instead, so a project rename
                // still refreshes the bar.
                if (ModelViewCollection.Count == 0 && ShowProjectNameOnly)
                {
                    ProjectModelView.GetInstance.PropertyChanged += ModelViewBasePropertyChangeHandler;
                    this.ModelViewCollection.Insert(0, ProjectModelView.GetInstance);
                }
            }
        }
        else
        {
            // DataContext is not a model view, so the chain stays empty and the FullPath property
            // supplies the text.
            this.ModelViewCollection.Clear();
        }

        // Always runs, even with an empty chain, so moving the DataContext away from a model view
        // switches the display to FullPath.
        this.GenerateFullPath();
    }

    /// <summary>
    /// Remove handlers and clears the collection
    /// </summary>
    private void RemoveHandlersAndClearCollection()
    {
        if (this.ModelViewCollection.Count > 0)
        {
            foreach (DomainObjectModelViewBase modelViewObject in this.ModelViewCollection)
            {
                modelViewObject.PropertyChanged -= ModelViewBasePropertyChangeHandler;
            }

            this.ModelViewCollection.Clear();
        }
    }

    /// <summary>
    /// Generate array of strings on size change on the basis of FullPath
    /// </summary>
    private void GenerateStringArrayOnSizeChanged()
    {
        // Width, path and font are read once up front. The loop trims a local copy, so
        // modelViewBaseFullPath keeps the untrimmed path for the next resize.
        double actualWidth = this.ActualWidth;
        string pathOfModelViewObjectsForDisplay = this.modelViewBaseFullPath;
        FontFamily fontFamily = this.FontFamily;
        double fontSize = this.FontSize;
        // Cleared first, so any early return below leaves NamesArray null and notifies listeners
        // of an empty bar.
        this.NamesArray = null;
        double actualHeight = BreadCrumbListBox.ActualHeight;

        // Nothing is measured until layout has given the control a width, and there is a path and
        // a usable font.
        if (string.IsNullOrEmpty(pathOfModelViewObjectsForDisplay) || fontSize.Equals(0.0) || actualWidth.Equals(0.0) || fontFamily == null)
        {
            return;
        }

        if (BreadCrumbListBox != null)
        {
            actualHeight = BreadCrumbListBox.ActualHeight;
        }

        string ellipsisStr = @"...\";

        // Width of a single backslash in the control's font; it is used only in the per-separator
        // allowance below.
        FormattedText text = new FormattedText(
                @"\",
                I18NManager.CurrentCulture,
                System.Windows.FlowDirection.LeftToRight,
                new Typeface(fontFamily.Source),
                fontSize,
                Brushes.Black,
                1);

        FormattedText fullString = new FormattedText(
                     pathOfModelViewObjectsForDisplay,
                     I18NManager.CurrentCulture,
                     System.Windows.FlowDirection.LeftToRight,
                     new Typeface(fontFamily.Source),
                     fontSize,
                      Brushes.Black,
                    1);

        // Width reserved for the prefix added after trimming, so the prefix always fits in what
        // remains.
        FormattedText ellipsisText = new FormattedText(
                    ellipsisStr,
                    I18NManager.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(fontFamily.Source),
                    fontSize,
                     Brushes.Black,
                    1);

        // Count of backslashes: for A\B\C, three parts minus one gives 2.
        int seperatorCount = pathOfModelViewObjectsForDisplay.Split(@"\".ToCharArray()).Length - 1;

        // Each separator is counted as the list box height less half a backslash width; for
        // example, a height of 24 and a backslash width of 6 give 21 per separator.
        double seperatorWidth = (actualHeight - text.Width / 2);

        // Assume that the area is one line. 
        double totalWidth = fullString.Width + seperatorCount * seperatorWidth;

        int index = 0;

        // Flag to see if any string value is removed just to add "..." before the pathOfModelViewObjectsForDisplay string
        bool isStringValueRemoved = false;

        // Drops the leftmost segment on each pass until the text plus its separators fits in the
        // width left after the ellipsis. If the ellipsis alone doesn't fit, nothing is trimmed.
        // For example, an A\B\C that is too wide becomes B\C, then C.
        while (totalWidth > actualWidth - ellipsisText.Width && actualWidth - ellipsisText.Width > 0)
        {
            index = pathOfModelViewObjectsForDisplay.IndexOf(@"\");

            // This part is for possible infinite loop
            if (index < 0)
            {
                // One segment is left and it is still too wide. Index 0 makes Remove drop a single
                // leading character per pass, and the prefix switches to the longer form that
                // marks a cut inside a name. The longer prefix also shrinks the room left for the
                // text.
                index = 0;
                ellipsisStr = @"...\...";
                ellipsisText = new FormattedText(
                    ellipsisStr,
                    I18NManager.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface(fontFamily.Source),
                    fontSize,
                     Brushes.Black,
                    1);
            }

            pathOfModelViewObjectsForDisplay = pathOfModelViewObjectsForDisplay.Remove(0, index + 1);
            fullString = new FormattedText(
                         pathOfModelViewObjectsForDisplay,
                         I18NManager.CurrentCulture,
                         System.Windows.FlowDirection.LeftToRight,
                         new Typeface(fontFamily.Source),
                         fontSize,
                          Brushes.Black,
                        1);
            // Dropping a segment removes one separator. A fully emptied string counts none, so the
            // total reaches zero and the loop ends. A last remaining segment still counts one, for
            // the separator that will follow the ellipsis.
            seperatorCount -= 1;

            // Process to add "\" before breaking out of the loop or setting seperatorCount to 1 if the shortened string is not empty
            if (fullString.Width == 0)
            {
                seperatorCount = 0;
            }
            else if (seperatorCount == 0)
            {
                seperatorCount = 1;
            }

            totalWidth = fullString.Width + seperatorCount * seperatorWidth;
            

            isStringValueRemoved = true;
        }

        // A prefix is added only when something was trimmed. Paths that contained a backslash get
        // the prefix ending in a backslash, possibly the cut-name form; other paths get the bare
        // dots. For example, A\B\C trimmed to C becomes ...\C.
        if (isStringValueRemoved)
        {
            if (this.modelViewBaseFullPath.Contains(@"\"))
            {
                pathOfModelViewObjectsForDisplay = ellipsisStr + pathOfModelViewObjectsForDisplay;
            }
            else
            {
                pathOfModelViewObjectsForDisplay = ellipsisString + pathOfModelViewObjectsForDisplay;
            }
        }

        // Splitting on the backslash makes the ellipsis its own segment: ...\C yields [..., C],
        // and ...\...oom yields [..., ...oom].
        this.NamesArray = pathOfModelViewObjectsForDisplay.Split(@"\".ToCharArray());
    }

    /// <summary>
    /// Generate full path on the basis of NameDisplayMode and PostFix
    /// </summary>
    private void GenerateFullPath()
    {
        // Only the emptiness of the chain is checked here; the text itself always comes from the
        // DataContext object.
        if (this.ModelViewCollection.Count > 0)
        {
            // Generate full path based on NameDisplayMode and PostFix property
            DomainObjectModelViewBase lastModelViewObject = this.DataContext as DomainObjectModelViewBase;
            if (lastModelViewObject != null)
            {
                // Cuts the parent's full path plus one separator off the front of the object's own
                // path, leaving just its own name. The removal goes by length alone.
                if (this.NameDisplayMode.Equals(NameDisplayModes.NameOnly))
                {
                    this.ModelViewBaseFullPath = lastModelViewObject.GetFullPath();
                    this.ModelViewBaseFullPath = this.ModelViewBaseFullPath.Remove(0, (lastModelViewObject.ParentModelView.GetFullPath() + PathProvider.Separator).Length);
                }
                else if (this.NameDisplayMode.Equals(NameDisplayModes.NameWithPathToProject))
                {
                    // NameWithPathToProject uses the object's FullPath; any other mode falls
                    // through to FullPathWithoutRootArea.
                    this.ModelViewBaseFullPath = lastModelViewObject.FullPath;
                }
                else if (ShowProjectNameOnly && lastModelViewObject.ParentModelView is ProcessorSystemModelView)
                {
                    // Reached only in the remaining modes: a direct child of a processor system
                    // shows just the project name.
                    this.ModelViewBaseFullPath = ProjectModelView.GetInstance.Name;
                }
                else
                {
                    this.ModelViewBaseFullPath = lastModelViewObject.FullPathWithoutRootArea;
                }

                // The postfix is appended after every mode, the project-name case included.
                if (GetPostFix(this) != string.Empty && GetPostFix(this) != null)
                {
                    this.ModelViewBaseFullPath += GetPostFix(this);
                }
            }
        }
        else
        {
            // Second precedence
            this.ModelViewBaseFullPath = this.FullPath;
        }

        // After setting ModelViewBaseFullPath, we should update the string array
        this.GenerateStringArrayOnSizeChanged();
    }

    #endregion Helper Methods

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Raised only for NamesArray and ModelViewBaseFullPath, which are plain CLR properties and so
    /// need explicit notification.
    /// </summary>
    protected virtual void OnPropertyChanged(string propertyName)
    {
        if (this.PropertyChanged != null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    #endregion

    #region

    private void BreadCrumbListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Runs on every preview mouse down inside the list, for any button, before the press
        // reaches an item.
        if (this.MouseClickCommand != null)
        {
            this.MouseClickCommand.Execute(this.MouseClickCommandParameter);
        }
    }

    private void BreadCrumbListBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (this.MouseDoubleClickCommand != null)
        {
            this.MouseDoubleClickCommand.Execute(this.MouseDoubleClickCommandParameter);
        }
    }

    #endregion
}
