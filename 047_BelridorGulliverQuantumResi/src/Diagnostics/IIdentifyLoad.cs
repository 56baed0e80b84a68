/*
 * Written here (not in the first commit): a load or device the diagnostics screens can identify
 * (flash) and set to a level, written from BaseIdentifyLoad (its implementation) and the identify
 * view models that call it.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Diagnostics.Enums;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public interface IIdentifyLoad
    {
        bool CanIdentify { get; }

        SwitchLegControllerStatusCode SwitchLegControllerStatusCode { get; set; }

        LoadIdentificationState IdentifyState { get; }

        AssignableObjectModelViewBase Load { get; }

        ControlType ControlType { get; }

        uint ControllableObjectId { get; set; }

        ParameterValueDisplayObject SelectedLevel { get; set; }

        IEnumerable<ParameterValueDisplayObject> LevelParameterValueCollection { get; }

        void UpdateLevel(ParameterValueDisplayObject displayObject);

        void StartIdentify();

        void StopIdentify();
    }
}
