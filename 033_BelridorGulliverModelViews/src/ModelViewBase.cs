/*
 * Base for view models that carry selection, cut and expansion as ContextualValue<bool> objects,
 * plain enabled and mode values, and delegates that decide drag, drop and hover. Subclasses call
 * InitializeMyself to create the three contextual values and to run a check that logs a warning
 * when the view model is built on a dispatcher other than the application's. CopyInternalState
 * takes all of these settings from another instance. Mode and IsEnabled raise a change
 * notification only when their value actually differs.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// View Model Base object.
	/// </summary>
	[BelridorLogging]
	public abstract class ModelViewBase : NotifiableDependencyObjectBase, IContextAware
	{
		/// <summary>
		/// Assigned only in InitializeMyself, each bound to this object and its property's name.
		/// </summary>
		private ContextualValue<bool> isSelected;
		private ContextualValue<bool> isCut;
		private ContextualValue<bool> isExpanded;

		/// <summary>
		/// Gets or sets a value indicating whether this instance is selected.
		/// </summary>
		/// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
		public virtual ContextualValue<bool> IsSelected
		{
			get { return isSelected; }
			// The setter passes the incoming value to Set on the existing instance rather than
			// replacing the field, so the instance created in InitializeMyself stays in place.
			set { isSelected.Set(value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this object is expanded.
		/// </summary>
		/// <value><c>true</c> if this object is expanded; otherwise, <c>false</c>.</value>
		public virtual ContextualValue<bool> IsExpanded
		{
			get { return this.isExpanded; }
			set { this.isExpanded.Set(value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is cut.
		/// </summary>
		/// <value><c>true</c> if this instance is cut; otherwise, <c>false</c>.</value>
		public virtual ContextualValue<bool> IsCut
		{
			get { return isCut; }
			set { isCut.Set(value); }
		}

		/// <summary>
		/// Gets or sets the mode.
		/// </summary>
		/// <value>The mode.</value>
		public virtual ModelViewModes Mode
		{
			get { return this.mode; }
			set
			{
				// Equal values are ignored, so bindings are not notified for a no-op assignment.
				if (this.mode != value)
				{
					this.mode = value;
					this.OnPropertyChanged(nameof(this.Mode));
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is enabled.
		/// </summary>
		/// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
		public virtual bool IsEnabled
		{
			get => this.isEnabled;
			set
			{
				if (this.isEnabled != value)
				{
					this.isEnabled = value;
					this.OnPropertyChanged(nameof(this.IsEnabled));
				}
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether this instance can drag.
		/// </summary>
		/// <value>A delegate that evaluates whether this instance can be dragged.</value>
		public virtual CanDragDelegate CanDragObject { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance can drop on this object with given source.
		/// </summary>
		/// <value>A delegate that evaluates whether an input can be dropped onto this instance.</value>
		public virtual CanDropDelegate CanDropObject { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance can hover over selected object.
		/// </summary>
		/// <value>A delegate that evaluates whether an input can hover over this instance.</value>
		public virtual CanHoverDelegate CanHoverObject { get; set; }

		/// <summary>
		/// Copies the internal state.
		/// </summary>
		/// <param name="modelView">The model view.</param>
		public virtual void CopyInternalState(ModelViewBase modelView)
		{
			// Delegates are shared by reference, so both instances use the same drag, drop and
			// hover logic.
			this.CanDragObject = modelView.CanDragObject;
			this.CanDropObject = modelView.CanDropObject;
			this.CanHoverObject = modelView.CanHoverObject;
			// The three contextual values go through their setters, so the other instance's values
			// are passed to Set on this object's own instances; InitializeMyself must already have
			// run here.
			this.IsCut = modelView.IsCut;
			// IsEnabled and Mode are written to their fields directly, so no change notification
			// is raised for them during the copy.
			this.isEnabled = modelView.IsEnabled;
			this.IsExpanded = modelView.IsExpanded;
			this.IsSelected = modelView.IsSelected;
			this.mode = modelView.Mode;
		}

		/// <summary>
		/// Initializes the myself.
		/// </summary>
		protected virtual void InitializeMyself()
		{
			this.isSelected = new ContextualValue<bool>(this, nameof(this.IsSelected));
			this.isCut = new ContextualValue<bool>(this, nameof(this.IsCut));
			this.isExpanded = new ContextualValue<bool>(this, nameof(this.IsExpanded));
			// Runs after the contextual values exist, so a logged warning never leaves them
			// unassigned.
			this.TryLogWhenCreatedOnAnotherThread();
		}

		private void TryLogWhenCreatedOnAnotherThread()
		{
			try
			{
				// When Application.Current is null, for example with no WPF application running,
				// the check is skipped; otherwise this object's dispatcher is compared with the
				// application's.
				if (Application.Current is not null && Application.Current.Dispatcher != base.Dispatcher)
				{
					// should not use stackTrace to get threadId coz' this is only for ViewModel used in Main thread, and we shouldn't overload it with additional threads creating it.
					throw new WrongThreadException("ModelView created from off main thread");
				}
			}
			catch (WrongThreadException ex)
			{
				// The thread mismatch is only logged with the exception attached; it does not stop
				// construction.
				Log.LogWarning(ex, "ModelView created from off main thread: {Type}", this.GetType());
			}
			catch (Exception ex)
			{
				// Any other failure inside the check is logged as an error and swallowed, so the
				// check itself does not interrupt InitializeMyself.
				Log.LogError(ex);
			}
		}

		private static ILogger<ModelViewBase> Log
		{
			get { return BelridorLogging<ModelViewBase>.Log; }
		}

		/// <summary>
		/// Defaults: a new view model is enabled and in View mode.
		/// </summary>
		private bool isEnabled = true;
		private ModelViewModes mode = ModelViewModes.View;

		/// <summary>
		/// A private type, so the first catch above handles only this deliberate throw and every
		/// other exception falls to the general catch.
		/// </summary>
		private sealed class WrongThreadException : InvalidOperationException
		{
			public WrongThreadException(string message) : base(message)
			{
			}
		}
	}
}
