/*
 * Assembly-internal checklist contract: IsCheckListRequired says whether the project needs it, and
 * GetData returns its rows as a DataTable.
 */
using System.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    interface IPreStartupCheckList
    {
        /// <summary>
        ///  Used to determine whether this checklist is required for current project
        /// </summary>
        /// <returns></returns>
        bool IsCheckListRequired();
        DataTable GetData();
    }
}
