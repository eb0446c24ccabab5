/*
 * Holds the module configuration of one mainframe as nine typed SMU collections plus an accessory.
 * They start empty, or are filled from the control unit's unit query replies, copied from another
 * configuration, or set by the fixed mock-up factories. Three views are built lazily and cached: a
 * map that honours the slot mask, a maskless map, and a port map taken from the masked map.
 * Setters that replace a collection, mask changes and the null-SMU switch clear the caches they
 * affect, so the next read rebuilds them. XML carries the collections through the Core properties.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using Agilent.B1500.Nls.ServiceInterface;
using Agilent.B1500.Nls;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{ 
    /// <summary>
    /// Represents hardware configuration of left side of B1500.
    /// </summary>
    /// <remarks>
    /// <para>This class represents all modules (are not limited only to SMUs such as monitor
    /// modules and feature controller) installed to B1500 with virtual SMU. It also provides
    /// capabilities to find SMU and extended resource channel from an identification which
    /// is written in user manual (which are called geographical addresses).</para>
    /// </remarks>
    [XmlRoot("UnitConfiguration", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
    public class UnitConfiguration
        : ICloneable
    {
        #region fields

        /// <summary>
        /// The copy constructor passes this by reference instead of cloning it, so clones and
        /// Remodel results share a mainframe object with their source.
        /// </summary>
        private MainFrame mainFrame;
        private HpSmu8ACollection hpSmu8As;
        private HpSmu8BCollection hpSmu8Bs;
        private HpSmu9ACollection hpSmu9As;
        private MpSmu8ACollection mpSmu8As;
        private MpSmu8BCollection mpSmu8Bs;
        private MpSmu9ACollection mpSmu9As;
        private HrSmu6ACollection hrSmu6As;
        private HrSmuCollection hrSmus;
        private AsHrSmuCollection asHrSmus;
        /// <summary>
        /// Linked to the asHrSmus field through Assign in the private constructor, and linked again
        /// whenever AsHrSmusCore replaces that collection; the field itself is never reassigned.
        /// </summary>
        private Accessory accessory;
        /// <summary>
        /// Holds Intrinsics.Slot values without duplicates, because Mask checks IndexOf first. Only
        /// CreateMap reads it, and every constructor path starts it empty, so clones never inherit
        /// a mask.
        /// </summary>
        private ArrayList slotMask;
        /// <summary>
        /// Cached masked map; null means GetMap must rebuild it on the next read.
        /// </summary>
        private ResourceMap map;
        /// <summary>
        /// Cached map built with an empty mask, so Mask and Unmask leave it alone, while collection
        /// changes and the null-SMU switch clear it.
        /// </summary>
        private ResourceMap masklessMap;
        /// <summary>
        /// Cached port map built from the masked map, so every place that clears map also clears
        /// this.
        /// </summary>
        private ChannelUnitPortMap ports;
        /// <summary>
        /// Starts null and is changed only through SetPowerFixtureModel.
        /// </summary>
        private string powerFixtureModel;

        #endregion


        #region construction

        /// <summary>
        /// Initializes a new instance of the UnitConfiguration class with instrument settings,
        /// that is equivalent to preset condition at default.
        /// </summary>
        public UnitConfiguration()
            : this(new MainFrame(), new HpSmu8ACollection(), new HpSmu8BCollection(), new HpSmu9ACollection(),
                new MpSmu8ACollection(), new MpSmu8BCollection(), new MpSmu9ACollection(),
                new HrSmu6ACollection(), new HrSmuCollection(), new AsHrSmuCollection(), new Accessory())
        {
        }


        /// <summary>
        /// Initializes a new instance of the UnitConfiguration class with instrument settings,
        /// which is attached the control unit.
        /// </summary>
        /// <param name="cuio">An IControlUnitIO that provides communication with control unit.
        /// Cannot be null.</param>
        public UnitConfiguration(IControlUnitIO cuio)
            : this(new MainFrame(Verify.NotNull(cuio)),
                new HpSmu8ACollection(), new HpSmu8BCollection(), new HpSmu9ACollection(),
                new MpSmu8ACollection(), new MpSmu8BCollection(), new MpSmu9ACollection(),
                new HrSmu6ACollection(), new HrSmuCollection(), new AsHrSmuCollection(), new Accessory(Verify.NotNull(cuio)))
        {
            // Runs after the chained constructor has verified cuio and created empty collections:
            // it queries the installed units and hands each reply to the collections by slot
            // position.
            Collect(GetUntQRs(cuio));
        }


        /// <summary>
        /// Initializes a new instance of the UnitConfiguration class and populates its
        /// elements from a specified UnitConfiguration object.
        /// </summary>
        /// <param name="x">A UnitConfiguraion whose elements are copied to the new
        /// UnitConfiguration.</param>
        protected UnitConfiguration(UnitConfiguration x)
            : this(x.mainFrame,
                (HpSmu8ACollection)x.hpSmu8As.Clone(), (HpSmu8BCollection)x.hpSmu8Bs.Clone(), (HpSmu9ACollection)x.hpSmu9As.Clone(),
                (MpSmu8ACollection)x.mpSmu8As.Clone(), (MpSmu8BCollection)x.mpSmu8Bs.Clone(), (MpSmu9ACollection)x.mpSmu9As.Clone(),
                (HrSmu6ACollection)x.hrSmu6As.Clone(), (HrSmuCollection)x.hrSmus.Clone(), (AsHrSmuCollection)x.asHrSmus.Clone(),
                new Accessory().Assign(x.Accessory))
        {
        }

        /// <summary>
        /// Every constructor funnels here, so the slot mask always starts empty and all three
        /// caches start null, and the accessory is linked to the stored asHrSmus collection before
        /// anything can read it.
        /// </summary>
        private UnitConfiguration(MainFrame mainFrame,
            HpSmu8ACollection hpSmu8As, HpSmu8BCollection hpSmu8Bs, HpSmu9ACollection hpSmu9As,
            MpSmu8ACollection mpSmu8As, MpSmu8BCollection mpSmu8Bs, MpSmu9ACollection mpSmu9As,
            HrSmu6ACollection hrSmu6As, HrSmuCollection hrSmus, AsHrSmuCollection asHrSmus,
            Accessory accessory)
        {
            this.mainFrame = mainFrame;
            this.hpSmu8As = hpSmu8As;
            this.hpSmu8Bs = hpSmu8Bs;
            this.hpSmu9As = hpSmu9As;
            this.mpSmu8As = mpSmu8As;
            this.mpSmu8Bs = mpSmu8Bs;
            this.mpSmu9As = mpSmu9As;
            this.hrSmu6As = hrSmu6As;
            this.hrSmus = hrSmus;
            this.asHrSmus = asHrSmus;
            (this.accessory = accessory).Assign(this.asHrSmus);//Link AsuHrSmu,AsuHcuHrSmu within Accessory class.
            //Must use the member variable asHrSmus for linking.
            //Don't use the Argument AsHrSmus for linking.
            slotMask = new ArrayList();
            // Left null so the first read of Map, MasklessMap or Ports builds them from the
            // collections just assigned.
            map = null;
            masklessMap = null;
            ports = null;
            powerFixtureModel = null;
        }

        #endregion


        #region public interface

        /// <summary>
        /// Write-only switch that sets a static flag on ResourceMap, so it affects maps built
        /// afterwards by any configuration. Only this instance's caches are cleared here, so other
        /// instances keep maps built under the old setting until they are rebuilt.
        /// </summary>
        [XmlIgnore()]
        public bool UseNullSmus
        {
            set
            {
                ResourceMap.UseNullSmus = value;
                ClearMap();
                ClearMasklessMap();
                ClearPorts();
            }
        }


        /// <summary>
        /// Gets the geographical address to SMU and extended resource channel map.
        /// </summary>
        [XmlIgnore()]
        public ResourceMap Map { get { return GetMap(); } }


        /// <summary>
        /// Gets the SMU name to SMU.
        /// </summary>
        [XmlIgnore()]
        public ResourceMap MasklessMap { get { return GetMasklessMap(); } }


        /// <summary>
        /// Gets the SMU ports collection.
        /// </summary>
        [XmlIgnore()]
        public ChannelUnitPortMap Ports { get { return GetPorts(); } }


        /// <summary>
        /// Excluded from XML; copies made by Clone share this object, and Remodel puts the caller's
        /// mainframe into its copy.
        /// </summary>
        [XmlIgnore()]
        public MainFrame MainFrame
        {
            get { return mainFrame; }
        }

        /// <summary>
        /// Interface view of the live collection, ignored by XML; HpSmu8AsCore carries its
        /// serialized form. Each of the other SMU kinds follows the same pair of properties.
        /// </summary>
        [XmlIgnore()]
        public ServiceInterface.IHpSmuCollection HpSmu8As
        {
            get { return hpSmu8As; }
        }

        /// <summary>
        /// The getter converts the collection for serialization. The setter wraps the incoming core
        /// in a new collection and clears all three caches, because they were built from the
        /// replaced collection.
        /// </summary>
        public HpSmu8ACollectionCore HpSmu8AsCore
        {
            get { return hpSmu8As.ToCore(); }
            set
            {
                hpSmu8As = new HpSmu8ACollection(value);
                ClearMasklessMap();
                ClearMap();
                ClearPorts();
            }
        }

        [XmlIgnore()]
        public ServiceInterface.IHpSmuCollection HpSmu8Bs
        {
            get { return hpSmu8Bs; }
        }

        public HpSmu8BCollectionCore HpSmu8BsCore
        {
            get { return hpSmu8Bs.ToCore(); }
            set
            {
                hpSmu8Bs = new HpSmu8BCollection(value);
                ClearMasklessMap();
                ClearMap();
                ClearPorts();
            }
        }

        [XmlIgnore()]
        public ServiceInterface.IHpSmuCollection HpSmu9As
        {
            get { return hpSmu9As; }
        }

        public HpSmu9ACollectionCore HpSmu9AsCore
        {
            get { return hpSmu9As.ToCore(); }
            set
            {
                hpSmu9As = new HpSmu9ACollection(value);
                ClearMasklessMap();
                ClearMap();
                ClearPorts();
            }
        }

        [XmlIgnore()]
        public ServiceInterface.IMpSmuCollection MpSmu8As
        {
            get { return mpSmu8As; }
        }

        public MpSmu8ACollectionCore MpSmu8AsCore
        {
            get { return mpSmu8As.ToCore(); }
            set
            {
                mpSmu8As = new MpSmu8ACollection(value);
                ClearMasklessMap();
                ClearMap();
                ClearPorts();
            }
        }

        [XmlIgnore()]
        public ServiceInterface.IMpSmuCollection MpSmu8Bs
        {
            get { return mpSmu8Bs; }
        }

        public MpSmu8BCollectionCore MpSmu8BsCore
        {
            get { return mpSmu8Bs.ToCore(); }
            set
            {
                mpSmu8Bs = new MpSmu8BCollection(value);
                ClearMasklessMap();
                ClearMap();
                ClearPorts();
            }
        }

        [XmlIgnore()]
        public ServiceInterface.IMpSmuCollection MpSmu9As
        {
            get { return mpSmu9As; }
        }

        public MpSmu9ACollectionCore MpSmu9AsCore
        {
            get { return mpSmu9As.ToCore(); }
            set
            {
                mpSmu9As = new MpSmu9ACollection(value);
                ClearMasklessMap();
                ClearMap();
                ClearPorts();
            }
        }

        [XmlIgnore()]
        public ServiceInterface.IHrSmuCollection HrSmu6As
        {
            get { return hrSmu6As; }
        }

        public HrSmu6ACollectionCore HrSmu6AsCore
        {
            get { return hrSmu6As.ToCore(); }
            set
            {
                hrSmu6As = new HrSmu6ACollection(value);
                ClearMasklessMap();
                ClearMap();
                ClearPorts();
            }
        }

        /// <summary>
        /// HrSmus and HrSmu6As are separate collections even though CreatePorts gives units from
        /// both the same SmuPort kind.
        /// </summary>
        [XmlIgnore()]
        public ServiceInterface.IHrSmuCollection HrSmus
        {
            get { return hrSmus; }
        }

        public HrSmuCollectionCore HrSmusCore
        {
            get { return hrSmus.ToCore(); }
            set
            {
                hrSmus = new HrSmuCollection(value);
                ClearMasklessMap();
                ClearMap();
                ClearPorts();
            }
        }

        [XmlIgnore()]
        public ServiceInterface.IAsHrSmuCollection AsHrSmus
        {
            get { return asHrSmus; }
        }

        /// <summary>
        /// Unlike the other Core setters, this one must also relink the accessory, because the
        /// accessory was linked to the previous AsHrSmu collection.
        /// </summary>
        public AsHrSmuCollectionCore AsHrSmusCore
        {
            get { return asHrSmus.ToCore(); }
            set
            {
                // The field is assigned first so that the Assign call below receives the new
                // collection rather than the old one.
                asHrSmus = new AsHrSmuCollection(value);
                accessory.Assign(asHrSmus);//Link AsuHrSmu within Accessory class, as the constructor does.
                ClearMasklessMap();
                ClearMap();
                ClearPorts();
            }
        }

        /// <summary>
        /// The same Accessory instance lasts for the object's lifetime; only its link changes when
        /// AsHrSmusCore relinks it.
        /// </summary>
        [XmlIgnore()]
        public Accessory Accessory { get { return accessory; } }

        // ICloneable

        public object Clone()
        {
            // Returns a new configuration with cloned SMU collections and a fresh Accessory
            // assigned from this one, while the mainframe is shared. The slot mask, power fixture
            // model and caches are not copied.
            return new UnitConfiguration(this);
        }

        // copy except for SMU configuration and connection
        public UnitConfiguration Remodel(UnitConfiguration x)
        {
            // A null x throws ArgumentNullException before anything else happens.
            Throw.ForNull(x);
            // Passing this object returns it unchanged rather than a copy, so callers cannot rely
            // on always getting a new instance.
            if (object.ReferenceEquals(this, x)) { return this; }
            else
            {
                // The copy takes x's cloned collections and accessory; this instance's mainframe
                // then replaces x's, giving x's modules on this mainframe.
                UnitConfiguration copy = new UnitConfiguration(x);
                copy.mainFrame = mainFrame;

                return copy;
            }
        }


        /// <summary>
        /// Gets the references of all channel units in the configuration with geographical
        /// address mapping.
        /// </summary>
        /// <returns>
        /// The references of channel unit array that consisted of the references of SMUs
        /// and extended resource channels with geographical address mapping following.
        /// </returns>
        public ChannelUnit[] GetChannelUnits()
        {
            // Uses the masked map, so the result follows the current slot mask; the map is built
            // here if the cache is empty.
            return GetMap().GetChannelUnits();
        }


        /// <summary>
        /// Gets the references of all SMUs in the configuration with geographical address
        /// mapping.
        /// </summary>
        /// <returns>
        /// The references of SMU array with geographical address mapping following.
        /// </returns>
        public Smu[] GetSmus()
        {
            return GetMap().GetSmus();
        }


        /// <summary>
        /// Gets the reference of the first channel unit that matches a specified criteria.
        /// </summary>
        /// <param name="target">An object used to indicate the criteria. May be null.</param>
        /// <param name="comparer">An IComparer that defines the criteria.</param>
        /// <returns>
        /// The reference of the first channel unit that matches the criteria indicated by
        /// target.
        /// </returns>
        public ChannelUnit Find(ChannelUnit target, IComparer comparer)
        {
            // Only comparer is checked; target may be null and is passed unchanged as the second
            // Compare argument.
            Verify.NotNull(comparer);

            ChannelUnit[] channelUnits = GetMap().GetChannelUnits();
            foreach (ChannelUnit channelUnit in channelUnits)
            {
                // Linear scan in map order: the first unit that compares equal wins, and null is
                // returned when none does or the map holds no units.
                if (comparer.Compare(channelUnit, target) == 0) { return channelUnit; }
            }
            return null;
        }


        /// <summary>
        /// Add mask
        /// </summary>
        /// <param name="slot">The slot number of the module to be masked.</param>
        public void Mask(Intrinsics.Slot slot)
        {
            // ArrayList.IndexOf compares with Equals, so masking a slot that is already masked
            // changes nothing and keeps the caches. The maskless map is not cleared because it
            // ignores the mask; ports are, because they derive from the masked map.
            if (slotMask.IndexOf(slot) < 0)
            {
                slotMask.Add(slot);
                ClearMap();
                ClearPorts();
            }
        }


        /// <summary>
        /// Remove mask
        /// </summary>
        /// <param name="slot">The slot number of the module to be unmasked.</param>
        public void Unmask(Intrinsics.Slot slot)
        {
            // Unmasking a slot that is not masked changes nothing and keeps the caches.
            int index = slotMask.IndexOf(slot);
            if (index >= 0)
            {
                slotMask.RemoveAt(index);
                ClearMap();
                ClearPorts();
            }
        }

        /// <summary>
        /// Stores the value as given, null included, and clears no cache.
        /// </summary>
        public void SetPowerFixtureModel(string model)
        {
            this.powerFixtureModel = model;
        }
        #endregion


        #region private implementation

        // The order of untQRs depends only on the slot number
        private IChannelUnitCollectable[] EnumerateConcretes()
        {
            // Collect offers each reply to these collections in this order and stops at the first
            // that accepts it. If two collections could claim the same reply, the one listed
            // earlier here takes it.
            return new IChannelUnitCollectable[] {
				hpSmu8As, hpSmu8Bs, hpSmu9As,
				mpSmu8As, mpSmu8Bs, mpSmu9As,
				hrSmu6As, hrSmus,
				asHrSmus
			};

        }


        private void Collect(Intrinsics.UntQR[] untQRs)
        {
            IChannelUnitCollectable[] list = EnumerateConcretes();

            // Replies are paired with slots by position: reply i goes to the i-th slot from
            // ModuleSlot.Enumerate. The loop stops at the shorter array, so with 10 replies and 8
            // slots the last 2 replies are ignored.
            Intrinsics.ModuleSlot[] slots = Intrinsics.ModuleSlot.Enumerate();
            for (int i = 0; i < untQRs.Length && i < slots.Length; i++)
            {
                foreach (IChannelUnitCollectable collectable in list)
                {
                    // A reply that no collection accepts is dropped without error.
                    if (collectable.Collect(slots[i], untQRs[i])) { break; }
                }
            }
        }


        private ResourceMap GetMap()
        {
            // Lazy cache: the map is built on first use and kept until ClearMap sets it back to
            // null.
            if (map != null) { return map; }
            return map = CreateMap();
        }

        private void ClearMap() { map = null; }

        private ResourceMap CreateMap()
        {
            // The mask is copied into a new Slot array when the map is built, which is why any
            // mask change must clear the cached map.
            return new ResourceMap(hpSmu8As, hpSmu8Bs, hpSmu9As,
                mpSmu8As, mpSmu8Bs, mpSmu9As,
                hrSmu6As, hrSmus, asHrSmus,
                (Intrinsics.Slot[])slotMask.ToArray(typeof(Intrinsics.Slot)));
        }


        private ResourceMap GetMasklessMap()
        {
            if (masklessMap != null) { return masklessMap; }
            return masklessMap = CreateMasklessMap();
        }

        private void ClearMasklessMap() { masklessMap = null; }

        private ResourceMap CreateMasklessMap()
        {
            // The empty mask array means the slot mask has no effect on this map.
            return new ResourceMap(hpSmu8As, hpSmu8Bs, hpSmu9As,
                mpSmu8As, mpSmu8Bs, mpSmu9As,
                hrSmu6As, hrSmus, asHrSmus,
                new Intrinsics.Slot[0]);
        }


        private ChannelUnitPortMap GetPorts()
        {
            if (ports != null) { return ports; }
            return ports = CreatePorts();
        }

        /// <summary>
        /// Builds one port for each unit of the masked map, in map order, choosing the port type by
        /// the first type test that matches.
        /// </summary>
        private ChannelUnitPortMap CreatePorts()
        {
            // This local shadows the map field; the masked map itself is read through GetMap
            // below.
            ChannelUnitPortMap map = new ChannelUnitPortMap();

            ChannelUnit[] resources = GetMap().GetChannelUnits();
            foreach (ChannelUnit resource in resources)
            {
                // The tests run in sequence and the first match wins, so a type checked earlier
                // takes precedence over any base type checked later. Reordering them can change
                // which port a unit gets.
                if (resource is AsHrSmu)
                {
                    map.Add(new SmuFixedAsuPort(resource as AsHrSmu));
                }
                else if (resource is HrSmu)
                {
                    map.Add(new SmuPort(resource as HrSmu));
                }
                else if (resource is HrSmu6A)
                {
                    map.Add(new SmuPort(resource as HrSmu6A));
                }
                else if (resource is MpSmu8A)
                {
                    map.Add(new SmuPort(resource as MpSmu8A));
                }
                else if (resource is MpSmu8B)
                {
                    map.Add(new SmuPort(resource as MpSmu8B));
                }
                else if (resource is MpSmu9A)
                {
                    map.Add(new SmuPort(resource as MpSmu9A));
                }
                else if (resource is HpSmu8A)
                {
                    map.Add(new SmuPort(resource as HpSmu8A));
                }
                else if (resource is HpSmu8B)
                {
                    map.Add(new SmuPort(resource as HpSmu8B));
                }
                else if (resource is HpSmu9A)
                {
                    map.Add(new SmuPort(resource as HpSmu9A));
                }
                else if (resource is GnduSmu)
                {
                    map.Add(new GnduPort(resource as GnduSmu));
                }
                else if (resource is NullSmu)
                {
                    map.Add(new NullSmuPort(resource as NullSmu));
                }
                else
                {
                    // A unit that matches none of the tests above gets a plain ChannelUnitPort.
                    map.Add(new ChannelUnitPort(resource));
                }
            }

            return map;
        }

        private void ClearPorts() { ports = null; }

        private static Intrinsics.UntQR[] GetUntQRs(IControlUnitIO cuio)
        {
            // Asks the control unit for its installed units in split ASCII format. The write must
            // come before the read; the reply is parsed into the UntQR array that Collect pairs
            // with slots.
            Intrinsics.UntQ request = new Intrinsics.UntQ();
            request.Format = Intrinsics.UntQ.Formats.SPLIT_ASCII;
            cuio.Write(request);
            return Intrinsics.UntQR.Parse(cuio.ReadSsvAsStringArray());
        }

        /// <summary>
        /// Forwards to MockUpE5270B with no model name.
        /// </summary>
        [Obsolete("Use MockUpE5270B() instead of this.")]
        public static UnitConfiguration CreateMockUp(IControlUnitIO cuio)
        {
            return MockUpE5270B(cuio);
        }

        /// <summary>
        /// Builds a fixed configuration without querying the instrument: MpSmu9A units in slots 1
        /// to 4 and HpSmu9A units in slots 6 and 8, with every other collection empty. cuio must be
        /// a NullControlUnitIO, because it is cast to that type to set the model name.
        /// </summary>
        public static UnitConfiguration MockUpE5260A(IControlUnitIO cuio, string model = null)
        {
            ((NullControlUnitIO)cuio).ModelName = model;
            MpSmu8ACollectionCore mpSmu8As = new MpSmu8ACollectionCore();
            MpSmu8BCollectionCore mpSmu8Bs = new MpSmu8BCollectionCore();
            MpSmu9ACollectionCore mpSmu9As = new MpSmu9ACollectionCore();
            mpSmu9As.Add(new MpSmu9A(Intrinsics.ModuleSlot.Slot1));
            mpSmu9As.Add(new MpSmu9A(Intrinsics.ModuleSlot.Slot2));
            mpSmu9As.Add(new MpSmu9A(Intrinsics.ModuleSlot.Slot3));
            mpSmu9As.Add(new MpSmu9A(Intrinsics.ModuleSlot.Slot4));

            HrSmu6ACollectionCore hrSmu6As = new HrSmu6ACollectionCore();
            HrSmuCollectionCore hrSmus = new HrSmuCollectionCore();
            AsHrSmuCollectionCore asHrSmus = new AsHrSmuCollectionCore();
            HpSmu8ACollectionCore hpSmu8As = new HpSmu8ACollectionCore();
            HpSmu8BCollectionCore hpSmu8Bs = new HpSmu8BCollectionCore();
            HpSmu9ACollectionCore hpSmu9As = new HpSmu9ACollectionCore();
            hpSmu9As.Add(new HpSmu9A(Intrinsics.ModuleSlot.Slot6));
            hpSmu9As.Add(new HpSmu9A(Intrinsics.ModuleSlot.Slot8));

            // Goes through the private constructor, so the accessory is linked and the caches
            // start empty, just as for a queried configuration.
            return new UnitConfiguration(MainFrame.AssumeE5260A(cuio),
                new HpSmu8ACollection(hpSmu8As), new HpSmu8BCollection(hpSmu8Bs), new HpSmu9ACollection(hpSmu9As),
                new MpSmu8ACollection(mpSmu8As), new MpSmu8BCollection(mpSmu8Bs), new MpSmu9ACollection(mpSmu9As),
                new HrSmu6ACollection(hrSmu6As), new HrSmuCollection(hrSmus), new AsHrSmuCollection(asHrSmus),
                new Accessory(cuio));
        }

        /// <summary>
        /// Same construction as the other mock-ups, with MpSmu9A units in slots 1 and 2 and no
        /// other units.
        /// </summary>
        public static UnitConfiguration MockUpE5262A(IControlUnitIO cuio, string model = null)
        {
            ((NullControlUnitIO)cuio).ModelName = model;
            MpSmu8ACollectionCore mpSmu8As = new MpSmu8ACollectionCore();
            MpSmu8BCollectionCore mpSmu8Bs = new MpSmu8BCollectionCore();
            MpSmu9ACollectionCore mpSmu9As = new MpSmu9ACollectionCore();
            mpSmu9As.Add(new MpSmu9A(Intrinsics.ModuleSlot.Slot1));
            mpSmu9As.Add(new MpSmu9A(Intrinsics.ModuleSlot.Slot2));

            HrSmu6ACollectionCore hrSmu6As = new HrSmu6ACollectionCore();
            HrSmuCollectionCore hrSmus = new HrSmuCollectionCore();
            AsHrSmuCollectionCore asHrSmus = new AsHrSmuCollectionCore();
            HpSmu8ACollectionCore hpSmu8As = new HpSmu8ACollectionCore();
            HpSmu8BCollectionCore hpSmu8Bs = new HpSmu8BCollectionCore();
            HpSmu9ACollectionCore hpSmu9As = new HpSmu9ACollectionCore();

            return new UnitConfiguration(MainFrame.AssumeE5262A(cuio),
                new HpSmu8ACollection(hpSmu8As), new HpSmu8BCollection(hpSmu8Bs), new HpSmu9ACollection(hpSmu9As),
                new MpSmu8ACollection(mpSmu8As), new MpSmu8BCollection(mpSmu8Bs), new MpSmu9ACollection(mpSmu9As),
                new HrSmu6ACollection(hrSmu6As), new HrSmuCollection(hrSmus), new AsHrSmuCollection(asHrSmus),
                new Accessory(cuio));
        }

        /// <summary>
        /// Mock-up with one MpSmu9A in slot 1 and one HpSmu9A in slot 2.
        /// </summary>
        public static UnitConfiguration MockUpE5263A(IControlUnitIO cuio, string model = null)
        {
            ((NullControlUnitIO)cuio).ModelName = model;
            MpSmu8ACollectionCore mpSmu8As = new MpSmu8ACollectionCore();
            MpSmu8BCollectionCore mpSmu8Bs = new MpSmu8BCollectionCore();
            MpSmu9ACollectionCore mpSmu9As = new MpSmu9ACollectionCore();
            mpSmu9As.Add(new MpSmu9A(Intrinsics.ModuleSlot.Slot1));

            HrSmu6ACollectionCore hrSmu6As = new HrSmu6ACollectionCore();
            HrSmuCollectionCore hrSmus = new HrSmuCollectionCore();
            AsHrSmuCollectionCore asHrSmus = new AsHrSmuCollectionCore();
            HpSmu8ACollectionCore hpSmu8As = new HpSmu8ACollectionCore();
            HpSmu8BCollectionCore hpSmu8Bs = new HpSmu8BCollectionCore();
            HpSmu9ACollectionCore hpSmu9As = new HpSmu9ACollectionCore();
            hpSmu9As.Add(new HpSmu9A(Intrinsics.ModuleSlot.Slot2));

            return new UnitConfiguration(MainFrame.AssumeE5263A(cuio),
                new HpSmu8ACollection(hpSmu8As), new HpSmu8BCollection(hpSmu8Bs), new HpSmu9ACollection(hpSmu9As),
                new MpSmu8ACollection(mpSmu8As), new MpSmu8BCollection(mpSmu8Bs), new MpSmu9ACollection(mpSmu9As),
                new HrSmu6ACollection(hrSmu6As), new HrSmuCollection(hrSmus), new AsHrSmuCollection(asHrSmus),
                new Accessory(cuio));
        }

        /// <summary>
        /// Mock-up with MpSmu8B units in slots 1 and 2, an HrSmu in slot 3, an AsHrSmu in slot 4
        /// and HpSmu8B units in slots 6 and 8. The AsHrSmu is linked to the accessory by the
        /// private constructor.
        /// </summary>
        public static UnitConfiguration MockUpE5270B(IControlUnitIO cuio, string model = null)
        {
            ((NullControlUnitIO)cuio).ModelName = model;
            MpSmu8ACollectionCore mpSmu8As = new MpSmu8ACollectionCore();
            MpSmu8BCollectionCore mpSmu8Bs = new MpSmu8BCollectionCore();
            mpSmu8Bs.Add(new MpSmu8B(Intrinsics.ModuleSlot.Slot1));
            mpSmu8Bs.Add(new MpSmu8B(Intrinsics.ModuleSlot.Slot2));

            MpSmu9ACollectionCore mpSmu9As = new MpSmu9ACollectionCore();

            HrSmu6ACollectionCore hrSmu6As = new HrSmu6ACollectionCore();
            HrSmuCollectionCore hrSmus = new HrSmuCollectionCore();
            hrSmus.Add(new HrSmu(Intrinsics.ModuleSlot.Slot3));

            AsHrSmuCollectionCore asHrSmus = new AsHrSmuCollectionCore();
            asHrSmus.Add(new AsHrSmu(Intrinsics.ModuleSlot.Slot4));

            HpSmu8ACollectionCore hpSmu8As = new HpSmu8ACollectionCore();
            HpSmu8BCollectionCore hpSmu8Bs = new HpSmu8BCollectionCore();
            hpSmu8Bs.Add(new HpSmu8B(Intrinsics.ModuleSlot.Slot6));
            hpSmu8Bs.Add(new HpSmu8B(Intrinsics.ModuleSlot.Slot8));

            HpSmu9ACollectionCore hpSmu9As = new HpSmu9ACollectionCore();

            return new UnitConfiguration(MainFrame.AssumeE5270B(cuio),
                new HpSmu8ACollection(hpSmu8As), new HpSmu8BCollection(hpSmu8Bs), new HpSmu9ACollection(hpSmu9As),
                new MpSmu8ACollection(mpSmu8As), new MpSmu8BCollection(mpSmu8Bs), new MpSmu9ACollection(mpSmu9As),
                new HrSmu6ACollection(hrSmu6As), new HrSmuCollection(hrSmus), new AsHrSmuCollection(asHrSmus),
                new Accessory(cuio));
        }
        #endregion private implementation
    }
}
