/*
 * Adds a secured-access setting to an area template as an undoable command. The constructor stores
 * a standalone QS template button group info. ExecuteDo passes that info to the template's
 * AddNewSecuredAccessTemplateSettingInternal and keeps the created setting, which UndoDo deletes.
 * CommandParameters returns the target together with the same info.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;

    /// <summary>
    /// This command adds secured access setting to the AreaTemplate
    /// </summary>
    internal class AddNewSecuredAccessTemplateSettingCommand : CommandBase
    {
        /// <summary>
        /// Child secured setting
        /// </summary>
        protected DomainObjectBase child;

        /// <summary>
        /// Button Group Info.
        /// </summary>
        private StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo;

        /// <summary>
        /// Gets the button group information.
        /// </summary>
        /// <value>The button group information.</value>
        internal StandAloneQSTemplateButtonGroupInfo StandAloneQSTemplateButtonGroupInfo
        {
            // ExecuteDo reads the info through this property, so the template receives exactly
            // what was given at construction.
            get { return this.standAloneQSTemplateButtonGroupInfo; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSecuredAccessTemplateSettingCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="standAloneQSTemplateButtonGroupInfo">The standalone QS template button group info.</param>
        public AddNewSecuredAccessTemplateSettingCommand(DomainObjectBase parent, StandAloneQSTemplateButtonGroupInfo standAloneQSTemplateButtonGroupInfo)
            : base(parent)
        {
            // The info is stored as given and is not read until ExecuteDo runs.
            this.standAloneQSTemplateButtonGroupInfo = standAloneQSTemplateButtonGroupInfo;
        }

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        /// 1. Create instance of the child object.
        /// Parent will automatically add the child to its list of
        /// Child Object when this field is created.
        /// </summary>
        protected override void ExecuteDo()
        {
            // The constructor accepts any DomainObjectBase, but the target is cast to AreaTemplate
            // here, so a target of another type throws InvalidCastException.
            child = ((AreaTemplate)this.Target).AddNewSecuredAccessTemplateSettingInternal(this.StandAloneQSTemplateButtonGroupInfo);
        }

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        ///    Delete the added object
        /// </summary>
        protected override void UndoDo()
        {
            // Deletes the setting that ExecuteDo created. child is null until ExecuteDo has run.
            child.Delete();
        }

        /// <summary>
        /// Gets the name for this command
        /// </summary>
        protected override string GetName()
        {
            return "AddNewSecuredAccessTemplateSetting";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Returns the target and the button group info, which are the two constructor
                // arguments.
                return new object[] { this.Target, this.standAloneQSTemplateButtonGroupInfo };
            }
        }
    }
}
