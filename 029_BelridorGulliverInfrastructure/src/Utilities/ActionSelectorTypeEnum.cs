/*
 * Base for enum values used as action selectors. It adds an IsLoaded flag that notifies through
 * the inherited OnPropertyChanged, plus an automation id joined from type and field names, so
 * field Save on class MenuAction gives MenuAction_Save.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    /// <summary>
    /// Base class for action selectors.
    /// </summary>
    public abstract class ActionSelectorTypeEnum : NotifiableTypeSafeEnum
    {
        /// <summary>
        /// Represents value of whether the action selector is displayed after main content is loaded.
        /// </summary>
        private bool isLoaded = true;

        /// <summary>
        /// Gets or sets a value indicating whether the action selector is displayed after main content is loaded.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                return this.isLoaded;
            }

            set
            {
                if (value != this.isLoaded)
                {
                    this.isLoaded = value;
                    this.OnPropertyChanged("IsLoaded");
                }
            }
        }

        /// <summary>
        /// Gets the UI Automation Id of the possibly associated control.
        /// </summary>
        public string AutomationId => this.GetType().Name + "_" + this.Name;
    }
}
