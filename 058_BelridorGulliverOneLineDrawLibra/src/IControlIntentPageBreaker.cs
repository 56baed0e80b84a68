/*
 * Declares the contract that splits an untyped data list into report pages using the given
 * parameters, and reports progress through a callback.
 */
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belridor.Gulliver.OneLineDrawLibrary;

public interface IControlIntentPageBreaker
{
    IList<IControlIntentPage> BreakPages(IList data, ControlIntentParameters controlIntentParameters, Action<ProgressEventArgs> progressCallback);
}
