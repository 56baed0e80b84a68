/*
 * Wraps an LED domain object that belongs to a control-station device. It exposes the backlight
 * component type, a lazily built collection of backlight component model views, and a flag derived
 * from the nightlight intensity. Changes to the nightlight intensity are announced again as
 * changes to that flag.
 */
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// Represents a ModelView for Led
	/// </summary>
	public class LedModelView : RuntimeDomainObjectModelViewBase, IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>
    {
        #region Fields         
        private BacklightComponentModelViewCollection backlightComponentModelViewCollection;

        #endregion

        #region Internal Properties 

        internal Led Led
		{
			get { return DomainObject as Led; }
        }

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets whether the active intensity is ignored in favour of the nightlight intensity.
		/// </summary>
		public bool IgnoreActiveIntensity
		{
			get
			{
				// The flag is true only when the parent is a ControlStationDeviceModelView whose
				// keypad flag tested here is set and the nightlight intensity is above zero; any
				// other parent, or none, gives false.
				var parent = ParentModelView as ControlStationDeviceModelView;

				bool isNightlightIntensityOn = false;
				if (parent != null && parent.IsPalladiomKeypad)
				{
					isNightlightIntensityOn = Led.NightlightIntensity > 0;
				}
							
				return isNightlightIntensityOn;
			}

			set
			{
				// Writing true stores intensity 1 and false stores 0, whatever the parent. On a
				// parent without that keypad flag, the getter still reads false after true is set.
				Led.NightlightIntensity = (byte)(value ? 1 : 0);
			}
		}

        /// <summary>
		/// Gets the backlight component type.
		/// </summary>
        public BacklightComponentType BacklightComponentType
        {
            get
            {
                return Led.BacklightComponentType;
            }
        }
		#endregion

		#region Modelviews
		/// <summary>
		/// Gets the backlight components model view collection.
		/// </summary>
		/// <value>The backlight components model view collection.</value>
		public BacklightComponentModelViewCollection BacklightComponentModelViewCollection
		{
			get
			{
				if (this.backlightComponentModelViewCollection == null)
				{
					// Built on first access and reused afterwards, it wraps the domain object's
					// observable backlight components with this model view as parent.
					this.backlightComponentModelViewCollection = new BacklightComponentModelViewCollection(this.Led.ObservableBacklightComponents, this);
				}
				return this.backlightComponentModelViewCollection;
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Catches the property changed event from underlying domain object.
		/// </summary>
		protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.DomainObject_PropertyChanged(sender, e);

			if (e.PropertyName == "NightlightIntensity")
			{
				RaisePropertyChangedEvent(nameof(IgnoreActiveIntensity));
			}
        }

		#endregion
	}
}
