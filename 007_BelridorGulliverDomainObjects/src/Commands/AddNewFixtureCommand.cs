/*
 * Adds a fixture of a given object type and load type to a Project, optionally with
 * integrated-control model info and a model number. It keeps the fixture that the Project returns.
 * The short constructor passes null info and an empty model number. Undo always throws.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    class AddNewFixtureCommand : CommandBase
    {
        private const string UndoDoMethodName = "UndoDo";
        private const string CommandName = "AddNewFixtureCommand";
        private ObjectType childObjectType;
        private LoadType loadType;
        private ModelInfo integratedControlInfo;
        private string modelNumber;
        /// <summary>
        /// ExecuteDo sets this from the Project's return value. Nothing else in this class reads
        /// it.
        /// </summary>
        private Fixture addedFixture;

        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public AddNewFixtureCommand(Project parent, ObjectType childObjectType, LoadType loadType, ModelInfo integratedControlInfo,string modelNumber) : base(parent)
        {
            this.childObjectType = childObjectType;
            this.loadType = loadType;
            this.integratedControlInfo = integratedControlInfo;
            this.modelNumber = modelNumber;
        }

        public AddNewFixtureCommand(Project parent, ObjectType childObjectType, LoadType loadType) : this(parent, childObjectType, loadType, null,string.Empty)
        {
        }

        protected override void ExecuteDo()
        {
            addedFixture = ((Project)Target).AddNewFixtureInternal(childObjectType, loadType, integratedControlInfo,modelNumber);
        }

        protected override void UndoDo()
        {
            // Uses the shared constants, so this message and GetName report the same command name.
            throw new Exception(stringManager.GetExceptionString(LDExceptionStringKeys.InvalidOperation, new object[] { CommandName, UndoDoMethodName }));
        }

        protected override string GetName()
        {
            return CommandName;
        }
    }
}
