namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// The trigger selector used for a scene of advanced conditional programming: it takes no
    /// object selection, deselection or program-action change of its own (the base class skips
    /// those subscriptions for this type).
    /// </summary>
    public class AdvancedConditionalSceneViewModel : AdvancedConditionalTriggerSelectorViewModel
    {
    }
}
