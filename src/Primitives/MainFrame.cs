/*
 * Represents the connected mainframe. It reads the instrument's identification once, at
 * construction, and exposes the model, ROM revision, licensing host ID and line frequency. The
 * Assume factories supply a made-up identification response that is used only when the live query
 * fails, so an instance that cannot reach the instrument still reports a model. Line frequency is
 * read and written through the control unit IO, mapped to and from two static descriptors.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.License;
using M = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Xml = System.Xml.Serialization;
using Ax = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class MainFrame : AutoMarshalByRefObject, Ax.IMainFrame
	{
		private IControlUnitIO cuio;
		private IdnQR idnQR;

		/// <summary>
		/// The instrument is still queried first; the fabricated response applies only if that
		/// query throws.
		/// </summary>
		public static MainFrame AssumeE5260A(IControlUnitIO cuio)
		{
			return new MainFrame(cuio, IdnQR.Parse(InventE5260AResponse()));
		}

		public static MainFrame AssumeE5262A(IControlUnitIO cuio)
		{
			return new MainFrame(cuio, IdnQR.Parse(InventE5262AResponse()));
		}

		public static MainFrame AssumeE5263A(IControlUnitIO cuio)
		{
			return new MainFrame(cuio, IdnQR.Parse(InventE5263AResponse()));
		}

		public static MainFrame AssumeE5270B(IControlUnitIO cuio)
		{
			return new MainFrame(cuio, IdnQR.Parse(InventE5270BResponse()));
		}

		/// <summary>
		/// Two fixed descriptors and a set holding both; GetLineFrequency returns these instances,
		/// and SetLineFrequency compares its argument against them with Equals.
		/// </summary>
		public class LineFreqOption
		{
			public static readonly IDescriptor LF50Hz;
			public static readonly IDescriptor LF60Hz;

			public static readonly IDescriptorSet Set;

			static LineFreqOption()
			{
				DescriptorSet set = new DescriptorSet();
				set.Add(LF50Hz = new Descriptor("50Hz"));
				set.Add(LF60Hz = new Descriptor("60Hz"));
				Set = set;
			}
		}

		/// <summary>
		/// No control unit is used: a null IO and an empty identification, and no query is made.
		/// </summary>
		public MainFrame()
		{
			cuio = new NullControlUnitIO();
			idnQR = IdnQR.Empty;
		}

		public MainFrame(IControlUnitIO cuio)
			: this(cuio, null) {}

		/// <summary>
		/// The buffer is cleared before the query so that leftover output is not parsed as the
		/// reply. Any exception from the write, read or parse falls back to the given
		/// identification, or to IdnQR.Empty when none was given.
		/// </summary>
		private MainFrame(IControlUnitIO cuio, IdnQR idnQR)
		{
			Throw.ForNull(cuio);

			this.cuio = cuio;
			try
			{
				this.cuio.ClearBuffer();
				this.cuio.Write(new IdnQ());
				this.idnQR = IdnQR.Parse(cuio.ReadCsvAsStringArray());
			}
			catch
			{
				this.idnQR = (null == idnQR) ? IdnQR.Empty : idnQR;
			}
		}

		public string Model
		{
			get { return idnQR.Model; }
		}

		public string RomRevision
		{
			get { return idnQR.Rom; }
		}

		public string LicensingHostId
		{
			get { return LicenseServiceProvider.GetHostId(); }
		}

		public IDescriptor LineFrequency
		{
			get { return GetLineFrequency(); }
			set { SetLineFrequency(value); }
		}

		public IDescriptorSet LineFrequencies
		{
#pragma warning disable 0618
			// Returns both options when online or when the only failure is a missing license, and
			// an empty set when offline; other exceptions propagate.
			get
			{ try
				{
					cuio.AssertOnline();
					return LineFreqOption.Set;
				}
				catch (License.ServiceInterface.FunctionNotLicensedException)
				{
					return LineFreqOption.Set;
				}
				catch (Spa.Primitives.ServiceInterface.OfflineOperationException)
				{
					return new DescriptorSet();
				}
			}
#pragma warning restore 0618
		}

		private IDescriptor GetLineFrequency()
		{
			switch (cuio.LineFrequency)
			{
				case XxLfq.Frequencies.C50: return LineFreqOption.LF50Hz;
				case XxLfq.Frequencies.C60: return LineFreqOption.LF60Hz;
			}
			// Reached for any frequency other than the two that are mapped.
			throw new System.InvalidOperationException();
		}

		private void SetLineFrequency(IDescriptor value)
		{
			// Anything other than the two descriptors, null included, throws ArgumentException.
			if (LineFreqOption.LF50Hz.Equals(value))
				cuio.LineFrequency = XxLfq.Frequencies.C50;
			else if (LineFreqOption.LF60Hz.Equals(value))
				cuio.LineFrequency = XxLfq.Frequencies.C60;
			else throw new System.ArgumentException();
		}

		private static string[] InventE5260AResponse()
		{
			// Creates one field per IdnQR.Fields member, puts the model string at index 1 and
			// leaves every other field empty.
			string[] a = new string[System.Enum.GetValues(typeof(IdnQR.Fields)).Length];
			for (int i = 0; i < a.Length; i += 1)
				a[i] = (i == 1) ? "E5260A" : string.Empty;
			return a;
		}

		private static string[] InventE5262AResponse()
		{
			string[] a = new string[System.Enum.GetValues(typeof(IdnQR.Fields)).Length];
			for (int i = 0; i < a.Length; i += 1)
				a[i] = (i == 1) ? "E5262A" : string.Empty;
			return a;
		}

		private static string[] InventE5263AResponse()
		{
			string[] a = new string[System.Enum.GetValues(typeof(IdnQR.Fields)).Length];
			for (int i = 0; i < a.Length; i += 1)
				a[i] = (i == 1) ? "E5263A" : string.Empty;
			return a;
		}

		private static string[] InventE5270BResponse()
		{
			string[] a = new string[System.Enum.GetValues(typeof(IdnQR.Fields)).Length];
			for (int i = 0; i < a.Length; i += 1)
				a[i] = (i == 1) ? "E5270B" : string.Empty;
			return a;
		}
	}
}
