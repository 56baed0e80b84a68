/*
 * Exposes a display component's set-point display timeout and display type to views. Both
 * properties read and write straight through to the underlying DisplayComponent domain object, and
 * this class raises no change notification of its own for them.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

public class DisplayComponentModelView : RuntimeDomainObjectModelViewBase, IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>
{
    #region Properties
    internal DisplayComponent DisplayComponent
    {
        get
        {
            // The cast assumes the DomainObject given to this model view is a DisplayComponent;
            // any other type throws InvalidCastException on first access.
            return (DisplayComponent)this.DomainObject; 
        }
    }
       
    /// <summary>
    /// Gets or sets SetPointDisplayTimeout
    /// </summary>
    public byte SetPointDisplayTimeout
    {
        get 
        {
            return DisplayComponent.SetPointDisplayTimeout;
        }
        set 
        {
            // No range check is done here; the byte goes straight to the domain object.
            DisplayComponent.SetPointDisplayTimeout = value;
        }
    }
       
    /// <summary>
    /// Gets or sets DisplayInfo
    /// </summary>
    public DisplayComponentDisplayType DisplayInfo
    {
        get 
        {
            return DisplayComponent.DisplayInfo;
        }
        set 
        {
            DisplayComponent.DisplayInfo = value;
        }
    }
    #endregion

}
