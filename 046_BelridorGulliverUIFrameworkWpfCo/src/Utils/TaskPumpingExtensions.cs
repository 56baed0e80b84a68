/*
 * Written from its callers (declared nowhere in the first commit): 047's project save blocks on its save
 * task on the UI thread, and the save posts work (progress bar, error dialogs) back to that thread. So the
 * wait runs a nested dispatcher frame until the task ends, and then surfaces the task's exception as Wait
 * does.
 */
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    public static class TaskPumpingExtensions
    {
        public static void WaitWithPumping(this Task task)
        {
            if (!task.IsCompleted)
            {
                var frame = new DispatcherFrame();
                task.ContinueWith(_ => frame.Continue = false, TaskScheduler.Default);
                Dispatcher.PushFrame(frame);
            }
            task.Wait();
        }
    }
}
