/*
 * Empty class marked both serializable and a data contract, with only a public parameterless
 * constructor and no members.
 */
using System;
using System.Runtime.Serialization;
using DA = Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.Infrastructure.AlertFramework
{
    [Serializable]
    [DataContractAttribute]
    public class AlertObject
    {
        #region Constructor

        public AlertObject()
        {
        }

        #endregion
    }
}
