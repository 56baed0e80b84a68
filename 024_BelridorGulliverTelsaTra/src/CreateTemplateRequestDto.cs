/*
 * Request holding the new template's name.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public class CreateTemplateRequestDto
    {
        public string Name { get; set; }
    }
}
