/*
 * Stands in for the instrument's control-unit I/O without any connection. Every written or
 * enqueued command goes through simulation, which either stores a canned reply for a query
 * mnemonic (one containing '?') or records sweep setup in fields and clears the reply buffer. The
 * string readers return that buffer, and the timed Read turns the recorded sweep into ASCII data
 * entries for each point and channel. MM must come first to supply the channel list, a sweep
 * command sets the ramps, and XE resets the point counter and random generator before reading.
 */
using System;
using Agilent.B1500.Nls;
using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using XxLfq = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.XxLfq;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Intrinsics.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.DataModels;
using Qual = Agilent.B1500.DataModels.QualifiedDouble;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	/// <summary>
	/// 計測器に接続せず、送られたコマンドに応じて模擬応答を生成するダミーの制御ユニット入出力クラスです。
	/// </summary>
	public class NullControlUnitIO : IControlUnitIO
	{
		#region const
		private const Double MAX_VOLTAGE = 200;//200V
		private const Double MAX_CURRENT = 1;//1A
		/// <summary>
		/// Fixed-point patterns chosen by the range format IDs; each ID gives a different number of
		/// integer digits, so the mantissa fits the scaled range.
		/// </summary>
		private static String[] saFormat =
		{
			"{0,0:+0.000000;-0.000000;+0.000000}",
			"{0,0:+00.00000;-00.00000;+00.00000}",
			"{0,0:+000.0000;-000.0000;+000.0000}"
		};

		/// <summary>
		/// Signed two-digit exponent appended after "E", for example -6 gives "-06".
		/// </summary>
		private static String sFormatExponential = "{0,0:+00;-00;+00}";
		#endregion

		#region local

		private XxLfq.Frequencies					lineFrequency = XxLfq.Frequencies.C50;

		/// <summary>
		/// Noise amplitude as a percentage of the active range; zero means no noise is added.
		/// </summary>
		private Double								dNoiseLevel;
		/// <summary>
		/// Per-step scale for the secondary sweep: with 0.1 and step 2, values are multiplied by
		/// 1.2.
		/// </summary>
		private Double								dVar2Factor;
		private Boolean								bNoiseControl = true;

		/// <summary>
		/// Resistance used to derive the measured quantity from the forced one, as V = I·R or I =
		/// V/R.
		/// </summary>
		private Double								dDummyR = 1000000; // 1Mohm;
		/// <summary>
		/// Created only on XE; addNoise needs it, so XE must precede any Read while noise is
		/// enabled.
		/// </summary>
		private Random								rnd;

		private String								sModelName;
		/// <summary>
		/// Reply returned by every string reader; emptied by each non-query command.
		/// </summary>
		private String								sBufferSimulation = "";
		/// <summary>
		/// Index of the next sweep point Read will produce; reset to 0 by XE.
		/// </summary>
		private Int32								iReaded = 0;

		private Boolean								bTimeStamp = false;
		private int									iTargetPoints;
		/// <summary>
		/// Indexed by channel number, so numbers must lie in 0..9; true marks a channel that forces
		/// current.
		/// </summary>
		Boolean[]									bCurrentSource = new Boolean[10];
		ChannelCollection							cc;

		/// <summary>
		/// Voltage range chosen by buildV, with the power-of-ten factor and pattern index used to
		/// format it.
		/// </summary>
		private Double								dVRange;
		private int									iVRangeFormatFactor;
		private int									iVRangeFormatID;
		private Double								dVStart;
		private Double								dVStep;
		private Double								dVTick;

		private Double								dIRange;
		private int									iIRangeFormatFactor;
		private	int									iIRangeFormatID;
		private Double								dIStart;
		private Double								dIStep;
		private Double								dITick;



		Mm.Modes									mmMode;
		/// <summary>
		/// Per-channel CMM mode, indexed by channel number like bCurrentSource.
		/// </summary>
		Cmm.Modes[]									cmmMode = new Cmm.Modes[10];
		Boolean										bDoubleSweep;

		/// <summary>
		/// Secondary sweep step set by SetStep; scales every generated value through dVar2Factor.
		/// </summary>
		private int									iVar2 = 0;
		#endregion

		#region コンストラクタ
		public NullControlUnitIO()
		{
			lineFrequency = XxLfq.Frequencies.C50;
			try
			{
				// An unset variable makes Double.Parse throw, which falls to the catch and
				// disables noise.
				dNoiseLevel = Double.Parse(Environment.GetEnvironmentVariable("EE_SMU_NOISE_LEVEL"));
				// Values within Double.Epsilon of zero are treated as zero, so noise is switched
				// off.
				if(Math.Abs(dNoiseLevel) < Double.Epsilon)
				{
					dNoiseLevel = 0;
					bNoiseControl = false;
				}
				else
				{
					bNoiseControl = true;
				}
			}
			catch
			{
				dNoiseLevel = 0;
				bNoiseControl = false;
			}

			try
			{
				// Any missing or unparsable value keeps the 1 MΩ default.
				dDummyR = Double.Parse(Environment.GetEnvironmentVariable("EE_SMU_DUMMY_R"));
			}
			catch
			{
				dDummyR = 1000000;	// 1Mohm;
			}

			try
			{
				// Without a valid value the secondary sweep has no effect, since the scale stays
				// 1.
				dVar2Factor = Double.Parse(Environment.GetEnvironmentVariable("EE_VAR2_FACTOR"));
			}
			catch
			{
				dVar2Factor = 0;
			}
		}
		#endregion

		public Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics.XxLfq.Frequencies LineFrequency
		{
			get
			{
				return (lineFrequency);
			}
			set
			{
				lineFrequency = value;
			}
		}

		public Boolean FixtureModelDescriptor
		{
			get { return (true); }
		}

		/// <summary>
		/// インターロックが開かれた場合のイベント通知型。
		/// </summary>
		public event EventHandler InterlockOpened
		{
			// Handlers are discarded, so subscribers are never raised.
			add { }
			remove { }
		}

		/// <summary>
		/// 観測対象より、エラーが観測されたときのイベント通知型。
		/// </summary>
		public event EventHandler ErrorOccurred
		{
			add { }
			remove { }
		}

		/// <summary>
		/// 観測対象より、レポートされず処理されないエラーが観測されたときのイベント通知型。
		/// </summary>
		public event EventHandler ErrorUnhandled
		{
			add { }
			remove { }
		}
		#region IControlUnitIO メンバ

		public void Close()
		{
		}

		public void AssertOnline()
		{
		}

		#endregion

		#region IControlUnitContext メンバ

		public void Clear()
		{
		}

		public void Reset()
		{
		}

		public void ClearBuffer()
		{
		}

		public void ClearError()
		{
		}

		public bool WaitForIssue(TimeSpan timeout)
		{
			return (true);
		}

		public bool WaitForDischarge()
		{
			return (true);
		}

		public bool WaitForZero(TimeSpan timeout)
		{
			return (true);
		}

		public bool WaitForZero()
		{
			return (true);
		}

		public void EnterExtendedCommandMode()
		{
		}

		public void ExitExtendedCommandMode()
		{
		}

		public void WriteAb()
		{
		}

		#region -- Other facades
		public string ModelName
		{
			get
			{
				// Reports "E5270B" until a model name is assigned.
				return (sModelName != null) ? (sModelName) : ("E5270B");
			}
			set
			{
				sModelName = value;
			}
		}
		#endregion
		#region -- Other facades

		private void simulation(ICommand command)
		{
			String keyWord;

			keyWord = command.PeekMnemonic();

			// Any mnemonic containing '?' is answered from the canned replies and changes no sweep
			// state.
			if(keyWord.Contains("?"))
			{
				switch(keyWord)
				{
					case "*CAL?":
						sBufferSimulation = "0";
						break;
					case "EMG?":
						sBufferSimulation = "No Error.";
						break;
					case "ERR?":
						sBufferSimulation = "0,0,0,0";
						break;
					case "*IDN?":
						// A model name outside these five leaves the buffer holding its previous
						// content.
						switch(ModelName)
						{
							case "E5270A":
							case "E5270B":
								sBufferSimulation = "Agilent Technologies," + ModelName + ",0,B.01.13";
								break;
							case "E5260A":
							case "E5262A":
							case "E5263A":
								sBufferSimulation = "Agilent Technologies," + ModelName + ",0,B.01.10";
								break;
						}
						break;
					case "*TST?":
						sBufferSimulation = "0";
						break;
					default:
						sBufferSimulation = "0";
						break;
				}
				return;
			}



			switch(keyWord)
			{
				case "CMM":
					// The channel number indexes cmmMode, so it must be below 10.
					cmmMode[((Cmm)command).Channel.Number] = ((Cmm)command).Mode;
					break;
				case "MM":
					mmMode = ((Mm)command).Mode;
					// These channels drive both the loop in Read and the number of entries per
					// point.
					cc = ((Mm)command).Channels;
					if(mmMode == Mm.Modes.Spot)
					{
						// A spot measurement reads one point; other modes take the count from the
						// sweep command.
						iTargetPoints = 1;
					}
					break;
				case "PWI":
					iTargetPoints = ((Pwi)command).Step;
					bDoubleSweep = (((Pwi)command).Mode.Locus == SweepMode.DoubleLocus);

					// The pulse peak values stand in for start and stop, so the simulated data
					// follows the peak ramp.
					buildIsVm(((Pwi)command).Channel, ((Pwi)command).PulsePeakStart, ((Pwi)command).PulsePeakStop, iTargetPoints);
					break;
				case "PWV":
					iTargetPoints = ((Pwv)command).Step;
					bDoubleSweep = (((Pwv)command).Mode.Locus == SweepMode.DoubleLocus);

					buildVsIm(((Pwv)command).Channel, ((Pwv)command).PulsePeakStart, ((Pwv)command).PulsePeakStop, iTargetPoints);
					break;
				case "WI":
					iTargetPoints = ((Wi)command).Step;
					bDoubleSweep = (((Wi)command).Mode.Locus == SweepMode.DoubleLocus);

					buildIsVm(((Wi)command).Channel, ((Wi)command).Start, ((Wi)command).Stop, iTargetPoints);
					break;
				case "WV":
					iTargetPoints = ((Wv)command).Step;
					bDoubleSweep = (((Wv)command).Mode.Locus == SweepMode.DoubleLocus);

					buildVsIm(((Wv)command).Channel, ((Wv)command).Start, ((Wv)command).Stop, iTargetPoints);
					break;
				case "TSC":
					bTimeStamp = (((Tsc)command).TimeStamp == Switch.On);
					break;
				case "XE":
					// Reseeds from the tick count and restarts reading at point 0, so each
					// execution yields a fresh data run.
					rnd = new Random(Environment.TickCount);
					iReaded = 0;
					break;
				case "WNX":
					// WNX reuses the current iTargetPoints, so the primary sweep command must be
					// written before it.
					if(((Wnx)command).OutputMode == Wnx.OutputModes.Voltage)
					{
						buildVsIm(((Wnx)command).Channel, ((Wnx)command).Start, ((Wnx)command).Stop, iTargetPoints);
					}
					else
					{
						buildIsVm(((Wnx)command).Channel, ((Wnx)command).Start, ((Wnx)command).Stop, iTargetPoints);
					}
					break;
			}

			// Every non-query clears the reply, so a string read after it returns an empty string.
			sBufferSimulation = "";
		}


		private void buildV(double start, double stop, int steps)
		{
			// The larger magnitude of start and stop selects the smallest range holding both; for
			// 0 to 5 V that is the 20 V range with pattern 1, giving "+05.00000".
			Double dMaxAbs = Math.Max(Math.Abs(start), Math.Abs(stop));

			if(dMaxAbs <= 2)
			{
				iVRangeFormatFactor = 0;
				iVRangeFormatID = 0;
				dVRange = 2;
			}
			else if(dMaxAbs <= 20)
			{
				iVRangeFormatFactor = 0;
				iVRangeFormatID = 1;
				dVRange = 20;
			}
			else if(dMaxAbs <= 100)
			{
				iVRangeFormatFactor = 0;
				iVRangeFormatID = 2;
				dVRange = 100;
			}
			else
			{
				iVRangeFormatFactor = 0;
				iVRangeFormatID = 2;
				dVRange = MAX_VOLTAGE;
			}


			dVTick = dVRange / 1000000;
			dVStart = start;
			// Linear step between points: 0 to 5 V over 6 steps gives 1 V; one step or fewer gives
			// 0, so every point equals start.
			dVStep = (steps > 1) ? ((stop - start) / (steps - 1)) : (0);
		}


		private void buildI(double start, double stop, int steps)
		{
			Double dMaxAbs = Math.Max(Math.Abs(start), Math.Abs(stop));


			// Each band sets a factor that rescales the value into nA (9), µA (6) or mA (3) and a
			// pattern by decade; 50 µA lands in the 1e-4 band and formats as "+050.0000" with
			// exponent "-06".
			if(dMaxAbs <= 1e-9)
			{
				iIRangeFormatFactor = 9;
				iIRangeFormatID = 0;
				dIRange = 1e-9;
			}
			else if(dMaxAbs <= 1e-8)
			{
				iIRangeFormatFactor = 9;
				iIRangeFormatID = 1;
				dIRange = 1e-8;

			}
			else if(dMaxAbs <= 1e-7)
			{
				iIRangeFormatFactor = 9;
				iIRangeFormatID = 2;
				dIRange = 1e-7;
			}
			else if(dMaxAbs <= 1e-06)
			{
				iIRangeFormatFactor = 6;
				iIRangeFormatID = 0;
				dIRange = 1e-6;
			}
			else if(dMaxAbs <= 1e-05)
			{
				iIRangeFormatFactor = 6;
				iIRangeFormatID = 1;
				dIRange = 1e-5;

			}
			else if(dMaxAbs <= 1e-04)
			{
				iIRangeFormatFactor = 6;
				iIRangeFormatID = 2;
				dIRange = 1e-4;
			}
			else if(dMaxAbs <= 1e-03)
			{
				iIRangeFormatFactor = 3;
				iIRangeFormatID = 0;
				dIRange = 1e-3;
			}
			else if(dMaxAbs <= 1e-02)
			{
				iIRangeFormatFactor = 3;
				iIRangeFormatID = 1;
				dIRange = 1e-2;

			}
			else if(dMaxAbs <= 1e-01)
			{
				iIRangeFormatFactor = 3;
				iIRangeFormatID = 2;
				dIRange = 1e-1;
			}
			else
			{
				// Above 100 mA the value is printed unscaled with exponent "+00".
				iIRangeFormatFactor = 0;
				iIRangeFormatID = 0;
				dIRange = 1;
			}


			dITick = dIRange / 1000000;
			dIStart = start;
			dIStep = (steps > 1) ? ((stop - start) / (steps - 1)) : (0);
		}


		private void buildIsVm(Channel ch, double start, double stop, int steps)
		{
			// A flat sweep gets stop raised by 1 pA, giving a tiny nonzero step.
			if(start == stop) stop = start + 1e-12;
			// Measured voltage follows the forced current through the dummy resistance: 1 µA into
			// 1 MΩ gives 1 V, which selects the 2 V range.
			Double newstart = start * dDummyR;
			Double newstop = stop * dDummyR;

			buildV(newstart, newstop, steps);

			buildI(start, stop, steps);

			// Marks the channel so that, without a CMM mode, Read reports its voltage.
			bCurrentSource[ch.Number] = true;
		}

		private void buildVsIm(Channel ch, double start, double stop, int steps)
		{
			// A flat voltage sweep gets stop raised by 1 µV.
			if(start == stop) stop = start + 1e-6;
			// Measured current is V/R: 5 V over 1 MΩ gives 5 µA, which selects the 1e-5 A band.
			Double newstart = start / dDummyR;
			Double newstop = stop / dDummyR;

			buildV(start, stop, steps);

			buildI(newstart, newstop, steps);

			bCurrentSource[ch.Number] = false;
		}

		private int numberOfPoints
		{
			get
			{
				// A double sweep returns along the same points, so 5 steps give 10 points.
				return iTargetPoints * (bDoubleSweep ? 2 : 1);
			}
		}




		#region IControlUnitIO メンバ

		public void Write(ICommand command)
		{
			Verify.NotNull(command);

			simulation(command);
		}

		public void Write(ICommand command, int timeout)
		{
			Verify.NotNull(command);

			simulation(command);
		}

		public void ResetQueue()
		{
		}

		public void OpenQueue()
		{
		}

		public void CloseQueue()
		{
		}

		public void FlushQueue()
		{
		}

		public bool Enqueue(ICommand command)
		{
			Verify.NotNull(command);

			simulation(command);

			// Commands are simulated right away, but false is returned in every case.
			return (false);
		}
		public bool Enqueue(ICommand[] commands)
		{
			for(int i = 0; i < commands.Length; i++)
			{
			Verify.NotNull(commands[i]);

				simulation(commands[i]);
			}

			return (false);
		}

		#endregion

		#endregion
		#endregion

		#region IControlUnitIO メンバ
		#region IResponseReader メンバ
		public Int32 ReadAsInt()
		{
			ThrowForNotSupported();
			return (0);
		}

		public Int32 ReadAsInt(Int32 timeout)
		{
			ThrowForNotSupported();
			return (0);
		}

		public String ReadAsString()
		{
			return (sBufferSimulation);
		}

		public String ReadAsString(Int32 timeout)
		{
			return (sBufferSimulation);
		}

		/// <summary>
		/// Splits the stored reply on commas; the "ERR?" reply yields four "0" fields.
		/// </summary>
		public String[] ReadCsvAsStringArray()
		{
			return (sBufferSimulation.Split(','));
		}

		public String[] ReadCsvAsStringArray(Int32 timeout)
		{
			return (sBufferSimulation.Split(','));
		}

		public String[] ReadSsvAsStringArray()
		{
			return (sBufferSimulation.Split(' '));
		}

		public String[] ReadSsvAsStringArray(Int32 timeout)
		{
			return (sBufferSimulation.Split(' '));
		}

		public Byte[] ReadAsByteArray(Int32 count)
		{
			if(count < 0) throw new ArgumentOutOfRangeException();
			// After the negative-count check, these byte and integer readers always throw
			// OfflineOperationException.
			ThrowForNotSupported();
			return (new Byte[count]);
		}

		public Byte[] ReadAsByteArray(Int32 count, Int32 timeout)
		{
			if(count < 0) throw new ArgumentOutOfRangeException();
			ThrowForNotSupported();
			return (new Byte[count]);
		}

		public Int32 Read(DataFmtAscH13DCollection buffer, Int32 count)
		{
			if(count < 0) throw new ArgumentOutOfRangeException();
			// Adds nothing and reports zero entries; only the overload with a timeout produces
			// data.
			return (0);
		}

		public Int32 Read(DataFmtAscH13DCollection buffer, Int32 count, Int32 timeout)
		{
			if(count < 0) throw new ArgumentOutOfRangeException();

			Int32 iWrited = 0;

			// The count limit is tested only between points, so the last point's entries are all
			// added even if that passes count.
			for(iWrited = 0; iWrited < count; )
			{
				// Stops when the sweep is exhausted; a later call continues from iReaded until XE
				// resets it.
				if(iReaded >= numberOfPoints) break;

				for(Int32 iCount = 0; iCount < cc.Count; iCount++)
				{
					String sDatum;
					if(bTimeStamp)
					{
						// The timestamp letter comes from the channel's position in cc, and the
						// time is 1 ms per point index.
						sDatum = "N" + (char)('A' + iCount);
						sDatum += "T";
						sDatum += string.Format("{0,0:+0.000000E+00;-0.000000E+00;+0.000000E+00}", 0.001 * iReaded);
						buffer.Add(new DataFmtAscH13D(sDatum));
						iWrited++;
					}
					String sVDatum;
					String sIDatum;


					sIDatum = buildTargetValue(cc[iCount].Number, false, iReaded);
					sVDatum = buildTargetValue(cc[iCount].Number, true, iReaded);


					// An explicit CMM mode decides which quantity is reported.
					if(cmmMode[cc[iCount].Number] == Cmm.Modes.Voltage)
					{
						buffer.Add(new DataFmtAscH13D(sVDatum));
						iWrited++;
					}
					else if(cmmMode[cc[iCount].Number] == Cmm.Modes.Current)
					{
						buffer.Add(new DataFmtAscH13D(sIDatum));
						iWrited++;
					}
					else
					{
						// Without a CMM mode, a current-forcing channel reports voltage and a
						// voltage-forcing one reports current.
						if(bCurrentSource[cc[iCount].Number])
						{
							buffer.Add(new DataFmtAscH13D(sVDatum));
							iWrited++;
						}
						else
						{
							buffer.Add(new DataFmtAscH13D(sIDatum));
							iWrited++;
						}
					}
				}

				iReaded++;
			}

			// Counts every entry added, timestamps included.
			return (iWrited);
		}


		private String buildTargetValue(int channelNumber, bool bVoltage, int count)
		{
			String sDatum;

			// Channel number 1 gives the prefix "NB".
			sDatum = "N" + (char)('A' + channelNumber);

			if(count >= iTargetPoints)
			{
				// Indices past the forward leg mirror back: with 5 target points, index 5 maps to
				// 4 and index 9 to 0; negative results are clamped to 0.
				count = (iTargetPoints * 2) - count - 1;
				if(count < 0)
				{
					count = 0;
				}
			}

			if(bVoltage)
			{
				Double dValue;

				dValue = dVStart + dVStep * count;
				// NaN is replaced by 0 and the result is clamped to ±200 V before noise is added.
				dValue = dValue * (1 + dVar2Factor * iVar2);
				if(Double.IsNaN(dValue)) dValue = 0;
				if(dValue > MAX_VOLTAGE) dValue = MAX_VOLTAGE;
				if(dValue < -MAX_VOLTAGE) dValue = -MAX_VOLTAGE;

				if(bNoiseControl)
				{
					dValue = addNoise(dVRange, dValue);
				}
				sDatum += "V";
				// The value is scaled by 10^factor, printed with the range's pattern, then
				// followed by "E" and the negated factor.
				sDatum += string.Format(saFormat[iVRangeFormatID], dValue * Math.Pow(10, iVRangeFormatFactor));
				sDatum += "E";
				sDatum += string.Format(sFormatExponential, -iVRangeFormatFactor);
			}
			else
			{
				Double dValue;

				dValue = dIStart + dIStep * count;

				dValue = dValue * (1 + dVar2Factor * iVar2);

				if(Double.IsNaN(dValue)) dValue = 0;
				if(dValue > MAX_CURRENT) dValue = MAX_CURRENT;
				if(dValue < -MAX_CURRENT) dValue = -MAX_CURRENT;

				if(bNoiseControl)
				{
					dValue = addNoise(dIRange, dValue);
				}

				sDatum += "I";
				sDatum += string.Format(saFormat[iIRangeFormatID], dValue * Math.Pow(10, iIRangeFormatFactor));
				sDatum += "E";
				sDatum += string.Format(sFormatExponential, -iIRangeFormatFactor);
			}
			return sDatum;
		}



		private Double addNoise(Double dRange, Double d)
		{
			// rnd.Next(200) − 100 spans −100..99, so with level 1 on the 2 V range the offset lies
			// between −0.02 V and +0.0198 V.
			return (d + dRange * (dNoiseLevel * 0.01 * 0.01 * (rnd.Next(200) - 100)));
		}






		#endregion
		#region IBus メンバ
		#region IQuery メンバ
		public String QueryAsString(ICommand command)
		{
			// The timeout is ignored; the reply set by simulation is returned directly.
			this.Write(command);
			return (this.ReadAsString());
		}

		public String QueryAsString(ICommand command, Int32 timeout)
		{
			this.Write(command);
			return (this.ReadAsString());
		}

		#endregion

		#region IUnit メンバ
		public IDisposable LockContext(TimeSpan timeout)
		{
			// Each call returns a new context whose Dispose does nothing, so no locking takes
			// place.
			return (new NullContext());
		}

		public IDisposable LockContext()
		{
			return (new NullContext());
		}
		#endregion

		#region NullContext 内部クラス
		private sealed class NullContext : IDisposable
		{
			public NullContext()
			{
			}
			void IDisposable.Dispose()
			{
			}
		}
		#endregion
		#endregion

		private void ThrowForNotSupported()
		{
			throw new OfflineOperationException();
		}
		#endregion

		public void SetStep(int i)
		{
			// Sets the secondary step used in every later generated value; step 0 leaves values
			// unscaled.
			iVar2 = i;
		}
	}
}
