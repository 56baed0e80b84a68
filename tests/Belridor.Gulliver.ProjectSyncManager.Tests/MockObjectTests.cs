using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.ProjectSyncManager.Tests
{
    // How a mock object compares the processor's value with the design's, and refuses a catalogue id the catalogue
    // lacks (the LED controller's and button group's model-info checks).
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
    }
}
