/*
 * Keeps an enclosure device's list of optional parts in step with its feed type, and only acts on
 * devices that support multi-feed. UpdateFeedType uses the feed value and whether the parent panel
 * has a DPM wire harness to decide which parts to add and which to remove. The private helpers
 * check ContainWireHarness before each change, so adding a part that is already present or
 * deleting one that is absent does nothing. Calling UpdateFeedType twice with the same value
 * therefore leaves the same set of options.
 */
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
  internal static class FeedTypeCalculator
  {
    public static void UpdateFeedType(EnclosureDevice enclosureDevice, FeedType feedValue)
    {
      bool hasDPMWireHarness = enclosureDevice.ParentPanel.HasDPMWireHarness;
      // Devices without multi-feed support are left untouched, and so are feed values other than
      // MultiFeed and SingleFeed.
      if (enclosureDevice.DoesMultiFeedSupport())
      {
        if (feedValue.Equals(FeedType.MultiFeed))
        {
          DeleteAvailableOptionalModelType(enclosureDevice, AvailableOptionalModelType.DualFeedWireHarness);
          // With MultiFeed and a DPM harness, the device ends with both test assemblies and no
          // dual-feed wire harness. Without the harness, it keeps only the DPM test assembly.
          if (hasDPMWireHarness)
          {
            AddAvailableOptionalModelType(enclosureDevice, AvailableOptionalModelType.DualFeedTestAssembly);
            AddAvailableOptionalModelType(enclosureDevice, AvailableOptionalModelType.DPMTestAssembly);
          }
          else
          {
            DeleteAvailableOptionalModelType(enclosureDevice, AvailableOptionalModelType.DualFeedTestAssembly);
            AddAvailableOptionalModelType(enclosureDevice, AvailableOptionalModelType.DPMTestAssembly);
          }
        }
        else if (feedValue.Equals(FeedType.SingleFeed))
        {
          DeleteAvailableOptionalModelType(enclosureDevice, AvailableOptionalModelType.DualFeedTestAssembly);
          DeleteAvailableOptionalModelType(enclosureDevice, AvailableOptionalModelType.DPMTestAssembly);
          // With SingleFeed, both test assemblies are always removed, and the dual-feed wire
          // harness is kept only when the panel has a DPM harness.
          if (hasDPMWireHarness)
          {
            AddAvailableOptionalModelType(enclosureDevice, AvailableOptionalModelType.DualFeedWireHarness);
          }
          else
          {
            DeleteAvailableOptionalModelType(enclosureDevice, AvailableOptionalModelType.DualFeedWireHarness);
          }
        }
      }
    }

    private static void AddAvailableOptionalModelType(
      EnclosureDevice enclosureDevice,
      AvailableOptionalModelType availableOptionalModelType)
    {
      // The option is built from the device's own model info for that part type, and it is added
      // only when no option of that type already exists.
      if (!enclosureDevice.ContainWireHarness(availableOptionalModelType))
      {
        enclosureDevice.AddNewAvailableOption(
            enclosureDevice.GetAvailableOptionModelInfo(availableOptionalModelType));
      }
    }

    private static void DeleteAvailableOptionalModelType(
     EnclosureDevice enclosureDevice,
     AvailableOptionalModelType availableOptionalModelType)
    {
      if (enclosureDevice.ContainWireHarness(availableOptionalModelType))
      {
        // Deletes only the first option whose model info Id matches the part type's Id, so a
        // second copy of the same part would stay.
        enclosureDevice.GetAvailableOptions().FirstOrDefault(
            availableOption => availableOption.AvailableOptionalModelInfo.Id ==
            enclosureDevice.GetAvailableOptionModelInfo(availableOptionalModelType).Id)
            .Delete();
      }
    }
  }
}
