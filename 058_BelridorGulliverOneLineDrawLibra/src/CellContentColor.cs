/*
 * Lists the colours a table cell's content can take, numbered from one.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary;

public enum CellContentColor
{
    Black = 1,
    Gray = 2,
    White = 3,
    // named by the services table composer; numbers not in the first commit
    Blue = 4,
    Yellow = 5
}
