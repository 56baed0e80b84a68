/*
 * Concrete trigger collection type that XAML can create as the value of
 * InteractivityItems.Triggers.
 */
using Microsoft.Xaml.Behaviors;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class InteractivityTriggerCollection : Collection<TriggerBase>
    {
    }
}
