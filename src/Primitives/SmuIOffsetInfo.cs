/*
 * Holds integration settings (a line-frequency selection plus an AitHrPlc coefficient) and one
 * DataFmtAscH13D value per small current range, all starting Empty. The protected copy constructor
 * backs Clone and gives the copy the result of aitPlc.Clone() rather than the same object.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class SmuIOffsetInfo : ICloneable
	{
		XxLfq.Frequencies plc;
		AitHrPlc aitPlc;
		DataFmtAscH13D im1nARange;
		DataFmtAscH13D im100pARange;
		DataFmtAscH13D im10pARange;
		DataFmtAscH13D im1pARange;

		public SmuIOffsetInfo()
		{
			this.plc = XxLfq.Frequencies.C50;
			this.aitPlc = new AitHrPlc();
			this.im1nARange = DataFmtAscH13D.Empty;
			this.im100pARange = DataFmtAscH13D.Empty;
			this.im10pARange = DataFmtAscH13D.Empty;
			this.im1pARange = DataFmtAscH13D.Empty;
		}

		protected SmuIOffsetInfo(SmuIOffsetInfo x)
		{
			this.plc = x.plc;
			this.aitPlc = (AitHrPlc)x.aitPlc.Clone();
			this.im1nARange = x.im1nARange;
			this.im100pARange = x.im100pARange;
			this.im10pARange = x.im10pARange;
			this.im1pARange = x.im1pARange;
		}

		public XxLfq.Frequencies Plc
		{
			get { return plc; }
			set { plc = value; }
		}

		public int IntegPlcCount
		{
			// IntegPlcCount is not stored here; it reads and writes the Coeff of aitPlc.
			get { return aitPlc.Coeff; }
			set { aitPlc.Coeff = value; }
		}

		public DataFmtAscH13D Im1nARange
		{
			get { return im1nARange; }
			set { im1nARange = value; }
		}

		public DataFmtAscH13D Im100pARange
		{
			get { return im100pARange; }
			set { im100pARange = value; }
		}

		public DataFmtAscH13D Im10pARange
		{
			get { return im10pARange; }
			set { im10pARange = value; }
		}

		public DataFmtAscH13D Im1pARange
		{
			get { return im1pARange; }
			set { im1pARange = value; }
		}

		#region ICloneable Members

		public object Clone()
		{
			return new SmuIOffsetInfo(this);
		}

		#endregion

		public double GetIntegTimeInSeconds()
		{
			// The time comes from combining aitPlc's coefficient with the current Plc selection,
			// so changing either property changes the result.
			return aitPlc.ToSeconds(plc);
		}
	}
}
