/*
 * Wraps a delay action. DelayTimeSpan reads DelayTime as seconds, so 90 gives one minute thirty
 * seconds.
 */
using System;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class DelayActionModelView : ActionBaseModelView
{
    internal DelayAction DelayAction => (DelayAction)DomainObject;

    public uint DelayTime
    {
        get { return DelayAction.DelayTime; }
        set { DelayAction.DelayTime = value; }
    }

    public TimeSpan DelayTimeSpan
    {
        get { return TimeSpan.FromSeconds(DelayTime); }
    }
}
