/*
 * Models a reply that lists server definitions under Body.Servers.
 */
using System.Collections.Generic;

namespace Belridor.Services.Core.LAPFramework
{
    public class MultipleServerDefinitionResponse : LeapCommandResponse
    {
        public MultipleServerDefinitionBody Body { get; set; }
        public override bool IsValid()
        {
            // Valid only when the base checks pass, the status is "200 OK" and the body type is
            // "MultipleServerDefinition", so a 200 reply with any other body is rejected.
            return base.IsValid() &&
                Header.StatusCode == "200 OK" && Header.MessageBodyType == "MultipleServerDefinition";
        }
    }
    public class MultipleServerDefinitionBody : LeapCommandResponseBody
    {
        public IList<ServerDefinition> Servers { get; set; }
    }
}
