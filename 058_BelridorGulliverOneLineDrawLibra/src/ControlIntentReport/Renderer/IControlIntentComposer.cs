/*
 * Declares composition of one decorator, or of a sequence of decorators, onto a given DXF page
 * model.
 */
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport.Renderer;

internal interface IControlIntentComposer
{
    void Compose(IControlIntentDecorator decorator, IDxfPageModel model);

    void Compose(IEnumerable<IControlIntentDecorator> decorators, IDxfPageModel model);
}
