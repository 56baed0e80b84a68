/*
 * Carries one save request's options: target path, whether it runs asynchronously, a follow-up
 * callback and two flags.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.Main;

public record SaveProjectParameter
{
   public string FilePath { get; set; }
   public bool IsAsync { get; init; }
   public Action AfterSaveProject { get; init; }
   public bool SaveFromSupportFileCreation { get; init; }
   public bool UploadLiveEditChangesToTemplate {  get; init; }
}
