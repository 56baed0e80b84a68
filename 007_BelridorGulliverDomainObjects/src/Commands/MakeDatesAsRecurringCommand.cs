/*
 * Converts a date list to recurring dates through its ToRecurring method. The target object and
 * the list are passed separately, and undo throws NotImplementedException.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
   internal class MakeDatesAsRecurringCommand : CommandBase
    {
       /// <summary>
       /// Set once in the constructor and exposed read-only through DateList.
       /// </summary>
       protected DateList dateList;
        internal DateList DateList
        {
            get { return dateList; }
        }
       
        public MakeDatesAsRecurringCommand(ProjectDomainObjectBase currentObject, DateList dateList) : base(currentObject)
        {
            this.dateList = dateList;
        }

        protected override void ExecuteDo()
        {
            // A null list makes execution a no-op.
            if (dateList != null)
                dateList.ToRecurring();
        }

        protected override string GetName()
        {
            return "MakeDatesAsRecurringCommand";
        }

        protected override void UndoDo()
        {
            throw new NotImplementedException();
        }
    }
}
