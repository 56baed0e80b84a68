/*
 * Applies a named property value to a scene and passes along a flag that tells the scene whether
 * its name must change as well. The scene's internal method does the work. The stored name, value
 * and flag are exposed for callers that inspect the command.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class SetIconBasedScenePropertiesCommand : CommandBase
    {
        private string propertyName;
        private object propertyValue;
        private bool isNameChangeRequired;
        private const string CommandName = "SetIconBasedScenePropertiesCommand";

        public SetIconBasedScenePropertiesCommand(IDomainObject target, string propertyName, object propertyValue, bool isNameChangeRequired) : base(target)
        {
            this.propertyName = propertyName;
            this.propertyValue = propertyValue;
            this.isNameChangeRequired = isNameChangeRequired;
        }

        internal string PropertyName
        {
            get { return this.propertyName; }
        }
        internal object PropertyValue
        {
            get { return this.propertyValue; }
        }
        internal bool IsNameChangeRequired
        {
            get { return this.isNameChangeRequired; }
        }

        protected override void ExecuteDo()
        {
            // The type test turns a non-scene target into a no-op instead of a failed cast.
            if (Target is Scene)
                (Target as Scene).SetIconBasedScenePropertiesInternal(this.propertyName, this.propertyValue, this.isNameChangeRequired);
        }

        protected override void UndoDo()
        {
        }

        protected override string GetName()
        {
            return CommandName;
        }
    }
}
