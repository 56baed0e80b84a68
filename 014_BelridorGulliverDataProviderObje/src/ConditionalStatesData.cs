/*
 * Exposes one conditional state for export. It gives the ID of the variable state it refers to,
 * its programming model ID, and the integer values of the LED states for when the condition is
 * active and when it is inactive.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DataProviderObjects {
  public class ConditionalStatesData : DataObjectBase {
    ConditionalState conditionalStates;
    public ConditionalStatesData(IDomainObject domainObject)
        : base(domainObject) {
      conditionalStates = domainObject as ConditionalState;
    }


    public long RefState {
      // RefState holds the ID of the referenced VariableState, not a state value.
      get { return GetDefaultID(conditionalStates.VariableState); }
    }

    public long ActiveLedState {
      get { return (int)conditionalStates.GetActiveLedState(); }
    }

    public long InactiveLedState {
      get { return (int)conditionalStates.GetInActiveLedState(); }
    }
    public long ProgrammingModelID {
      get { return GetDefaultID(conditionalStates.ProgrammingModel); }
    }

    protected override void Dispose(bool disposing) {
      if (!isDisposed) {
        if (disposing) {
          conditionalStates = null;
        }
        //Must call base class Dispose
        base.Dispose(disposing);
      }
    }
  }
}
