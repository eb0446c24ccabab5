/*
 * Turns instrument responses in one fixed ASCII data format into qualified doubles, using one
 * response per decoder to make up a record. The single-record Read keeps a partial record in the
 * shared block between calls. It returns 0 until the record is complete, then decodes it. The
 * multi-record Read clears the block first and needs every response for all rows in one call.
 * Either method sets dataEnded when the reader comes up short, and ClearDataEnded empties the
 * block and resets the flag. A decoder that yields null but implements IConvertableDataDecoder
 * writes its converter's values in its place.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.ObjectModels;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Intrinsics = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class DataFmtAscH13DReader : IChannelDataReader
	{
		/// <summary>
		/// Shared by all instances and set once in the static constructor; GetFmt hands out clones,
		/// so callers never change this template.
		/// </summary>
		static readonly Intrinsics.Fmt fmt;
		readonly IResponseReader reader;
		readonly ChannelDataDecoder[] decoders;
		readonly DatumDescriptorSet datumDscrs;
		Intrinsics.DataFmtAscH13DCollection block;
		readonly int blockSize;
		volatile bool dataEnded;

		static DataFmtAscH13DReader()
		{
			fmt = new Intrinsics.Fmt();
			fmt.Format = Intrinsics.Fmt.Formats.High13_3;
			fmt.Mode = Intrinsics.Fmt.Modes.NormalH;
		}

		public static Intrinsics.Fmt GetFmt()
		{
			// Clone so a caller changing Format or Mode on the result leaves the shared static
			// untouched.
			return (Intrinsics.Fmt)fmt.Clone();
		}

		public DataFmtAscH13DReader(IResponseReader reader, 
			params ChannelDataDecoder[] decoders)
		{
			this.reader = Verify.NotNull(reader);
			this.decoders = (ChannelDataDecoder[])Verify.ContainsNoNull(decoders);
			datumDscrs = new DatumDescriptorSet();
			// NullChannelDataDecoder entries are skipped here but still take a response slot in
			// Read, so datumDscrs.Count can be smaller than decoders.Length.
			for (int i=0; i != this.decoders.Length; ++i)
			{ 
				if (this.decoders[i] is NullChannelDataDecoder)
					continue;
				var dscr = this.decoders[i].DatumDscr;
				try
				{
					datumDscrs.Add(dscr);
				}
				catch (ArgumentException)
				{
					throw new DuplicateDataNameException(dscr.Name);
				}
			}
			block = new Intrinsics.DataFmtAscH13DCollection();
			// Example: 3 decoders give 17 * 3 = 51.
			blockSize = 17 * decoders.Length;
			dataEnded = false;
		}

		public IDatumDescriptorSet DatumDscrs
		{
			get { return datumDscrs; }
		}

		public bool DataEnded
		{
			get { return dataEnded; }
		}

		public void ClearDataEnded()
		{
			block.Clear();
			dataEnded = false;
		}

		public DatumDescriptorSet CloneDatumDscrs()
		{
			return datumDscrs.Clone();
		}

		public int Read(int timeout, 
			IQualifiedDouble[] buffer, int offset)
		{
			// Asks only for the responses still missing from the current record: with 4 decoders
			// and 1 response kept from an earlier call, it requests 3.
			int size = decoders.Length - block.Count;
			// Fewer than one response counts as end of data, so any partial record is dropped and
			// -1 returned.
			if (reader.Read(block, size, timeout) < 1)
			{
				block.Clear();
				dataEnded = true;
				return -1;
			}
			dataEnded = false;
			// Record not yet complete: the responses stay in block and the next call continues
			// filling it.
			if (block.Count < decoders.Length)
				return 0;
			for (int i=0; i != decoders.Length; ++i)
			{
				// block[i] belongs to decoders[i] by position; a null result falls through to the
				// converter path.
				var qd = decoders[i].Decode(block[i]);
				if (qd == null)
				{
					if (decoders[i] is IConvertableDataDecoder)
					{
						var decoder = (IConvertableDataDecoder)decoders[i];
						var converter = decoder.Converter;
						var values = converter.Convert();
						if (values != null)
						{
							for (int j=0; j != values.Length; ++j)
							{
								// offset advances once per value written. The returned count is
								// datumDscrs.Count, not the number of entries written.
								buffer[offset++] = values[j];
							}
						}
					}
				}
				else
				{
					buffer[offset++] = qd;
				}
			}
			block.Clear();
			return datumDscrs.Count;
		}

		public int Read(int timeout, 
			IQualifiedDouble[][] buffer, int offset)
		{
			// Starts empty, so a partial record left by the single-record Read is discarded.
			block.Clear();
			int dataSize = decoders.Length;
			// Example: 3 decoders and a buffer of 4 rows need 12 responses.
			int recordCount = dataSize * buffer.Length;
			// The assignment stores whether the read came up short: a short read sets dataEnded
			// and returns -1, and a full read clears it.
			if (dataEnded = reader.Read(block, recordCount, timeout) < recordCount)
			{
				block.Clear();
				return -1;
			}
			for (int i=0; i != buffer.Length; ++i)
			{
				// p restarts at offset for every row, so each row is filled from the same column.
				for (int j=0, p=offset; j != decoders.Length; ++j)
				{
					ChannelDataDecoder decoder = decoders[j];
					// Row i starts at i*dataSize: with dataSize 3, row 2 and decoder 1 read index
					// 7.
					Intrinsics.DataFmtAscH13D resp = block[i*dataSize+j];
					IQualifiedDouble qd = decoder.Decode(resp);
					if (qd != null)
					{
						buffer[i][p++] = qd;
					}
					else
					{
						var convertableDecoder = decoders[j] as IConvertableDataDecoder;
						if (convertableDecoder != null)
						{
							IChannelDataConverter converter = convertableDecoder.Converter;
							IQualifiedDouble[] values = converter.Convert();
							if (values != null)
							{
								for (int k=0; k != values.Length; ++k)
								{
									buffer[i][p++] = values[k];
								}
							}
						}
					}
				}
			}
			block.Clear();
			return datumDscrs.Count;
		}
	}
}
