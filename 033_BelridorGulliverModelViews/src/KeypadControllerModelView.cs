/*
 * Wraps a keypad controller domain object for binding. It exposes the controller's default
 * backlight brightness as a level enum and also writes each newly chosen brightness into the
 * general preferences, so the preference follows the last value picked. When the domain object
 * reports deletion, it removes itself from the model-view cache and then passes the change on to
 * the base handler.
 */
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// Represents a ModelView for KeypadController
	/// </summary>
	public class KeypadControllerModelView : DomainObjectModelViewBase
	{
		#region Internal Properties 

		/// <summary>
		/// Gets the Keypad Controller.
		/// </summary>
		/// <value>The keypadController.</value>
		internal KeypadController KeypadController
		{
			// The as cast yields null when the wrapped object is not a KeypadController, and the
			// property accessors below would then throw.
			get { return DomainObject as KeypadController; }
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the keypad backlight intensity.
		/// </summary>
		/// <value>The keypad backlight intensity.</value>
		public LevelValuesForKeypadBacklightBrightness DefaultBacklightIntensity
		{
			get { return (LevelValuesForKeypadBacklightBrightness)KeypadController.DefaultBacklightIntensity; }
			set
			{
				KeypadController.DefaultBacklightIntensity = (byte)value;
				// The preference is written only when it differs. With the preference at level A,
				// choosing B updates both the controller and the preference, while choosing A
				// again updates only the controller.
				if (value != (LevelValuesForKeypadBacklightBrightness)PreferenceManagerModelView.GetInstance.GetPreferenceValue(DomainObjects.Preferences.PreferenceHelper.General, DomainObjects.Preferences.PreferenceHelper.KeypadBacklightBrightness))
				{
					PreferenceManagerModelView.GetInstance.SetPreferenceValue(DomainObjects.Preferences.PreferenceHelper.General, DomainObjects.Preferences.PreferenceHelper.KeypadBacklightBrightness, (int)value);
				}
			}
		}

		#endregion

        #region Constructors

		public KeypadControllerModelView()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="KeypadControllerModelView"/> class.
        /// </summary>
        public KeypadControllerModelView(KeypadController keypadController)
		{
			InitializeMyself(keypadController);
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Catches the property changed event from underlying domain object.
		/// </summary>
		protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsDeleted")
			{
				// remove this ModelView from the ModelView cache
				ModelViewCache.Remove(this);
			}

			base.DomainObject_PropertyChanged(sender, e);
        }

		#endregion
	}
}
