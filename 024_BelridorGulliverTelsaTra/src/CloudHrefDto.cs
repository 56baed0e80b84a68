/*
 * Contract for DTOs that carry a cloud resource href string.
 */
namespace Belridor.Gulliver.TelsaTra;

public interface CloudHrefDto
{
    string Href { get; }
}
