/*
 * Declares a single method that builds and returns a page component.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

internal interface IComponentComposer
{
    IDxfPageComponent ComposeComponent();
}
