/*
 * Adds a faceplate system group colour to a Project from a FaceplateSystemGroupInfo. The colour is
 * appended when the index is -1 and inserted at the given index otherwise. Undo is not supported.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddFacePlateSystemGroupColorCommand : CommandBase
    {
        private FaceplateSystemGroupInfo faceplateSystemGroupInfo;
        int index;
        /// <summary>
        /// Delegates to the index constructor with -1. The assignment in its body stores the same
        /// info again.
        /// </summary>
        internal AddFacePlateSystemGroupColorCommand(ProjectDomainObjectBase parent, FaceplateSystemGroupInfo faceplateSystemGroupInfo)
            : this(parent, faceplateSystemGroupInfo, -1)
        {
            this.faceplateSystemGroupInfo = faceplateSystemGroupInfo;
        }
        internal AddFacePlateSystemGroupColorCommand(ProjectDomainObjectBase parent, FaceplateSystemGroupInfo faceplateSystemGroupInfo, int index)
            : base(parent)
        {
            this.faceplateSystemGroupInfo = faceplateSystemGroupInfo;
            this.index = index;
        }

        protected override void ExecuteDo()
        {
            if (index == -1)
            {
                ((Project)Target).AddNewFaceplateSystemGroupColorInternal(faceplateSystemGroupInfo);
            }
            else
            {
                ((Project)Target).AddNewFaceplateSystemGroupColorInternal(index, faceplateSystemGroupInfo);
            }
        }

        protected override void UndoDo()
        {
            throw new NotSupportedException();
        }

        protected override string GetName()
        {
            // The returned name reads "AddNewFaceplate…", which differs from the class name in
            // both the added "New" and the case of "p".
            return "AddNewFaceplateSystemGroupColorCommand";
        }
        /// <summary>
        /// Reports the target, the info and the index, including -1 when no index was given.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                return new object[]
                {
                   Target,faceplateSystemGroupInfo,index
                };
            }
        }
    }
}
