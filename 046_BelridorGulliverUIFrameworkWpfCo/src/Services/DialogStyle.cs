/*
 * Carries modal dialog options; ShowDialog copies ShowTitleBar onto the popup when a style is
 * given.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
    public class DialogStyle
    {
        public bool ShowTitleBar { get; set; }
    }
}
