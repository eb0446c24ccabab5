/*
 * Stores HrSmu units on top of ChannelUnitCollectionCore and is marked for XML serialization.
 * HrSmus is the public read/write view of the contents: reading it returns a typed array, and
 * writing it replaces every element. The typed indexer and ToArray cast the elements that the base
 * class stores.
 */
using System;



using System.Xml.Serialization;



using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;



namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives

{
    [XmlRoot( "HrSmuCollectionCore", Namespace = "Agilent.B1500.Instrumentation.Models.LormeTix.Primitives" )]

    public class HrSmuCollectionCore : ChannelUnitCollectionCore

    {

        public HrSmuCollectionCore()

        {

        }



        protected HrSmuCollectionCore( HrSmuCollectionCore x )

            : base( x )

        {

        }



        public HrSmu[] HrSmus

        {

            get

            {

                return ToArray();

            }

            set

            {

                // The check runs before Clear, so if it throws, the existing units stay in place.
                VerifyNoNullNoDup( value );

                Clear();

                AddRange( value );

            }

        }



        /// <summary>

        /// 0 起点のインデックスを指定して、要素を取得する。

        /// </summary>

        /// <param name="index">インデックス。</param>

        /// <returns>指定したインデックス位置にある要素。</returns>

        /// <exception cref="ArgumentOutOfRangeException">無効なインデックス値を指定した場合にスローされます。</exception>

        public HrSmu this[int index]

        {

            get

            {

                return (HrSmu)base[index];

            }

        }



        override public object Clone()

        {

            return new HrSmuCollectionCore( this );

        }



        public HrSmu[] ToArray()

        {

            // The cast to HrSmu[] depends on the base class creating the array with the requested
            // element type.
            return (HrSmu[])ToArray( typeof( HrSmu ) );

        }



        public void Add( HrSmu unit )

        {

            base.Add( unit );

        }

    }

}
