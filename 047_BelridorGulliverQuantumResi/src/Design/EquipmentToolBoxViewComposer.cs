namespace Belridor.Gulliver.QuantumResi.Design
{

    /// <inheritdoc/>
    public class EquipmentToolBoxViewComposer : ToolBoxViewComposer
    {
        /// <inheritdoc/>
        public EquipmentToolBoxViewComposer(EquipmentToolBoxViewModel toolboxViewModel)
            : base(toolboxViewModel)
        {
        }
    }
}
