/*
 * Holds a room type's name, label and palette colour, and raises PropertyChanged when any of these
 * values actually changes. A shared None instance stands for the default room type; it has an
 * empty label and no colour.
 */
using System;
using System.ComponentModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Abstraction for RoomType class.
    /// </summary>
    [Serializable]
    public class RoomType : INotifyPropertyChanged
    {
        private string name;
        private string label;
        private AreaTemplateColorInfo templateColorInfo;

        /// <summary>
        /// Stays null until None is first read, then keeps that single instance for the rest of the
        /// process.
        /// </summary>
        private static RoomType none = null;

        public static RoomType None
        {
            get
            {
                // The None name is resolved from the localization manager when None is first
                // accessed and is not updated after that, even if the language changes later.
                if (none == null)
                {
                    none = new RoomType()
                    {
                        Name = VisualIdManager.GetManager().GetString(I18NStringKey.RES_GLOBAL_None),
                        Label = string.Empty,
                    };
                }
                return none;
            }
        }

        /// <summary>
        /// Gets the name of this object.
        /// </summary>
        /// <value>The name of the object.</value>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                //Check if the value got changed
                if (name != value)
                {
                    name = value;
                    // The event fires only after the field has been updated, so handlers see the
                    // new value.
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets the label of this object.
        /// </summary>
        /// <value>The label of the object.</value>
        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                //Check if the value got changed
                if (label != value)
                {
                    label = value;
                    OnPropertyChanged("Label");
                }
            }
        }

        /// <summary>
        /// Gets or sets the area template color info
        /// </summary>
        public AreaTemplateColorInfo TemplateColorInfo
        {
            get
            {
                return templateColorInfo;
            }

            set
            {
                //Check if the value got changed
                if (templateColorInfo != value)
                {
                    templateColorInfo = value;
                    // A change is detected with the != operator, so assigning an equal colour
                    // object can still count as a change unless AreaTemplateColorInfo defines that
                    // operator.
                    OnPropertyChanged("TemplateColorInfo");
                }
            }
        }

        public bool IsDefault
        {
            get
            {
                // The current localized None text is compared on every read, so any room type
                // whose name matches counts as default, not just the shared None instance.
                return Name == VisualIdManager.GetManager().GetString(I18NStringKey.RES_GLOBAL_None);
            }
        }

        /// <summary>
        /// Property changed event which notifies if user changes the Name or Label from GUI or programatically.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // When no handler is subscribed, the change is stored without raising anything.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
