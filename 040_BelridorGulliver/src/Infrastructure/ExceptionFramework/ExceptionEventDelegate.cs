/*
 * Declares the handler signature for exception events: one ExceptionEventArgs argument and no
 * return value.
 */
namespace Belridor.Gulliver.Infrastructure.ExceptionFramework
{
    public delegate void ExceptionEventDelegate( ExceptionEventArgs e );
}
