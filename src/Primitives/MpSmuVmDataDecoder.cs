/*
 * Decodes SMU monitor data for this model, with all decoding inherited. The only override is
 * TestType, which reports true only for records whose C_DataType is "V".
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
  
  using Agilent.B1500.DataModels;
  using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
  using Agilent.B1500.Instrumentation.Models;

  public class MpSmuVmDataDecoder : SmuMonitorDataDecoder {

    public MpSmuVmDataDecoder() { }

    public MpSmuVmDataDecoder( DatumDescriptor datumDscr ) : base( datumDscr ) { }

    protected override bool TestType( DataFmtAscH13D data ) {
      return data.C_DataType.Equals( "V" );
    }
  }
}
