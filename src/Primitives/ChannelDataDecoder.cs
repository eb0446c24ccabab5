/*
 * Abstract base for decoders that turn one ASCII data record into a qualified double. It holds the
 * datum descriptor and the channel that the data belongs to.
 */
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.Generic.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;


namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public abstract class ChannelDataDecoder
	{

		private DatumDescriptor	datumDscr;
		private Channel			channel;
		

		protected	ChannelDataDecoder()	: this( new DatumDescriptor() ) {}

		protected	ChannelDataDecoder( DatumDescriptor datumDscr )	: this( datumDscr, Channel.Null ) {}

		/// <summary>
		/// The constructor checks channel with Throw.ForNull, whereas the setter maps null to
		/// Channel.Null, so the field never holds null.
		/// </summary>
		protected	ChannelDataDecoder( DatumDescriptor datumDscr, Channel channel )
		{
			Throw.ForNull( channel );

			this.datumDscr	= Verify.NotNull( datumDscr );
			this.channel	= channel;
		}


		public DatumDescriptor	DatumDscr	{
			get
				{	return datumDscr;	}
		}
		
		public Channel			Channel		{
			get
				{	return channel;		}
			set
				{	channel = value == null ? Channel.Null : value;	}
		}


		/// <summary>
		/// Subclasses produce the value, its resolution and its validity from a single record.
		/// </summary>
		public abstract IQualifiedDouble	Decode( DataFmtAscH13D data );

		protected abstract bool	TestType( DataFmtAscH13D data );

	}
}
