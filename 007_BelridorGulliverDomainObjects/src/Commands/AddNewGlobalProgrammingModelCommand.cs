/*
 * Adds a programming model of a given object type to a Domain. It reuses AddNewChildCommand's
 * stored type, name and index and its child field, but calls the Domain's programming-model
 * methods instead. Each constructor passes its arguments straight to the matching base
 * constructor.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewGlobalProgrammingModelCommand : AddNewChildCommand
    {

        internal AddNewGlobalProgrammingModelCommand(Domain parentDomain, ObjectType programmingModelType)
            : base( parentDomain,  programmingModelType)
        {
        }

        internal AddNewGlobalProgrammingModelCommand(Domain parentDomain, ObjectType programmingModelType, string name)
            : base(parentDomain, programmingModelType, name)
        {
        }

        internal AddNewGlobalProgrammingModelCommand(Domain parentDomain, ObjectType programmingModelType, string name, int index)
            : base(parentDomain, programmingModelType, name, index)
        {
        }

        protected override void ExecuteDo()
        {      
            // A name and an index together take the first branch, a name alone the second, and an
            // index alone the third. With neither, an empty name is passed explicitly. Example:
            // the name "Scenes" with index -1 goes to the second call. Every branch stores the
            // result in the inherited child field.
            if (!string.IsNullOrEmpty(ChildName) && Index != -1)
            {
                child = ((Domain)Target).AddNewProgrammingModelInternal(ChildName, ChildObjectType, Index);
                return;
            }
            else if (!string.IsNullOrEmpty(ChildName))
            {
                child = ((Domain)Target).AddNewProgrammingModelInternal(ChildName, ChildObjectType);
                return;
            }
            else if (Index != -1)
            {
                child = ((Domain)Target).AddNewProgrammingModelInternal(ChildObjectType, Index);
                return;
            }
            else
            {
                child = ((Domain)Target).AddNewProgrammingModelInternal(string.Empty, ChildObjectType);
            }
        }

        protected override string GetName()
        {
            return "AddNewGlobalProgrammingModelCommand";
        }
    }

}
