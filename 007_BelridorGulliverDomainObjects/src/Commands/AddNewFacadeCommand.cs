/*
 * Adds a facade of a given FacadeType to a Domain as a command. ExecuteDo forwards the type to the
 * Domain, and undo always throws.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewFacadeCommand : CommandBase
    {
        private FacadeType facadeType;

        private Belridor.Gulliver.Infrastructure.I18N.IBelridorI18NReaderInstance stringManager = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// The parameter is typed as ProjectDomainObjectBase, but ExecuteDo casts Target to Domain,
        /// so only a Domain parent works.
        /// </summary>
        internal AddNewFacadeCommand(ProjectDomainObjectBase parent, FacadeType facadeType)
            : base(parent)
        {
            this.facadeType = facadeType;
        }

        protected override void ExecuteDo()
        {
            ((Domain)Target).AddNewFacadeInternal(facadeType);
        }

        protected override void UndoDo()
        {
            throw new Exception(stringManager.GetExceptionString(LDExceptionStringKeys.InvalidOperation, new object[] { "AddNewFacadeCommand", "UndoDo" }));
        }

        protected override string GetName()
        {
            return "AddNewFacadeCommand";
        }

        /// <summary>
        /// Reports the facade type by its description and its angle in degrees, not as an object.
        /// </summary>
        public override object[] CommandParameters
        {
            get
            {
                return new object[]
                {
                    Target, facadeType.Description, facadeType.AngleInDegrees
                };
            }
        }
    }
}
