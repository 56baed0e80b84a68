/*
 * Describes one custom button-group template for binding in the user interface. It holds a
 * programming type, a display description and a non-mapped-other flag. The constructor stores the
 * type and loads a localized default description. Only Description raises PropertyChanged by
 * itself. Changes to the other two values reach bound controls only if a caller also calls
 * OnPropertyChanged with the property name.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System.ComponentModel;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Defines one Custom template.
    /// </summary>
    public class ButtonGroupCustomTemplate : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields are changed only through the properties below.
        /// </summary>
        private ButtonGroupProgrammingType programmingType;
        private string description;
        private bool isNonMappedOther;

        /// <summary>
        /// Notified when the property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the programming type.
        /// </summary>
        /// <value>
        /// The programming type.
        /// </value>
        public ButtonGroupProgrammingType ProgrammingType 
        {
            get
            {
                return this.programmingType;
            }

            set
            {
                // Raises no PropertyChanged, so bound controls do not see a new programming type
                // by themselves.
                this.programmingType = value;
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description 
        {
            get
            {
                return this.description;
            }

            set
            {
                // The event is raised even when the new text equals the old one.
                this.description = value;
                this.OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is non mapped other.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is non mapped other; otherwise, <c>false</c>.
        /// </value>
        public bool IsNonMappedOther
        {
            get
            {
                return this.isNonMappedOther;
            }

            set
            {
                // Changes silently, just like ProgrammingType.
                this.isNonMappedOther = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonGroupCustomTemplate" /> class.
        /// </summary>
        /// <param name="buttonGroupProgrammingType">The programming type of the template.</param>
        public ButtonGroupCustomTemplate(ButtonGroupProgrammingType buttonGroupProgrammingType)
        {
            // Set through the property, so the template holds its type before the description is
            // loaded.
            this.ProgrammingType = buttonGroupProgrammingType;
            // The empty argument array means no format values are inserted into the localized
            // string; nothing can be subscribed yet, so the notification raised here reaches no
            // one.
            this.Description = VisualIdManager.GetManager().GetString(I18NStringKey.SID_ButtonGroup, new object[] { });
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged" /> event.
        /// </summary>
        /// <param name="name">The name.</param>
        public void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                // This instance is passed as the sender, and the name is passed unchecked.
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
