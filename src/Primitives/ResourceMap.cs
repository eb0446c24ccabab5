/*
 * Builds a registry of the instrument's channel units once, at construction: the real SMUs
 * gathered from nine module collections, one ground unit, and, if enabled, one null SMU per real
 * SMU. Each unit gets a descriptor, and a hashtable maps each descriptor to its unit for the
 * indexers and BuildProc. The constructor runs the init steps in a fixed order. SMUs come first,
 * because the null SMU count copies the SMU count. The combined descriptor set and unit array are
 * built last, both in the order SMUs, ground unit, null SMUs, so position k in one matches
 * position k in the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    public class ResourceMap : AutoMarshalByRefObject
    {
        /// <summary>
        /// Keys are descriptors and values are the units that created them, so lookups depend on
        /// the descriptor's equality and hash code. All three unit-creating init steps add to this
        /// one table.
        /// </summary>
        private Hashtable map;

        private SmuDescriptorSet      smuDescriptors;
        private Smu[]                 smus;

        private SmuDescriptorSet      gnduDescriptors;
        private GnduSmu[]             gndus;

        /// <summary>
        /// Static, so one setting covers every map. It is read only inside
        /// InitNullSmuDescriptorsAndNullSmus, so changing it affects maps built afterwards, not
        /// existing ones.
        /// </summary>
        private static bool useNullSmus = false;
        private SmuDescriptorSet      nullSmuDescriptors;
        private NullSmu[]             nullSmus;

        private ResourceDescriptorSet resourceDescriptors;
        private ChannelUnit[]         units;

        /// <summary>
        /// SMUs whose slot appears in mask are left out of the map, the descriptor sets and the
        /// unit arrays.
        /// </summary>
        public ResourceMap(
            HpSmu8ACollection hpSmu8As, HpSmu8BCollection hpSmu8Bs, HpSmu9ACollection hpSmu9As,
            MpSmu8ACollection mpSmu8As, MpSmu8BCollection mpSmu8Bs, MpSmu9ACollection mpSmu9As,
            HrSmu6ACollection hrSmu6As, HrSmuCollection hrSmus, AsHrSmuCollection asHrSmus,
            Intrinsics.Slot[] mask)
        {
            map = new Hashtable();

            InitSmuDescriptorsAndSmus(
                hpSmu8As, hpSmu8Bs, hpSmu9As,
                mpSmu8As, mpSmu8Bs, mpSmu9As,
                hrSmu6As, hrSmus, asHrSmus,
                mask);
            InitGnduDescriptorsAndGndu();
            InitNullSmuDescriptorsAndNullSmus();
            InitDescriptors();
            InitUnits();
        }

        //
        // properties
        //

        public IResourceDescriptorSet ResourceDescriptors
        {
            get { return resourceDescriptors; }
        }

        public ISmuDescriptorSet SmuDescriptors
        {
            get { return smuDescriptors; }
        }

        public ISmuDescriptorSet GnduDescriptors
        {
            get { return gnduDescriptors; }
        }

        public ISmuDescriptorSet NullSmuDescriptors
        {
            get { return nullSmuDescriptors; }
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException, rather than returning null, for any descriptor that
        /// has no entry in the map.
        /// </summary>
        public ChannelUnit this[IResourceDescriptor dsc]
        {
            get
            {
                if (!map.ContainsKey(dsc)) { throw new ArgumentOutOfRangeException(); }
                return (ChannelUnit)map[dsc];
            }
        }

        public Smu this[ISmuDescriptor dsc]
        {
            get
            {
                if (!map.ContainsKey(dsc)) { throw new ArgumentOutOfRangeException(); }
                return (Smu)map[dsc];
            }
        }


        //
        // methods
        //

        public ResourceDescriptor GetResourceDescriptor(int index)
        {
            return resourceDescriptors[index];
        }

        public ResourceDescriptorSet GetResourceDescriptors()
        {
            // Hands out a copy, so callers cannot change the set this map uses for indexing and
            // BuildProc.
            return this.resourceDescriptors.Clone();
        }

        
        public ChannelUnit[] GetChannelUnits()
        {
            // Array.Clone is shallow: the caller gets its own array but the same unit objects.
            return (ChannelUnit[])this.units.Clone();
        }


        public SmuDescriptor GetSmuDescriptor(int index)
        {
            return this.smuDescriptors[index];
        }


        public SmuDescriptorSet GetSmuDescriptors()
        {
            return this.smuDescriptors.Clone();
        }

        /// <summary>
        /// Filters on the runtime type of each descriptor's qualifier; "is" also matches subclasses
        /// of T. The result is an empty set when nothing matches.
        /// </summary>
        public SmuDescriptorSet GetSmuDescriptors<T>() where T : SmuQualifier
        {
            SmuDescriptorSet dscs = new SmuDescriptorSet();
            SmuDescriptorSet set = GetSmuDescriptors();
            for (int i = 0; i < set. Count; i ++)
            {
                SmuDescriptor dsc = set[i];
                if (dsc.Qualifier is T) { dscs.Add(dsc); }
            }
            return dscs;
        }

        public Smu[] GetSmus()
        {
            return (Smu[])smus.Clone();
        }

        public SmuDescriptorSet GetNullSmuDescriptors()
        {
            return nullSmuDescriptors.Clone();
        }

        public SmuDescriptorSet GetGnduDescriptors()
        {
            return gnduDescriptors.Clone();
        }

        /// <summary>
        /// Appends every mapped resource descriptor with its unit's channel number, in combined
        /// order; a descriptor without a map entry is skipped. The using block disposes the writer
        /// even if Append throws.
        /// </summary>
        public void BuildProc()
        {
            using (ModuleDescriptorsWriter mdw = new ModuleDescriptorsWriter())
            {
                for (int i = 0; i < resourceDescriptors.Count; i ++)
                {
                    IResourceDescriptor dsc = resourceDescriptors[i];
                    if (map.ContainsKey(dsc)) 
                        mdw.Append(dsc, ((ChannelUnit)map[dsc]).Channel.Number); 
                }
            }
        }


        private void InitSmuDescriptorsAndSmus(
            HpSmu8ACollection hpSmu8As, HpSmu8BCollection hpSmu8Bs, HpSmu9ACollection hpSmu9As,
            MpSmu8ACollection mpSmu8As, MpSmu8BCollection mpSmu8Bs, MpSmu9ACollection mpSmu9As,
            HrSmu6ACollection hrSmu6As, HrSmuCollection hrSmus, AsHrSmuCollection asHrSmus,
            Intrinsics.Slot[] mask)
        {
            // initialize descriptors
            smuDescriptors = new SmuDescriptorSet();

            // create sorted list of entire smus
            List<Smu> list = new List<Smu>();
            list.AddRange(hpSmu8As.ToArray());
            list.AddRange(hpSmu8Bs.ToArray());
            list.AddRange(hpSmu9As.ToArray());
            list.AddRange(mpSmu8As.ToArray());
            list.AddRange(mpSmu8Bs.ToArray());
            list.AddRange(mpSmu9As.ToArray());
            list.AddRange(hrSmu6As.ToArray());
            list.AddRange(hrSmus.ToArray());
            list.AddRange(asHrSmus.ToArray());
            // Sorting by channel before numbering makes descriptor numbers follow channel order
            // instead of the order in which the collections were added.
            list.Sort(delegate(Smu x, Smu y) { return ChannelUnitComparer.CompareChannel(x, y); });

            // extract smus
            List<Smu> extracted = new List<Smu>();
            for (int i = 0; i < list.Count; i ++)
            {
                // A masked SMU is skipped, but its position i still counts toward later descriptor
                // numbers.
                if (Array.IndexOf(mask, (Intrinsics.Slot)list[i].Slot) >= 0) { continue; }
                Smu current = list[i];
                // FindIndex returns the first position with an equal slot. Only the first SMU per
                // slot in sorted order is kept, and any later SMU sharing that slot is dropped.
                if (list.FindIndex(delegate(Smu x) { return current.Slot.Equals(x.Slot); }) != i) { continue; }
                extracted.Add(current);
                // The number is the position in the full sorted list plus one, not the position
                // among kept SMUs. With three sorted SMUs and the second one masked, the
                // descriptors get 1 and 3.
                SmuDescriptor dsc = current.CreateDescriptor(i + 1);
                map[dsc] = current;
                smuDescriptors.Add(dsc);
            }
            smus = extracted.ToArray();
        }


        public static bool UseNullSmus
        {
            get { return useNullSmus;  }
            set { useNullSmus = value; }
        }


        private void InitNullSmuDescriptorsAndNullSmus()
        {
            nullSmuDescriptors = new SmuDescriptorSet();
            if (!useNullSmus)
            {
                // An empty array rather than null keeps the length sums and Array.Copy in
                // InitUnits working when null SMUs are off.
                nullSmus = new NullSmu[0];
                return;
            }

            // One null SMU per kept real SMU. The i-th one takes the i-th slot from
            // ModuleSlot.NullEnumerate(), so that enumeration needs at least smus.Length entries.
            nullSmus = new NullSmu[smus.Length];
            for (int i = 0; i < nullSmus.Length; i ++)
            {
                Intrinsics.ModuleSlot slot = Intrinsics.ModuleSlot.NullEnumerate()[i];
                NullSmu su = new NullSmu(slot);
                SmuDescriptor dsc = su.CreateDescriptor(i + 1);
                map[dsc] = su;
                nullSmuDescriptors.Add(dsc);
                nullSmus[i] = su;
            }
        }


        private void InitGnduDescriptorsAndGndu()
        {
            // initialize descriptors
            gnduDescriptors = new SmuDescriptorSet();

            GnduSmu gndu = new GnduSmu();
            // The ground unit always takes number 0, while real and null SMU numbers start at 1.
            SmuDescriptor dsc = gndu.CreateDescriptor(0);
            map[dsc] = gndu;
            gnduDescriptors.Add(dsc);
            gndus = new GnduSmu[1] { gndu };
        }


        private void InitDescriptors()
        {
            // The size is taken from all three descriptor sets, so this must run after the SMU,
            // ground and null SMU init steps.
            int allSize = 0;
            allSize += smuDescriptors.Count;
            allSize += gnduDescriptors.Count;
            allSize += nullSmuDescriptors.Count;

            ResourceDescriptor[] all = new ResourceDescriptor[allSize];
            
            int index = 0;
            Array.Copy(smuDescriptors.ToArray(), 0, all, index, smuDescriptors.Count);
            index += smuDescriptors.Count;

            Array.Copy(gnduDescriptors.ToArray(), 0, all, index, gnduDescriptors.Count);
            index += gnduDescriptors.Count;

            Array.Copy(nullSmuDescriptors.ToArray(), 0, all, index, nullSmuDescriptors.Count);
            index += nullSmuDescriptors.Count;

            resourceDescriptors = new ResourceDescriptorSet(all);
        }


        /// <summary>
        /// Array.Copy copies references, so units shares its objects with smus, gndus and nullSmus.
        /// </summary>
        private void InitUnits()
        {
            int allSize = 0;
            allSize += smus.Length;
            allSize += gndus.Length;
            allSize += nullSmus.Length;

            units = new ChannelUnit[allSize];
            
            int index = 0;
            Array.Copy(smus, 0, units, index, smus.Length);
            index += smus.Length;

            Array.Copy(gndus, 0, units, index, gndus.Length);
            index += gndus.Length;

            Array.Copy(nullSmus, 0, units, index, nullSmus.Length);
            index += nullSmus.Length;
        }
    }
}
