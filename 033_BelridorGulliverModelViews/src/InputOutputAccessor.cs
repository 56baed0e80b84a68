/*
 * Base for view-model objects that expose one configurable input or output value, its list of
 * allowed device data options and a display label. The option list is built lazily: the first read
 * of DataOptions calls the subclass's InitializeInputOutputOptions, which is expected to fill the
 * protected dataOptions field. The label prefers a custom label given at construction and
 * otherwise falls back to the option type's own label. Disposal runs OnDispose at most once.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// Accessor for data which need to be set on configuration file for an specific command control or status.
	/// </summary>
	public abstract class InputOutputAccessor : NotifiableDependencyObjectBase, IDisposable
	{
		/// <summary>
		/// Gets or sets the custom label.
		/// </summary>
		/// <value>The custom label.</value>
		private string CustomLabel { get; set; }
		/// <summary>
		/// The input device options.
		/// </summary>
		protected IList<DeviceDataOptions> dataOptions;
		/// <summary>
		/// A value indicating whether this instance is disposed.
		/// </summary>
		private bool isDisposed;

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>The type.</value>
		public InputOutputOptionType Type { get; protected set; }

		/// <summary>
		/// Gets the data options.
		/// </summary>
		/// <value>The data options.</value>
		public IList<DeviceDataOptions> DataOptions
		{
			get
			{
				// If InitializeInputOutputOptions leaves dataOptions null, every read calls it
				// again and the getter returns null.
				if (dataOptions == null)
				{
					InitializeInputOutputOptions();
				}
				
				return dataOptions;
			}
		}

		/// <summary>
		/// Gets the label.
		/// </summary>
		/// <value>The label.</value>
		public string Label
		{
			get
			{
				// A null or empty custom label counts as absent, so it gives the same label as the
				// one-argument constructor.
				if (!string.IsNullOrEmpty(CustomLabel))
				{
					return CustomLabel;
				}
				else
				{
					return this.Type.Label;
				}
			}
		}

		/// <summary>
		/// Gets or sets the data.
		/// </summary>
		/// <value>The data.</value>
		public abstract object Data { get; protected set; }

		/// <summary>
		/// Gets a value indicating whether the customize column link can be shown.
		/// </summary>
		public bool CanShowCustomizeColumnLink { get; protected set; }

		
		/// <summary>
		/// Initializes a new instance of the <see cref="InputOutputAccessor"/> class.
		/// </summary>
		/// <param name="optionTypes">The option types.</param>
		protected InputOutputAccessor(InputOutputOptionType optionTypes)
		{
			// Both constructors start with the customize-column link shown; subclasses can clear
			// it through the protected setter.
			this.Type = optionTypes;
			this.CanShowCustomizeColumnLink=true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InputOutputAccessor"/> class.
		/// </summary>
		/// <param name="optionTypes">The option types.</param>
		/// <param name="customLabelValue">The custom label value.</param>
		protected InputOutputAccessor(InputOutputOptionType optionTypes, string customLabelValue)
		{
			this.Type = optionTypes;
			this.CustomLabel = customLabelValue;
			this.CanShowCustomizeColumnLink=true;
		}

		/// <summary>
		/// Initializes the input output options.
		/// </summary>
		protected abstract void InitializeInputOutputOptions();

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
		public override string ToString()
		{
			// Returns an empty string regardless of label or data; the display text is in Label.
			return string.Empty;
		}

		#region Implementation of IDisposable

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The isDisposed flag makes every call after the first do nothing, so OnDispose runs at
		/// most once.
		/// </summary>
		private void Dispose(bool isDisposing)
		{
			if(!isDisposed)
			{
				if(isDisposing)
				{
					OnDispose();
				}

				// Set even when isDisposing is false, so a later call cannot run OnDispose either.
				isDisposed = true;
			}
		}
		#endregion
	}
}
