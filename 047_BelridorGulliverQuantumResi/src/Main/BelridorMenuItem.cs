/*
 * The base view model for a main menu entry, bound by WPF through INotifyPropertyChanged. Every
 * constructor chains to the type-only one, which fixes the entry type, looks up its shortcut text
 * and creates an empty child list; other overloads add a header, command, parameter, group tag or
 * description. Overloads that take the shell view model also call Initialize, which subscribes to
 * change notifications for entry types carrying ApplicableProjectTypeAttribute. IsAvailable
 * combines attribute-driven rules on the entry type with shell and application state, and
 * subclasses override it to add conditions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Reports;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class BelridorMenuItem : INotifyPropertyChanged
	{
		/// <summary>
		/// The backing field for Header. While empty, it is filled lazily from the entry type.
		/// </summary>
		private string header;
		/// <summary>
		/// Set only by the delegate constructor. RefreshCommands calls it again to swap in a fresh
		/// command.
		/// </summary>
		private readonly Func<ICommand> commandDelegate;
		private readonly Func<object> commandParameterDelegate;
		/// <summary>
		/// Null for entries built without the shell view model. Subclasses that read it without a
		/// null check need a constructor that supplies it.
		/// </summary>
		protected ShellViewModel shellViewModel;

		#region Constructor

		public BelridorMenuItem(MenuItemTypes menuItemType)
		{
			MenuItemType = menuItemType;
			// An empty string when the entry type has no InputGestureTextAttribute.
			InputGestureText = InputGestureTextAttribute.GetValue(MenuItemType);
			ChildMenuItems = new System.Collections.ObjectModel.ObservableCollection<BelridorMenuItem>();
		}

		public BelridorMenuItem(MenuItemTypes menuItemType, ShellViewModel shellViewModel) : this(menuItemType)
		{
			this.shellViewModel = shellViewModel;

			Initialize();
		}

		public BelridorMenuItem(MenuItemTypes menuItemType, string header) : this(menuItemType)
		{
			this.Header = header;
		}

		public BelridorMenuItem(MenuItemTypes menuItemType, ICommand command) : this(menuItemType)
		{
			Command = command;
		}

		public BelridorMenuItem(MenuItemTypes menuItemType, ICommand command, bool opensLink) : this(menuItemType, command)
		{
			OpensLink = opensLink;
		}

		public BelridorMenuItem(MenuItemTypes menuItemType, ICommand command, string groupMenuTag) : this(menuItemType, command)
		{
			GroupMenuTag = groupMenuTag;
		}

		public BelridorMenuItem(MenuItemTypes menuItemType, ICommand command, object commandParameter, string description = null) : this(menuItemType, command)
		{
			CommandParameter = commandParameter;
			Description = description;
		}

		public BelridorMenuItem(MenuItemTypes menuItemType, ICommand command, object commandParameter, ShellViewModel shellViewModel) : this(menuItemType, command, commandParameter)
		{
			this.shellViewModel = shellViewModel;

			Initialize();
		}

		/// <summary>
		/// The delegate is invoked once here, before the body runs, to supply the initial command.
		/// </summary>
		public BelridorMenuItem(MenuItemTypes menuItemType, Func<ICommand> commandDelegate, ShellViewModel shellViewModel) : this(menuItemType, commandDelegate())
		{
			this.shellViewModel = shellViewModel;
			this.commandDelegate = commandDelegate;

			Initialize();
		}

		public BelridorMenuItem(MenuItemTypes menuItemType, ICommand command, ShellViewModel shellViewModel) : this(menuItemType, command)
		{
			this.shellViewModel = shellViewModel;

			Initialize();
		}

		public BelridorMenuItem(MenuItemTypes menuItemType, string header, ShellViewModel viewModel) : this(menuItemType, header)
		{
			this.shellViewModel = viewModel;
			
			Initialize();
		}

		public BelridorMenuItem(MenuItemTypes menuItemType, ICommand command, string groupMenuTag, ShellViewModel viewModel) : this(menuItemType, command, groupMenuTag)
		{
			this.shellViewModel = viewModel;

			Initialize();
		}

		/// <summary>
		/// CommandParameter holds the default value until RefreshCommandParameters evaluates the
		/// delegate.
		/// </summary>
		public BelridorMenuItem(MenuItemTypes menuItemType, ICommand command, object defaultCommandParameter, Func<object> commandParameterDelegate, string description = null) : this(menuItemType, command)
		{
			CommandParameter = defaultCommandParameter;
			this.commandParameterDelegate = commandParameterDelegate;
			Description = description;
		}

		#endregion

		#region Public Properties

		public MenuItemTypes MenuItemType { get; private set; }

		public string GroupMenuTag { get; private set; }

		public string InputGestureText { get; private set; }

		public string Header
		{
			get
			{
				// A null or empty stored header falls back to the entry type's value string, which
				// is then cached. Setting an empty header therefore restores the default on the
				// next read, with no notification for the fallback.
				if (string.IsNullOrEmpty(header))
				{
					header = MenuItemType.GetValueString();
				}

				return header;
			}
			set
			{
				if (header != value)
				{
					header = value;
					OnPropertyChanged(nameof(Header));
				}
			}
		}

		/// <summary>
		/// Example: the entry type SwitchToView gives Menu_SwitchToView.
		/// </summary>
		public string AutomationId => $"Menu_{MenuItemType}";

		public string Description { get; private set; }

		public System.Collections.ObjectModel.ObservableCollection<BelridorMenuItem> ChildMenuItems { get; set; }

		public ICommand Command { get; set; }

		public object CommandParameter { get; set; }

		/// <summary>
		/// When true, the entry is hidden during an offline server-mode session of the shell view
		/// model. With no view model, it is never hidden for this reason.
		/// </summary>
		public bool HiddenInOfflineServerMode { get; set; } = false;

		public virtual bool IsAvailable
		{
			get
			{
				bool isOfflineSession = HiddenInOfflineServerMode && (shellViewModel?.IsOfflineServerModeSession ?? false);

				// Every check must pass, and evaluation stops at the first failure. The
				// channel-type check is applied to the enum member looked up by the value's name.
				// The last check recurses into the children, so a submenu whose children are all
				// unavailable hides itself, while an entry with no children is unaffected.
				return !isOfflineSession // hidden in offline server mode session
					&& MenuItemType.IsValidForCurrentProductType()	// hidden according to product
					&& MenuItemType.IsFeatureFlagEnabled()
					&& ReportTypeAttribute.IsValidForCurrentProduct(MenuItemType) // hidden if a certain report is active
					&& ChannelAttribute.IsValidForCurrentChannelType(typeof(MenuItemTypes).GetMember(MenuItemType.ToString()).FirstOrDefault())
					&& IsAvailableInTemplatedProject()
					&& !IsMenuWithNoAvailableChildren();
			}
		}

		/// <summary>
		/// Disabled only while a templated system is being edited live and the entry type carries
		/// NotSupportedInTemplateSystemEditLiveAttribute; otherwise enabled.
		/// </summary>
		public virtual bool IsEnabled
		{
			get
			{
				bool isMenuEnabled = true;

				// hidden according to NotSupportedInTemplateSystemEditLiveAttribute
				if (ApplicationViewModel.Instance.IsTemplatedSystemInLiveEdit
					&& MenuItemType.GetAttribute<NotSupportedInTemplateSystemEditLiveAttribute>() != null)
				{
					isMenuEnabled = false;
				}

				return isMenuEnabled;
			}
		}

		public bool OpensLink { get; private set; } = false;

		#endregion

		#region INotifyPropertyChanged Interface

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Internal so subclasses can raise notifications for computed properties such as
		/// IsAvailable, which have no setter to do it.
		/// </summary>
		internal void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Does nothing for entries built without a command delegate. Otherwise it re-evaluates the
		/// delegate and notifies bindings of the new Command.
		/// </summary>
		public void RefreshCommands()
		{
			if (commandDelegate != null)
			{
				Command = commandDelegate();

				OnPropertyChanged(nameof(Command));
			}
		}

		public void RefreshCommandParameters()
		{
			if (commandParameterDelegate != null)
			{
				CommandParameter = commandParameterDelegate();

				OnPropertyChanged(nameof(CommandParameter));
			}
		}

		/// <summary>
		/// Depth-first, pre-order: this entry first, then each child's subtree. Example: a menu
		/// with children A (which has child A1) and B yields [menu, A, A1, B].
		/// </summary>
		public IList<BelridorMenuItem> GetAllMenuItems()
		{
			var allMenuItems = new List<BelridorMenuItem>
			{
				this
			};

			foreach (var childMenuItem in ChildMenuItems)
			{
				allMenuItems.AddRange(childMenuItem.GetAllMenuItems());
			}

			return allMenuItems;
		}

		/// <summary>
		/// True only for an entry that has children and none of them is available; a leaf returns
		/// false. Because child IsAvailable calls this in turn, the check walks the whole subtree.
		/// </summary>
		public bool IsMenuWithNoAvailableChildren()
		{
			bool hasMenuOptions = ChildMenuItems?.Count > 0;

			return hasMenuOptions && !ChildMenuItems.Any(child => child.IsAvailable);
		}

		#endregion

		#region Private interface

		/// <summary>
		/// Applies only when a shell view model is present and the application's template type is a
		/// templated product; otherwise the result is true. With both hidden flags set, the entry
		/// needs an existing project that is not templated. With one flag set, it needs an existing
		/// project whose database is not a template database, or not a templated system database,
		/// respectively.
		/// </summary>
		private bool IsAvailableInTemplatedProject()
		{
			bool isAvailableInTemplatedProject = true;

			if (shellViewModel != null && ApplicationViewModel.Instance.MyRoomXCTemplateType.IsTemplatedProduct())
			{
				var attribute = MenuItemType.GetAttribute<ApplicableProjectTypeAttribute>();

				if (attribute != null)
				{
					if (attribute.HiddenInProjectTemplate && attribute.HiddenInTemplatedSystem)
					{
						isAvailableInTemplatedProject = (shellViewModel.ProjectExists && !ApplicationViewModel.Instance.IsTemplatedProject);
					}
					else if (attribute.HiddenInProjectTemplate)
					{
						isAvailableInTemplatedProject = (shellViewModel.ProjectExists && !Belridor.Gulliver.TemplateProjectFramework.TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB);
					}
					else if (attribute.HiddenInTemplatedSystem)
					{
						isAvailableInTemplatedProject = (shellViewModel.ProjectExists && !Belridor.Gulliver.TemplateProjectFramework.TemplatedProjectServicesContainer.GetTemplatedSystemDBService().IsTemplatedSystemDB);
					}
				}
			}

			return isAvailableInTemplatedProject;
		}

		/// <summary>
		/// Subscribes only for entry types carrying ApplicableProjectTypeAttribute, since only
		/// those rules depend on ProjectExists or IsTemplatedProject. The application view model is
		/// watched only when both flags are set, because only that branch reads IsTemplatedProject.
		/// </summary>
		private void Initialize()
		{
			if (shellViewModel != null)
			{
				var attribute = MenuItemType.GetAttribute<ApplicableProjectTypeAttribute>();

				if (attribute != null)
				{
					shellViewModel.PropertyChanged += OnPropertyChanged;

					if (attribute.HiddenInProjectTemplate && attribute.HiddenInTemplatedSystem)
					{
						ApplicationViewModel.Instance.PropertyChanged += OnPropertyChanged;
					}
				}
			}
		}

		/// <summary>
		/// Shared by both subscriptions: an event with either property name re-raises IsAvailable
		/// through the string overload.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(ShellViewModel.ProjectExists):
				case nameof(ApplicationViewModel.IsTemplatedProject):
					{
						OnPropertyChanged(nameof(IsAvailable));
						break;
					}
			}
		}
		#endregion
	}
}
