namespace Belridor.Gulliver.ModelViews.Utilities;

/// <summary>
/// Pairs a panel slot number with the device object assigned to it and a highlight flag. As a
/// struct it is copied on assignment, so changing a copy taken from a collection does not change
/// the stored element, and no change notification is raised.
/// </summary>
public struct SlotEnclosureDeviceMap
{
    private int slotNumber;
    private object enclosureDevice;
    private bool highlightSlot;
    
    public SlotEnclosureDeviceMap(int slot, object assignedEnclosureDevice, bool highlightBlock)
    {
        slotNumber = slot;
        enclosureDevice = assignedEnclosureDevice;
        highlightSlot = highlightBlock;
    }
    
    public int SlotNumber
    {
        get => slotNumber; 
        set {
            if (slotNumber != value)
            {
                slotNumber = value;
            }
        }
    }
    
    public object EnclosureDevice
    {
        get => enclosureDevice; 
        set {
            // On object this is a reference comparison.
            if (enclosureDevice != value)
            {
                enclosureDevice = value;
            }
        }
    }

    public bool HighlightSlot
    {
        get => highlightSlot;
        set {
            if (highlightSlot != value)
            {
                highlightSlot = value;
            }
        }
    }
}
