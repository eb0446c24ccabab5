/*
 * Drives one channel and its attached selector port through the life-cycle steps idle, activate,
 * inactivate, damp, stabilize and resume. Each public step checks the I/O object, runs the
 * channel-level virtual method, then the selector step. Idle and Stabilize write commands at once,
 * while Activate, Inactivate and Damp enqueue them on the same IControlUnitIO. The two auxiliary
 * subclasses first query the instrument's identity and send Sap path commands only when the
 * reported model matches a fixed string, and they differ in their queuing, resume and zero-bias
 * behavior.
 */
using System;
using System.Xml.Serialization;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	[XmlRoot("ChannelUnitPort", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class ChannelUnitPort
	{
		protected Channel channel;
		private SelectorPort selectorPort;

#region static members

		/// <summary>
		/// Returns true as soon as one non-null port is not zero-biased; a null or empty array, or
		/// one holding only nulls, gives false.
		/// </summary>
		public static bool IsBiased(ChannelUnitPort[] ports)
		{
			if (ports == null) return false;

			for (int i=0; i < ports.Length; i++)
			{
				ChannelUnitPort port = ports[i];
				if  ((port != null) && !port.ZeroBiased)
				{
					return true;
				}
			}

			return false;
		}

#endregion static members

#region constructors

		/// <summary>
		/// A parameterless constructor is required by XML serialization; the channel starts as
		/// Channel.Null until ChannelCode is set.
		/// </summary>
		public ChannelUnitPort() : this(Channel.Null) {}

		public ChannelUnitPort(ChannelUnit unit) : this(Verify.NotNull(unit).Channel) {}

		protected ChannelUnitPort(Channel channel)
		{
			this.channel = channel;
			selectorPort = new NullSelectorPort();
		}

#endregion constructors

#region properties

		[XmlIgnore]
		public bool ZeroBiased
		{
			get
			{
				return PredicateZeroBias();
			}
		}

		[XmlIgnore]
		public Channel Channel { get { return channel; } }

		[XmlIgnore]
		public SelectorPort SelectorPort
		{
			get { return selectorPort; }
			// Null is replaced with a NullSelectorPort, so every step can call the selector
			// without a null check.
			set { selectorPort = (value != null) ? value : new NullSelectorPort(); }
		}

		/// <summary>
		/// The serialized form of the channel, since Channel itself is ignored by XML; setting a
		/// code replaces the channel with the decoded value.
		/// </summary>
		public int ChannelCode
		{
			get { return channel.Code; }
			set { channel = Channel.Decode(value); }
		}

#endregion properties

#region functions

		/// <summary>
		/// Channel commands are sent before selector commands in this step and in each step below.
		/// </summary>
		public void Idle(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);

			IdleChannel(cuio);
			selectorPort.Idle(cuio);
		}

		public void Activate(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);

			ActivateChannel(cuio);
			selectorPort.Activate(cuio);
		}

		public void Inactivate(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);

			InactivateChannel(cuio);
			selectorPort.Inactivate(cuio);
		}

		public void Damp(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);

			DampChannel(cuio);
			selectorPort.Damp(cuio);
		}

		public void Stabilize(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);

			StabilizeChannel(cuio);
			selectorPort.Stabilize(cuio);
		}

		public void Resume(IControlUnitIO cuio)
		{
			Throw.ForNull(cuio);

			ResumeChannel(cuio);
			selectorPort.Resume(cuio);
		}

		/// <summary>
		/// Writes Cn and then In for the channel at once, unlike the enqueuing steps below.
		/// </summary>
		protected virtual void IdleChannel(IControlUnitIO cuio)
		{
			cuio.Write(new Cn(channel));
			cuio.Write(new In(channel));
		}

		protected virtual void ActivateChannel(IControlUnitIO cuio)
		{
			cuio.Enqueue(new Cn(channel));
		}

		protected virtual void InactivateChannel(IControlUnitIO cuio)
		{
			cuio.Enqueue(new Cl(channel));
		}

		protected virtual void DampChannel(IControlUnitIO cuio)
		{
			cuio.Enqueue(new Cn(channel));
			cuio.Enqueue(new In(channel));
		}

		protected virtual void StabilizeChannel(IControlUnitIO cuio)
		{
			cuio.Write(new Cn(channel));
			cuio.Write(new In(channel));
		}

		protected virtual void ResumeChannel(IControlUnitIO cuio)
		{
			// By default, resuming repeats the stabilize sequence.
			StabilizeChannel(cuio);
		}

		/// <summary>
		/// The base port always reports zero bias, so it never makes IsBiased true.
		/// </summary>
		protected virtual bool PredicateZeroBias()
		{
			return true;
		}

#endregion functions
	}

	/// <summary>
	/// Replaces the plain channel commands with Sap path switching, sent only when the instrument
	/// identity check in CheckMainFrameE5270 succeeds.
	/// </summary>
	[XmlRoot("AuxBasedAsuPort", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class AuxBasedAsuPort : ChannelUnitPort
	{
		public AuxBasedAsuPort() {}

		public AuxBasedAsuPort(AsHrSmu unit) : base(Verify.NotNull(unit).Channel) {}

		protected override void IdleChannel(IControlUnitIO cuio)
		{
			if (CheckMainFrameE5270(cuio))
			{
				cuio.Write(new Sap(channel, Sap.Paths.Open));
			}
		}

		protected override void ActivateChannel(IControlUnitIO cuio)
		{
			if (CheckMainFrameE5270(cuio))
			{
				cuio.Enqueue(new Sap(channel, Sap.Paths.Close));
			}
		}

		protected override void InactivateChannel(IControlUnitIO cuio)
		{
			if (CheckMainFrameE5270(cuio))
			{
				cuio.Enqueue(new Sap(channel, Sap.Paths.Open));
			}
		}

		protected override void DampChannel(IControlUnitIO cuio)
		{
			if (CheckMainFrameE5270(cuio))
			{
				cuio.Enqueue(new Sap(channel, Sap.Paths.Close));
			}
			// In is enqueued whatever the model check returns.
			cuio.Enqueue(new In(channel));
		}

		/// <summary>
		/// The identity is queried once and reused, so the close, In and open writes happen in a
		/// fixed order within one call.
		/// </summary>
		protected override void StabilizeChannel(IControlUnitIO cuio)
		{
			bool isMainframe = CheckMainFrameE5270(cuio);

			if (isMainframe)
			{
				cuio.Write(new Sap(channel, Sap.Paths.Close));
			}
			cuio.Write(new In(channel));
			if (isMainframe)
			{
				cuio.Write(new Sap(channel, Sap.Paths.Open));
			}
		}

		protected override bool PredicateZeroBias()
		{
			return true;
		}

		/// <summary>
		/// Each call clears the input buffer, writes an identity query and reads the reply, so
		/// every step of this port performs its own instrument round trip before it sends or queues
		/// anything.
		/// </summary>
		private bool CheckMainFrameE5270(IControlUnitIO cuio)
		{
			IdnQR idnq = null;
			try 
			{
				cuio.ClearBuffer();
				cuio.Write(new IdnQ());
				idnq = IdnQR.Parse(cuio.ReadCsvAsStringArray());
			}
			catch 
			{
				// On any failure in the query, read or parse, the reply falls back to IdnQR.Empty,
				// whose model is then compared like any other.
				idnq = (idnq == null) ? IdnQR.Empty : idnq;
			}

			if (idnq.Model.Equals("E5270B"))
			{
				return true;
			}
			
			return false;
		}
	}

	/// <summary>
	/// Same identity-gated Sap switching as AuxBasedAsuPort, but it reports itself as biased and
	/// does nothing on resume.
	/// </summary>
	[XmlRoot("AuxBasedAsuStandbyPort", Namespace = "Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
	public class AuxBasedAsuStandbyPort : ChannelUnitPort
	{
		public AuxBasedAsuStandbyPort() {}

		public AuxBasedAsuStandbyPort(AsHrSmu unit) : base(Verify.NotNull(unit).Channel) {}

		protected override void IdleChannel(IControlUnitIO cuio)
		{
			if (CheckMainFrameE5270(cuio))
			{
				cuio.Write(new Sap(channel, Sap.Paths.Open));
			}
		}

		protected override void ActivateChannel(IControlUnitIO cuio)
		{
			if (CheckMainFrameE5270(cuio))
			{
				cuio.Enqueue(new Sap(channel, Sap.Paths.Close));
			}
		}

		protected override void InactivateChannel(IControlUnitIO cuio)
		{
			if (CheckMainFrameE5270(cuio))
			{
				cuio.Enqueue(new Sap(channel, Sap.Paths.Open));
			}
		}

		protected override void DampChannel(IControlUnitIO cuio)
		{
			if (CheckMainFrameE5270(cuio))
			{
				cuio.Enqueue(new Sap(channel, Sap.Paths.Close));
			}
			cuio.Enqueue(new In(channel));
		}

		/// <summary>
		/// The close and In commands are enqueued, but the final open is written at once.
		/// </summary>
		protected override void StabilizeChannel(IControlUnitIO cuio)
		{
			bool isMainframe = CheckMainFrameE5270(cuio);

			if (isMainframe)
			{
				cuio.Enqueue(new Sap(channel, Sap.Paths.Close));
			}
			cuio.Enqueue(new In(channel));
			if (isMainframe)
			{
				cuio.Write(new Sap(channel, Sap.Paths.Open));
			}
		}

		/// <summary>
		/// Resume sends nothing for the channel; the selector's Resume still runs from the base
		/// class.
		/// </summary>
		protected override void ResumeChannel(IControlUnitIO cuio)
		{
			// nop
		}

		/// <summary>
		/// Returning false makes ChannelUnitPort.IsBiased report true for any array holding this
		/// port.
		/// </summary>
		protected override bool PredicateZeroBias()
		{
			return false;
		}

		private bool CheckMainFrameE5270(IControlUnitIO cuio)
		{
			IdnQR idnq = null;
			try 
			{
				cuio.ClearBuffer();
				cuio.Write(new IdnQ());
				idnq = IdnQR.Parse(cuio.ReadCsvAsStringArray());
			}
			catch 
			{
				idnq = (idnq == null) ? IdnQR.Empty : idnq;
			}

			if (idnq.Model.Equals("E5270B"))
			{
				return true;
			}
			
			return false;
		}
	}
}
