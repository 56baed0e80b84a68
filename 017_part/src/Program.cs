/// <summary>
/// Hands startup to another program's Main, which receives this same args array.
/// </summary>
internal class Program
{
    /// <summary>
    /// A method that directly calls ModelBridj's Program.Main
    /// </summary>
    private static void Main(string[] args)
    {
        // Nothing here catches exceptions thrown by that call.
        Belridor.CodeGen.ModelBridj.Program.Main(args);
    }
}
