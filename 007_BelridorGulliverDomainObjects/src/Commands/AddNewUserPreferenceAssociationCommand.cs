/*
 * Command that links a User target to a user preference through the user's internal add method.
 * The resulting association is exposed through a property.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewUserPreferenceAssociationCommand : CommandBase
    {
        Belridor.Gulliver.DomainObjects.Preferences.UserPreference userPreference;
        UserPreferenceAssociation userPreferenceAsociation;
        public UserPreferenceAssociation UserPreferenceAsociation
        {
            get { return userPreferenceAsociation; }
        }
        internal AddNewUserPreferenceAssociationCommand(User user, Belridor.Gulliver.DomainObjects.Preferences.UserPreference userPreference)
            : base(user)
        {
            this.userPreference = userPreference;
        }

        protected override void ExecuteDo()
        {
            // A null preference makes execution do nothing and leaves the association property
            // null.
            if (this.userPreference != null)
            {
                this.userPreferenceAsociation = ((User)Target).AddNewUserPreferenceAssociationInternal(this.userPreference);
            }
        }

        protected override void UndoDo()
        {
            this.userPreferenceAsociation.Delete();
        }

        protected override string GetName()
        {
            // Returns a fixed string rather than the class name.
            return "AddNewUserPreferenceCommand";
        }

        public override object[] CommandParameters
        {
            // Reports the user target and the preference as the command's parameters.
            get { return new object[] { Target, userPreference }; }
        }
    }
}
