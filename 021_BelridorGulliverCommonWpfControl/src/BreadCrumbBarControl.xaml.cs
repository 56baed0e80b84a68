/*
 * Shows the path of the current model view as separate crumbs in a list box, dropping leading
 * segments and adding ellipses when the text is wider than the control. If DataContext is a model
 * view, the control walks up to the root area, subscribes to each ancestor's PropertyChanged and
 * builds the path text from NameDisplayMode, ShowProjectNameOnly and PostFix. Otherwise it shows
 * the FullPath property. ModelViewBaseFullPath holds that text, and
 * GenerateStringArrayOnSizeChanged measures it and sets NamesArray. Handlers are removed on Unload
 * and attached again on Load, and click and double-click run the bound commands.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.CommonWpfControls
{
	/// <summary>
	/// This is the control used for displaying path of the currently selected model view.
	/// This control can also be used to not only show path of the currently selected node
    /// but also allow the user to navigate to the parent hierarchy
	/// </summary>
	public partial class BreadCrumbBarControl : UserControl, INotifyPropertyChanged
	{
		#region Fields
		/// <summary>
		/// Only used while there is no model view chain. The change callback sets the path text
		/// directly and measures it again.
		/// </summary>
		public static readonly DependencyProperty FullPathProperty =
			DependencyProperty.Register("FullPath", typeof(string), typeof(BreadCrumbBarControl),
			new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnFullPathPropertyChanged)));
		public static DependencyProperty NameDisplayModeProperty =
			DependencyProperty.Register("NameDisplayMode", typeof(NameDisplayModes), typeof(BreadCrumbBarControl),
			new PropertyMetadata(NameDisplayModes.NameWithPath, new PropertyChangedCallback(OnNameDisplayModePropertyChanged)));

		public static DependencyProperty MouseClickCommandProperty =
			DependencyProperty.Register("MouseClickCommand", typeof(ICommand), typeof(BreadCrumbBarControl));
		public static DependencyProperty MouseClickCommandParameterProperty =
			DependencyProperty.Register("MouseClickCommandParameter", typeof(object), typeof(BreadCrumbBarControl));

		public static DependencyProperty MouseDoubleClickCommandProperty =
			DependencyProperty.Register("MouseDoubleClickCommand", typeof(ICommand), typeof(BreadCrumbBarControl));
		public static DependencyProperty MouseDoubleClickCommandParameterProperty =
			DependencyProperty.Register("MouseDoubleClickCommandParameter", typeof(object), typeof(BreadCrumbBarControl));
		public static DependencyProperty PostFixProperty =
			DependencyProperty.Register("PostFix", typeof(string), typeof(BreadCrumbBarControl),
			new PropertyMetadata(string.Empty, new PropertyChangedCallback(OnPostFixPropertyChanged)));

		public static readonly DependencyProperty ShowProjectNameOnlyProperty =
			DependencyProperty.Register("ShowProjectNameOnly", typeof(bool),
			typeof(BreadCrumbBarControl), new UIPropertyMetadata(false, new PropertyChangedCallback(OnShowProjectNameOnlyPropertyChanged)));

		public static readonly DependencyProperty ShowDefaultFontColorProperty =
			DependencyProperty.Register("ShowDefaultFontColor", typeof(bool), typeof(BreadCrumbBarControl));

		/// <summary>
		/// separator splits the path into crumbs, and ellipsisString stands in for the segments
		/// that were cut off.
		/// </summary>
		private const string ellipsisString = @"...";
		private const string separator = @"\";

		/// <summary>
		/// modelViewBaseFullPath is the full unshortened text. namesArray is that text after
		/// shortening, split into crumbs. modelViewCollection holds the ancestor chain, ordered
		/// from the root side down.
		/// </summary>
		private string modelViewBaseFullPath;
		private List<DomainObjectModelViewBase> modelViewCollection;
		private string[] namesArray;
		#endregion

		public ICommand MouseClickCommand
		{
			get { return (ICommand)GetValue(MouseClickCommandProperty); }
			set { SetValue(MouseClickCommandProperty, value); }
		}

		public object MouseClickCommandParameter
		{
			get { return GetValue(MouseClickCommandParameterProperty); }
			set { SetValue(MouseClickCommandParameterProperty, value); }
		}

		public ICommand MouseDoubleClickCommand
		{
			get { return (ICommand)GetValue(MouseDoubleClickCommandProperty); }
			set { SetValue(MouseDoubleClickCommandProperty, value); }
		}

		public object MouseDoubleClickCommandParameter
		{
			get { return GetValue(MouseDoubleClickCommandParameterProperty); }
			set { SetValue(MouseDoubleClickCommandParameterProperty, value); }
		}

		public bool ShowProjectNameOnly
		{
			get { return (bool)GetValue(ShowProjectNameOnlyProperty); }
			set { SetValue(ShowProjectNameOnlyProperty, value); }
		}

		public bool ShowDefaultFontColor
		{
			get { return (bool)GetValue(ShowDefaultFontColorProperty); }
			set { SetValue(ShowDefaultFontColorProperty, value); }
		}

		#region Constructor
		/// <summary>
		/// The Loaded and Unloaded handlers keep the subscriptions to ancestors in step with
		/// whether the control is in the visual tree.
		/// </summary>
		public BreadCrumbBarControl()
		{
			InitializeComponent();

			this.DataContextChanged += BreadCrumbBarControl_DataContextChanged;
			this.SizeChanged += BreadCrumbBarControl_SizeChanged;
			this.Loaded += BreadCrumbBarControl_Loaded;
			this.Unloaded += BreadCrumbBarControl_Unloaded;
		}
		#endregion


		#region DependencyProperties
		public NameDisplayModes NameDisplayMode
		{
			get { return (NameDisplayModes)GetValue(NameDisplayModeProperty); }
			set { SetValue(NameDisplayModeProperty, value); }
		}


		public string FullPath
		{
			get { return (string)GetValue(FullPathProperty); }
			set { SetValue(FullPathProperty, value); }
		}
		#endregion DependencyProperties

		#region Properties
		/// <summary>
		/// Created lazily, so callers never see null.
		/// </summary>
		private List<DomainObjectModelViewBase> ModelViewCollection
		{
			get
			{
				if (modelViewCollection == null)
				{
					modelViewCollection = new List<DomainObjectModelViewBase>();
				}
				return modelViewCollection;
			}

			set { modelViewCollection = value; }
		}

		/// <summary>
		/// Contains the collection of names of the path of currently selected model view from project.
		/// </summary>
		public string[] NamesArray
		{
			get { return namesArray; }
			private set
			{
				namesArray = value;
				OnPropertyChanged("NamesArray");
			}
		}

		/// <summary>
		/// Full path of the model view generated according to the current NameDisplayMode.
		/// </summary>
		public string ModelViewBaseFullPath
		{
			get { return modelViewBaseFullPath; }
			private set
			{
				modelViewBaseFullPath = value;
				OnPropertyChanged("ModelViewBaseFullPath");
			}
		}
		#endregion Properties

		#region Dependency Callbacks

		/// <summary>
		/// Called to set value of the attached property to the BreadCrumb control.
		/// </summary>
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

		/// <summary>
		/// A new data context means a different ancestor chain, so the whole collection is rebuilt.
		/// </summary>
		private void BreadCrumbBarControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			UpdateModelViewCollection();
		}

		/// <summary>
		/// Called when the NameDisplayMode attached property value changes.
		/// </summary>
		private static void OnNameDisplayModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is BreadCrumbBarControl)
			{
				(d as BreadCrumbBarControl).GenerateFullPath();
			}
		}

		/// <summary>
		/// Called when the FullPath property is set.
		/// </summary>
		private static void OnFullPathPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			BreadCrumbBarControl crumbBarControl = d as BreadCrumbBarControl;
			if (crumbBarControl != null && crumbBarControl.ModelViewCollection.Count == 0)
			{
				// Writes the field directly, so ModelViewBaseFullPath does not raise
				// PropertyChanged here, and then measures the new text.
				crumbBarControl.modelViewBaseFullPath = (string)e.NewValue;
				crumbBarControl.GenerateStringArrayOnSizeChanged();
			}
		}

		/// <summary>
		/// Called when the ShowProjectNameOnly property value changes. It decides whether the
		/// project model view stands in for a root area, so the chain is rebuilt.
		/// </summary>
		private static void OnShowProjectNameOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is BreadCrumbBarControl)
			{
				(d as BreadCrumbBarControl).UpdateModelViewCollection();
			}
		}

		/// <summary>
		/// Called when the Postfix property value changes.
		/// </summary>
		private static void OnPostFixPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is BreadCrumbBarControl)
			{
				(d as BreadCrumbBarControl).GenerateFullPath();
			}
		}

		/// <summary>
		/// PropertyChangeHandler for the Model Views on which we hook events to, to keep updating the ModelViewBaseFullPath.
		/// </summary>
		void ModelViewBasePropertyChangeHandler(object sender, PropertyChangedEventArgs e)
		{
			// A new parent or a deletion changes the chain, so it is rebuilt. A rename only
			// changes the text.
			if ((e.PropertyName == "BelridorParent") || (e.PropertyName == "IsDeleted"))
			{
				UpdateModelViewCollection();
			}
			else if (e.PropertyName == "Name")
			{
				GenerateFullPath();
			}
		}
		#endregion Dependency Callbacks

		#region Events

		private void BreadCrumbBarControl_SizeChanged(object sender, SizeChangedEventArgs e)
		{

			GenerateStringArrayOnSizeChanged();
		}

		private void BreadCrumbBarControl_Unloaded(object sender, RoutedEventArgs e)
		{
			RemoveHandlersAndClearCollection();
		}

		private void BreadCrumbBarControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Unloaded cleared the collection and its handlers, so a control that is loaded again
			// rebuilds them here.
			if (ModelViewCollection.Count == 0)
			{
				UpdateModelViewCollection();
			}
		}

		/// <summary>
		/// Called on setting data context changed event, updates the model view collection for the current data context and sets up handlers for all model views
		/// to keep updating the ModelViewFullPath property.
		/// </summary>
		private void UpdateModelViewCollection()
		{
			// Old subscriptions are always removed before the chain is rebuilt, so no model view
			// is subscribed twice.
			RemoveHandlersAndClearCollection();
			if ((DataContext != null) && (DataContext is DomainObjectModelViewBase))
			{
				DomainObjectModelViewBase dataContext = DataContext as DomainObjectModelViewBase;
				if (!dataContext.IsDeleted)
				{
					if (dataContext.GetAncestorObject(ObjectType.DeviceGroup) == null)
					{
						// A model view with no DeviceGroup ancestor is stored on its own, with no
						// walk up the tree.
						dataContext.PropertyChanged += ModelViewBasePropertyChangeHandler;
						ModelViewCollection.Insert(0, dataContext);
					}
					else if (!dataContext.IsDeleted)
					{
						DomainObjectModelViewBase parent = DataContext as DomainObjectModelViewBase;
						// Walks up ParentModelView until it reaches a root AreaModelView,
						// subscribing to each one and inserting it at the front. The root itself
						// is not included. For example, Room under Floor under a root area gives
						// [Floor, Room].
						while (!(parent is AreaModelView) || !((parent as AreaModelView).IsRoot))
						{
							parent.PropertyChanged += ModelViewBasePropertyChangeHandler;
							ModelViewCollection.Insert(0, parent);
							parent = parent.ParentModelView;
						}
						// The collection is only empty here when the data context is itself the
						// root area. In that case the project model view is used instead, if
						// ShowProjectNameOnly is set.
						if ((ModelViewCollection.Count == 0) && ShowProjectNameOnly)
						{
							ProjectModelView.GetInstance.PropertyChanged += ModelViewBasePropertyChangeHandler;
							ModelViewCollection.Insert(0, ProjectModelView.GetInstance);
						}
					}
				}
			}
			else
			{
				// With an empty collection, GenerateFullPath falls back to the FullPath property.
				ModelViewCollection.Clear();
			}
			GenerateFullPath();
		}

		private void RemoveHandlersAndClearCollection()
		{
			if (ModelViewCollection.Count > 0)
			{
				foreach (DomainObjectModelViewBase item in ModelViewCollection)
				{
					item.PropertyChanged -= ModelViewBasePropertyChangeHandler;
				}
				ModelViewCollection.Clear();
			}
		}

		/// <summary>
		/// Updates the StringArray and adds postfix string if required.
		/// </summary>
		private void GenerateStringArrayOnSizeChanged()
		{
			// Reads the control's width, font and list box height, because shortening depends on
			// the measured width of the text.
			double width = this.ActualWidth;
			string fullPath = modelViewBaseFullPath;
			FontFamily fontFamily = this.FontFamily;
			double fontSize = this.FontSize;
			// Clearing first means that if the method returns early (no text, no size or no font),
			// the bar shows no crumbs.
			NamesArray = null;
			double height = BreadCrumbListBox.ActualHeight;
			if (string.IsNullOrEmpty(fullPath) || fontSize == 0.0 || width == 0.0 || fontFamily == null)
				return;
			if (BreadCrumbListBox != null)
			{
				height = BreadCrumbListBox.ActualHeight;
			}
			string ellipsisStringWithSeparator = ellipsisString + separator;
			FormattedText Separator = new FormattedText(separator, I18NManager.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontFamily.Source), fontSize, Brushes.Black, 1);
			FormattedText PathText = new FormattedText(fullPath, I18NManager.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontFamily.Source), fontSize, Brushes.Black, 1);
			FormattedText Dots = new FormattedText(ellipsisStringWithSeparator, I18NManager.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontFamily.Source), fontSize, Brushes.Black, 1);
			// Seperated counts the separators. Each one is given sepWidth, which is the list box
			// height minus half the width of the separator glyph, added to the text width. For
			// example, "A\B\C" with height 24 and a glyph 6 wide gives 2 × 21 = 42 extra.
			int Seperated = fullPath.Split(separator.ToCharArray()).Length - 1;
			double sepWidth = height - Separator.Width / 2;
			double EffectiveWidth = PathText.Width + Seperated * sepWidth;
			int index = 0;
			bool ellipsisNeeded = false;
			// Keeps cutting leading segments while the path is wider than the control minus the
			// ellipsis. It stops if the control is no wider than the ellipsis itself.
			while ((EffectiveWidth > ((width - Dots.Width)) && (width - Dots.Width > 0)))
			{
				// The first separator marks where the leading segment ends. Removing index + 1
				// characters drops that segment and its separator, so "Project\Floor\Room" becomes
				// "Floor\Room".
				index = fullPath.IndexOf(separator);
				if (index < 0)
				{
					index = 0;
					// Once no separator is left, one character is taken off the front each time,
					// and the prefix becomes two ellipses joined by the separator. For example,
					// "Room" cut to "oom" is shown as "...\...oom".
					ellipsisStringWithSeparator = ellipsisString + separator + ellipsisString;
					Dots = new FormattedText(ellipsisStringWithSeparator, I18NManager.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontFamily.Source), fontSize, Brushes.Black, 1);
				}
				fullPath = fullPath.Remove(0, index + 1);
				PathText = new FormattedText(fullPath, I18NManager.CurrentCulture, FlowDirection.LeftToRight, new Typeface(fontFamily.Source), fontSize, Brushes.Black, 1);
				Seperated--;
				// An empty remainder takes no separator space, so the loop ends. Otherwise at
				// least one separator slot is kept for the ellipsis crumb.
				if (PathText.Width == 0)
				{
					Seperated = 0;
				}
				else if (Seperated == 0)
				{
					Seperated = 1;
				}
				EffectiveWidth = PathText.Width + Seperated * sepWidth;
				ellipsisNeeded = true;
			}
			if (ellipsisNeeded)
			{
				// Checks the original text rather than the shortened one. A path that never had a
				// separator gets a bare "..." joined to it, not a separate crumb.
				if (modelViewBaseFullPath.Contains(separator))
				{
					fullPath = ellipsisStringWithSeparator + fullPath;
				}
				else
				{
					fullPath = ellipsisString + fullPath;
				}
			}
			// For example, "...\Floor\Room" gives the crumbs "...", "Floor" and "Room".
			NamesArray = fullPath.Split(separator.ToCharArray());
		}

		/// <summary>
		/// Called to regenerate the model view path (used on update of bread crumb bar (given from commands) and for other updates).
		/// </summary>
		private void GenerateFullPath()
		{
			// Only a model view chain makes the control build the text itself. Otherwise it shows
			// FullPath unchanged.
			if (ModelViewCollection.Count > 0)
			{
				DomainObjectModelViewBase currentModelView = DataContext as DomainObjectModelViewBase;
				if (currentModelView != null)
				{
					if (NameDisplayMode.Equals(NameDisplayModes.NameOnly))
					{
						// NameOnly takes the parent's full path plus PathProvider.Separator off
						// the front of the item's full path. For example, "Project\Floor\Room"
						// minus "Project\Floor\" leaves "Room".
						ModelViewBaseFullPath = currentModelView.GetFullPath();
						ModelViewBaseFullPath = ModelViewBaseFullPath.Remove(0, (currentModelView.ParentModelView.GetFullPath() + PathProvider.Separator).Length);
					}
					else if (NameDisplayMode.Equals(NameDisplayModes.NameWithPathToProject))
					{
						ModelViewBaseFullPath = currentModelView.FullPath;
					}
					else if (ShowProjectNameOnly && currentModelView.ParentModelView is ProcessorSystemModelView)
					{
						ModelViewBaseFullPath = ProjectModelView.GetInstance.Name;
					}
					else
					{
						ModelViewBaseFullPath = currentModelView.FullPathWithoutRootArea;
					}
					// PostFix is added to every mode's text, but only when it is not null or
					// empty.
					if (GetPostFix(this) != string.Empty && GetPostFix(this) != null)
					{
						ModelViewBaseFullPath += GetPostFix(this);
					}
				}
			}
			else
			{
				ModelViewBaseFullPath = FullPath;
			}
			// Runs in both branches, so the crumbs always match the new text.
			GenerateStringArrayOnSizeChanged();
		}
		#endregion Events


		#region Implementation of INotifyPropertyChanged
		/// <summary>
		/// Property changed handler for implementing INotifyPropertyChanged interface.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Called to raise PropertyChanged event.
		/// </summary>
		/// <param name="propertyName"></param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		/// <summary>
		/// Runs on any mouse button press inside the list box, before the list box handles the
		/// press itself.
		/// </summary>
		public void BreadCrumbListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if(MouseClickCommand!=null)
				MouseClickCommand.Execute(MouseClickCommandParameter);
		}

		/// <summary>
		/// Runs the double-click command with its parameter, if one is set.
		/// </summary>
		public void BreadCrumbListBox_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (MouseDoubleClickCommand != null)
				MouseDoubleClickCommand.Execute(MouseDoubleClickCommandParameter);
		}
	}
}
