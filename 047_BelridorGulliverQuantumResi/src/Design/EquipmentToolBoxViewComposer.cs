namespace Belridor.Gulliver.QuantumResi.Design
{
    using Belridor.Gulliver.QuantumResi.Design.ToolBox;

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
