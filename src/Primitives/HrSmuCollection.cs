/*
 * Holds high-resolution SMU units in a private HrSmuCollectionCore and gives typed access to them,
 * while the base collection reaches the same core through GetCore. Collect adds one unit for a
 * slot only when the reported module model equals a fixed string and the slot is not already held.
 * The constructors and ToCore copy the core with Clone, so this collection and a caller never hold
 * the same core instance.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;

using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using SpaServiceInterface = Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public class HrSmuCollection : ChannelUnitCollection,
                                   IChannelUnitCollectable,
                                   ICollection,
                                   IEnumerable,
                                   ServiceInterface.IHrSmuCollection,
                                   SpaServiceInterface.IChannelUnitCollection
    {
        private HrSmuCollectionCore core;

        public HrSmuCollection()
        {
            core = new HrSmuCollectionCore();
        }

        public HrSmuCollection( HrSmuCollectionCore core )
        {
            // The argument is checked first, then cloned, so later changes to the caller's core
            // instance are not made to this collection.
            this.core = (HrSmuCollectionCore)Verify.NotNull( core ).Clone();
        }

        protected HrSmuCollection( HrSmuCollection x )
            : base( x )
        {
            // The copy gets its own cloned core instead of sharing x's core.
            core = (HrSmuCollectionCore)x.core.Clone();
        }

        #region ServiceInterface.IHrSmuCollection メンバ

        ServiceInterface.IHrSmu ServiceInterface.IHrSmuCollection.this[int index]
        {
            get
            {
                return core[index];
            }
        }

        #endregion

        /// <summary>
        /// 0 起点のインデックスを指定して、要素を取得する。
        /// </summary>
        /// <param name="index">インデックス。</param>
        /// <returns>指定したインデックス位置にある要素。</returns>
        public HrSmu this[int index]
        {
            get
            {
                return core[index];
            }
        }

        override public object Clone()
        {
            return new HrSmuCollection( this );
        }

        /// <summary>
        /// Returns a clone, so changes to the returned core leave this collection's core as it was.
        /// </summary>
        public HrSmuCollectionCore ToCore()
        {
            return (HrSmuCollectionCore)core.Clone();
        }

        #region IChannelUnitCollectable メンバ

        ChannelUnit[] IChannelUnitCollectable.ToArray()
        {
            // The HrSmu[] returned by the typed ToArray converts to ChannelUnit[] through array
            // covariance.
            return ToArray();
        }

        public HrSmu[] ToArray()
        {
            return core.ToArray();
        }

        public bool Collect( ModuleSlot slot, UntQR untQR )
        {
            try
            {
                // IndexOf returns a value of 0 or more when the slot is already present, so a
                // second Collect for the same slot returns false and adds nothing.
                if ( untQR.Model != "E5287A" || 0 <= core.IndexOf( slot ) ) { return false; }
                core.Add( new HrSmu( slot, untQR.Revision ) );

                return true;
            }
            catch ( NullReferenceException )
            {
                // A null dereference in the body, such as a null untQR, is reported as
                // ArgumentNullException with no parameter name.
                throw new ArgumentNullException();
            }
        }

        #endregion

        /// <summary>
        /// The base class works on this same core instance, so its operations change the elements
        /// seen through the indexers.
        /// </summary>
        protected override ChannelUnitCollectionCore GetCore()
        {
            return core;
        }
    }
}
