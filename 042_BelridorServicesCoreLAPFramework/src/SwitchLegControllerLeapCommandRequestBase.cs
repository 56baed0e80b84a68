/*
 * Base for requests addressed by a switch-leg controller xid. Subclasses choose the communique
 * type and endpoint format, and any body they need.
 */
using System;

namespace Belridor.Services.Core.LAPFramework
{
    public abstract class SwitchLegControllerLeapCommandRequestBase : LeapCommandRequest
    {
        private const string AcceptParameter = "endpoint-version=2";

        public virtual String GetName()
        {
            return GetType().Name;
        }

        /// <summary>
        /// The xid is formatted into the given URL template, and every request asks for endpoint
        /// version 2. No body is created here, so read requests carry none.
        /// </summary>
        protected SwitchLegControllerLeapCommandRequestBase(string communiqueType, string url, string loadControllerXid)
        {
            CommuniqueType = communiqueType;
            Header = new LeapCommandRequestHeader()
            {
                Url = string.Format(url, loadControllerXid),
                Accept = AcceptParameter
            };
        }
    }
}
