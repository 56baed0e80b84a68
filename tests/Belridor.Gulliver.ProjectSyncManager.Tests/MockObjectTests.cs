using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Xunit;

namespace Belridor.Gulliver.ProjectSyncManager.Tests
{
    // How a mock object compares the processor's value with the design's, refuses a catalogue id the catalogue
    // lacks (the LED controller's and button group's model-info checks), and rebuilds a show step's time.
    [Collection("Sync")]
    public class MockObjectTests
    {
        [Fact]
        public void AValueCountsAsChangedOnlyWhenItDiffers()
        {
            Assert.True(new TweakedProperty(TweakType.None, (byte)10, (byte)12).IsUpdated);
            Assert.False(new TweakedProperty(TweakType.None, (byte)10, (byte)10).IsUpdated);
            // A value the design did not hold is a change; none on either side is not.
            Assert.True(new TweakedProperty(TweakType.None, null, "Hall").IsUpdated);
            Assert.False(new TweakedProperty(TweakType.None, null, null).IsUpdated);
            Assert.False(new ListTweakedProperty<int>(TweakType.None, [1, 2], [1, 2]).IsUpdated);
            Assert.True(new ListTweakedProperty<int>(TweakType.None, [1, 2], [1, 3]).IsUpdated);
        }

        [Fact]
        public void AChangedCatalogueIdMustBeInTheCatalogue()
        {
            ButtonInfo known = (ButtonInfo)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ButtonInfo));
            Func<uint, ButtonInfo> catalogue = id => id == 12 ? known : null;

            Assert.True(new ModelInfoObjectsTweakedProperty<ButtonInfo>(catalogue, TweakType.None, 4u, 12u).IsTweakedPropertyValid());
            Assert.False(new ModelInfoObjectsTweakedProperty<ButtonInfo>(catalogue, TweakType.None, 4u, 13u).IsTweakedPropertyValid());
            Assert.False(new ModelInfoObjectsTweakedProperty<ButtonInfo>(catalogue, TweakType.None, 4u, null).IsTweakedPropertyValid());
            // An unchanged id is not looked up.
            Assert.True(new ModelInfoObjectsTweakedProperty<ButtonInfo>(catalogue, TweakType.None, 13u, 13u).IsTweakedPropertyValid());
        }

        [Fact]
        public void AStepWhoseEventTypeAloneIsSyncedKeepsItsSideOfTheEvent()
        {
            // A show's first step, stored as 30 minutes before sunrise, loaded as the project loader loads it.
            NaturalShowStep.LoadAllObjectsFromDB(new MockBelridorDataReader([new MockDBTableRow(new[]
            {
                new MockDBTableField("NaturalShowStepID", 71u), new MockDBTableField("WhereUsedId", 0u), new MockDBTableField("Name", "Step 1"),
                new MockDBTableField("ParentNaturalShowID", 70u), new MockDBTableField("StepNumber", (byte)BasicNaturalShowStepNumber.RampUpStartStepNumber),
                new MockDBTableField("TimeOffset", (short)30), new MockDBTableField("TimeSettings", BelridorTime.BeforeSunrise.Id),
            })]));
            var step = new NaturalShowStepMockObject(71, ObjectType.NaturalShowStep, 70, ObjectType.NaturalShow);

            step.MergeValueTweak(new SyncedObject(71, ConfigurationPropertyNumberEnum.AstronomicEventType, AstronomicEventType.Sunrise, AstronomicEventType.Sunrise, ObjectType.NaturalShowStep));
            step.ValidateState();

            Assert.Same(BelridorTime.BeforeSunrise, step.TimeSettings.NewValue);
            Assert.True(step.IsValid);
        }
    }
}
