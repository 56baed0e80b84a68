/*
 * Makes a number of copies of a domain object under a target by pasting repeatedly. Each copy is
 * pasted from the one before, and the copies are stored for the caller to read after execution.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class DuplicateCommand : CommandBase
    {
        internal DomainObjectBase Source { get; private set; }
        internal int CloneCount { get; private set; }
        internal IEnumerable<DomainObjectBase> ClonedObject { get; set; }
        public DuplicateCommand(DomainObjectBase sourceObject, DomainObjectBase targetObject, int cloneCount) : base(targetObject)
        {
            Source = sourceObject;
            CloneCount = cloneCount;
        }

        protected override void ExecuteDo()
        {
            // Paste the cloned object under the target object
            List<DomainObjectBase> clones = new List<DomainObjectBase>();

            // With CloneCount 3, the source pastes c1, c1 pastes c2 and c2 pastes c3, so
            // ClonedObject is [c1, c2, c3] and Source ends as c3. A count of zero or less yields
            // an empty list and leaves Source unchanged.
            for (int i = 0; i < CloneCount; ++i)
            {
                clones.Add(Source.PasteIn((DomainObjectBase)Target, true));
                Source = clones[clones.Count - 1];
            }

            ClonedObject = clones;
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.UNDO_NOT_SUPPORTED);
        }

        protected override string GetName()
        {
            return "DuplicateCommand";
        }

        public override object[] CommandParameters
        {
            get { return new object[] { Target, Source }; }
        }
    }
}
