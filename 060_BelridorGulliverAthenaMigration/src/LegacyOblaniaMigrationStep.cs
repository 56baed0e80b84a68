/*
 * Removes legacy Oblania (K-Net) content from a project. The base class treats the step as
 * applicable when it finds Oblania links, K-Net fixtures or qualifying loads, and this class adds
 * K-Net annotation templates as another trigger. Execute lets the base delete the links first,
 * then deletes each K-Net annotation template as unsupported.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;
namespace Belridor.Gulliver.AthenaMigration
{
    internal class LegacyOblaniaMigrationStep : MigrateNonAthenaProductToAthenaStepBase
    {
        #region  ~Override 

        public override bool IsApplicable(MigrationStepParameter migrationStepParameter)
        {
            // Short-circuits: annotations are queried only when the base finds nothing.
            return base.IsApplicable(migrationStepParameter) ||
            this.GetOblaniaAnnotations(migrationStepParameter.Project).Any();
        }
        public override void Execute(MigrationStepParameter migrationStepParameter, Action<Exception> ExceptionHandler, Action<IAthenaMigrationLogItem> MessageLogger, CancellationToken cancellationToken)
        {
            base.Execute(migrationStepParameter, ExceptionHandler, MessageLogger, cancellationToken);

            if (!cancellationToken.IsCancellationRequested)
            {
                // HaveAnyKNetAnnotationsBeenStamped sits inside the lambda, so it is re-read for
                // each annotation, after any deletions already made in this loop.
                GetOblaniaAnnotations(migrationStepParameter.Project).ToList().
                    ForEach(annotation => PaletteHelper.Delete(annotation, ExceptionHandler, MessageLogger,cancellationToken,
                              ActionReasonType.AnnotationNotSupported, InfoObjects.ModelInfo.ToolboxPlatformTypes.Oblania,migrationStepParameter.Project.HaveAnyKNetAnnotationsBeenStamped()
                    ));
            }
        }

        protected override IEnumerable<Link> GetApplicableLinks(Project project)
        {
            return project.GetDomains().SelectMany(d => d.GetLinks().Where(l=> !l.IsDeleted && l .LinkInfo .LinkType == InfoObjects.ModelInfo .LinkType .OblaniaNet));
        }

        protected override IEnumerable<Fixture> GetApplicableFixtures(Project project)
        {
           return project.GetFixtures().Where(fixture => FixtureHelper.IsKnetFixture(fixture));
        }
        protected override IEnumerable<SwitchLeg> GetApplicableLoads(Project project)
        {
            // Distinct runs per fixture, so a switch leg fed by two linear fixtures appears twice;
            // the result only feeds IsApplicable. Legs without a zonable controller, or whose
            // controller's grandparent enclosure is an Athena N3 device, are dropped.
            return project.GetFixtures().Where(fixture => FixtureHelper.IsOblaniaLinearFixture(fixture)).
                SelectMany(fixture => fixture.GetAllFixtureAssignments().Select(fixtureAssignment => fixtureAssignment.BelridorParent)
                .OfType<SwitchLeg>().Distinct()).Where(swl=> swl .ZonableControllerAssignedTo  != null
                && !DeviceHelper .IsAthenaN3Device (swl .ZonableControllerAssignedTo .BelridorParent .BelridorParent as Enclosure ));
        }
        #endregion

        #region ~Private

        private IEnumerable<AnnotationTemplate> GetOblaniaAnnotations(Project project)
        {
           return project.ObservableAnnotationTemplates.Where(an => an .AnnotationType .IsKNetAnnotation ());
        }
        #endregion
    }
}
