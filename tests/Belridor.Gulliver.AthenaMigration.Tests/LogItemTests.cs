/*
 * Builds migration log items directly and checks the sentence ToString gives. The sentence depends
 * on the object type, name, action and reason and, for changed objects, on the type and name they
 * become.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.AthenaMigration.Tests
{
    // The migration log the wizard shows: each step hands out one item per change, and its sentence follows the reason.
    [Collection("Configured")]
    public class LogItemTests
    {
        /// <summary>
        /// The area path is quoted whole, backslash included.
        /// </summary>
        [Fact]
        public void EachReasonReadsAsItsSentence()
        {
            // As EmptyAreaMigrationStep logs an area it deletes.
            Assert.Equal("Area Hotel\\Floor 2 does not contain any devices, dropped",
                new AthenaMigrationLogItem(ObjectType.Area, "Hotel\\Floor 2", ActionType.Drop, ActionReasonType.EmptyAreaDeleted, shouldDisplayInMigrationWizard: true).ToString());
            // Given a platform, the sentence starts with its name, as in Vive link.
            Assert.Equal("Vive link Link 3 is dropped",
                new AthenaMigrationLogItem(ObjectType.Link, "Link 3", ActionType.Drop, ActionReasonType.StandAloneLinkNotSupported, ToolboxPlatformTypes.Vive).ToString());
            Assert.Equal("Area Lobby is in cross connection with other system(s), it'll be duplicate throughout the system(s)",
                new AthenaMigrationLogItem(ObjectType.Area, "Lobby", ActionType.Duplicate, ActionReasonType.DeviceInCrossConnection).ToString());
        }

        [Fact]
        public void ChangedObjectsReadAsConvertedRenamedOrByTheirAction()
        {
            // A change of type reads as a conversion and quotes the new path.
            Assert.Equal("Fixture F1 is converted to SmartLamp with path Lobby\\L1",
                new ChangeObjectMigrationLogItem(ObjectType.Fixture, "F1", ObjectType.SmartLamp, "Lobby\\L1", ActionReasonType.NotSupportedInAthena).ToString());
            // The same type with a new name reads as a rename.
            Assert.Equal("Fixture F1 is renamed to F1 (2)",
                new ChangeObjectMigrationLogItem(ObjectType.Fixture, "F1", ObjectType.Fixture, "F1 (2)", ActionReasonType.AnnotationNotSupported).ToString());
            // The same type with an empty new name reads as an update and leaves out the object's
            // name.
            Assert.Equal("Fixture is updated",
                new ChangeObjectMigrationLogItem(ObjectType.Fixture, "F1", ObjectType.Fixture, "", ActionReasonType.NotSupportedInAthena).ToString());
        }
    }
}
