/*
 * Orders channel units by Channel and then by Model, places null units before non-null ones, and
 * reports bad argument types as ArgumentException as IComparer expects.
 */
using System;
using System.Collections;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
	public class ChannelUnitComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			try
			{
				return Compare((ChannelUnit)x, (ChannelUnit)y);
			}
			catch(InvalidCastException)
			{
				throw new ArgumentException();
			}
		}

		/// <summary>
		/// A null reference raised during comparison is turned into a ranking by presence: both
		/// null gives 0, a null lhs with a non-null rhs gives 0 - 1 = -1, and the reverse gives 1.
		/// </summary>
		public int Compare(ChannelUnit lhs, ChannelUnit rhs)
		{
			try
			{
				return CompareChannel(lhs, rhs);
			}

			catch(ArgumentNullException)
			{
				return ((lhs == null) ? 0 : 1)  
					 - ((rhs == null) ? 0 : 1);
			}
		}

		public static int CompareChannel(ChannelUnit lhs, ChannelUnit rhs)
		{
			try
			{
				int diff = lhs.Channel.CompareTo(rhs.Channel);

				return (diff != 0) ? diff : lhs.Model.CompareTo(rhs.Model);
			}
			catch(NullReferenceException)
			{
				throw new ArgumentNullException();
					}
		}
	}
}
