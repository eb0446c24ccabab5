/*
 * Turns range text from a monitor setup into a boundary descriptor by looking it up in the voltage
 * or current boundary set of the shared SMU ranging definitions.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
   using Agilent.B1500.DataModels;
   using Agilent.B1500.Instrumentation.Models.Spa.Primitives;

   using Intrinsics = Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;

   public class SmuMonitorSetupTranslator : ISmuMonitorSetupTranslator
   {
      public IDescriptor TranslateVmRange(string value)
      {
         return Intrinsics.SmuRanging.VBoundary.FindInSet(value);
      }

      public IDescriptor TranslateImRange(string value)
      {
         return Intrinsics.SmuRanging.IBoundary.FindInSet(value);
      }
   }
}
