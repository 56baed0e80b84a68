/*
 * Adds a scene template under a scene controller as an undoable command. It works the same way as
 * the scene command but creates an ObjectType.SceneTemplate child. ExecuteDo keeps the created
 * template and UndoDo deletes it.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Command to add SceneTemplate as child of SceneController
    /// </summary>
    internal class AddNewSceneControllerChildSceneTemplateCommand : CommandBase
    {
        #region Construction
        /// <summary>
        /// ExecuteDo sets this and UndoDo needs it, so undo assumes the command has already
        /// executed.
        /// </summary>
        SceneTemplate child;

        /// <summary>
        /// The controller receives this as the number of the default scene whose contents the
        /// template starts from.
        /// </summary>
        uint defaultSceneNumberToCopy;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddNewSceneControllerChildSceneTemplateCommand"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="defaultSceneNumberToCopy">The default scene number to copy.</param>
        internal AddNewSceneControllerChildSceneTemplateCommand(ProjectDomainObjectBase parent, uint defaultSceneNumberToCopy)
            : base(parent)
        {
            this.defaultSceneNumberToCopy = defaultSceneNumberToCopy;
        }
        #endregion

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        /// 1. Create instance of the child object.
        /// Parent will automatically add the child to its list of
        /// Child Object when this field is created.
        /// </summary>
        protected override void ExecuteDo()
        {
            // The target must be a SceneController and the returned object a SceneTemplate.
            // Otherwise a cast throws InvalidCastException.
            child = (SceneTemplate)((SceneController)this.Target).AddNewChildInternal(ObjectType.SceneTemplate, defaultSceneNumberToCopy);
        }

        /// <summary>
        /// virtual method(inherited from CommandBase )
        /// defines the following actions 
        ///    Delete the added object
        /// </summary>
        protected override void UndoDo()
        {
            // Removes the template that ExecuteDo created.
            child.Delete();
        }

        /// <summary>
        /// Gets the name for this command
        /// </summary>
        protected override string GetName()
        {
            return "AddNewSceneControllerChildSceneTemplateCommand";
        }

        public override object[] CommandParameters
        {
            get
            {
                // Returns the target and the scene number, which are the same values the
                // constructor took.
                return new object[] { this.Target, defaultSceneNumberToCopy };
            }
        }
    }
}
