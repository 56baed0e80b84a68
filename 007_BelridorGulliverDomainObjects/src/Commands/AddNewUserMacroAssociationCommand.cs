/*
 * Command that links a User target to a macro preset. It keeps the created association so that
 * undo can delete it.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewUserMacroAssociationCommand : Belridor.Gulliver.Infrastructure.CommandFramework.CommandBase
    {
        UserMacroAssociation userMacroAssociation;
        Preset macroPreset;
        /// <summary>
        /// Exposes the preset supplied at construction, so callers can see which macro the command
        /// links.
        /// </summary>
        internal Preset MacroPreset
        {
            get { return macroPreset; }
        }
        
        public AddNewUserMacroAssociationCommand(User parent, Preset macroPreset) : base(parent)
        {
            this.macroPreset = macroPreset;
        }

        protected override void ExecuteDo()
        {
            userMacroAssociation = ((User)Target).AddNewUserMacroAssociationInternal(macroPreset);
        }

        protected override void UndoDo()
        {
            // Deletes the association made by ExecuteDo, so it must follow an execution.
            userMacroAssociation.Delete();
        }

        protected override  string GetName()
        {
            return this.GetType().Name;
        }

    }
}
