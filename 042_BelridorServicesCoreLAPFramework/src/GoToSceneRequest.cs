/*
 * Builds a create request that makes a zone recall one of its scenes.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
    public class GoToSceneRequest : ZoneLeapCommandRequestBase
    {
        public GoToSceneRequest(uint shadeGroupId, uint sceneId)
            : base(shadeGroupId, LeapCommandTypes.GoToScene)
        {
            // Replaces the bare body the base built. For example, sceneId 7 gives the Href
            // "/zonescene/7", which is posted to "/zone/{shadeGroupId}/commandprocessor".
            Body = new LeapCommandRequestBody()
            {
                Command = new GoToSceneCommand()
                {
                    CommandType = LeapCommandTypes.GoToScene,
                    GoToSceneParameters = new GoToSceneParameters()
                    {
                        CurrentScene = new CurrentScene()
                        {
                            Href = String.Format("/zonescene/{0}", sceneId)
                        }
                    }
                }
            };
        }
    }
}
