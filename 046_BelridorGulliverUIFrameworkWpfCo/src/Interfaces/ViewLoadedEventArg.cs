/*
 * Event arguments that carry one settable view name.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Interfaces
{
    using System;

    public class ViewLoadedEventArg : EventArgs
    {
        public string ViewName { get; set; }
    }
}
