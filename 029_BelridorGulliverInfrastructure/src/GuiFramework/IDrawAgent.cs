/*
 * Single-method contract that renders one IDomainObject, passed in as the shape.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    public interface IDrawAgent
    {
        void Draw(IDomainObject shapeToDraw);
    }
}
