/*
 * Product-family report filter as flags; All is 3, the same as Quantum | StandAlone.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

[Flags]
public enum ReportProductTypeOptions
{
    [I18NInformation(1116)] None = 0,
    [I18NInformation(12704)] Quantum = 1,
    [I18NInformation(21392)] StandAlone = 2,
    [I18NInformation(377)] All = 3
}
