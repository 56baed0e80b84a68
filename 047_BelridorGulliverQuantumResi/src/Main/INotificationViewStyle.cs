/*
 * The notification modal's size and resizable flag, as NotificationViewStyle.Instance hands them
 * out (written from its callers; the first commit lacks it).
 */
namespace Belridor.Gulliver.QuantumResi.Main
{
    public interface INotificationViewStyle
    {
        double Width { get; set; }

        double Height { get; set; }

        double PopupGridHeight { get; }

        bool Resizeable { get; set; }
    }
}
