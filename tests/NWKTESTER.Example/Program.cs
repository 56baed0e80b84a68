// README example of part 041: opens each dialog in turn and prints its answer.
// Arguments: the script command to show, then the mask to fill.
using System;
using System.Windows.Forms;
using Dialogs.MaskValueDialog;
using NWKTESTER;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var step = new StepRunStopDialog { Command = args.Length > 0 ? args[0] : "SEND 01 02", Title = "LINE 1" };
        step.ShowDialog();
        Console.WriteLine("StepRunStopDialog: " + step.Status);

        var replace = new MaskValueDialog { Mask = args.Length > 1 ? args[1] : "FFFF", Hint = "replace bytes", Title = "REPLACE 1" };
        replace.ShowDialog();
        Console.WriteLine("MaskValueDialog: " + replace.Status + " " + replace.Value);

        // Mono's WinForms fails when it finalizes a closed message box after GDI+ has shut down.
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }
}
