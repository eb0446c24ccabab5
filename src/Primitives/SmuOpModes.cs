namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
   using Agilent.B1500.DataModels;

   public class SmuOpModes
   {
      public static readonly IDescriptor   ISourceMode;
      public static readonly IDescriptor   VSourceMode;
      public static readonly IDescriptorSet SourceModes;

      static SmuOpModes()
      {
         DescriptorSet set  = new DescriptorSet();
         // Assigned inside Add, so the fields and the set hold the same instances.
         set.Add(ISourceMode = new Descriptor("I"));
         set.Add(VSourceMode = new Descriptor("V"));
         SourceModes        = set;
      }
   }
}
