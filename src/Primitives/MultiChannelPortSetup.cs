/*
 * Keeps an ordered sequence of per-channel port setups and drives the matching channel ports
 * through their states. Shift, which SetUp calls, maps each entry's resource descriptor to a port.
 * It then handles ports left over from Context.Retention, inactivates idle ports, activates the
 * sequence ports and runs each port setup. Each batch of port commands is queued on Context.Cuio,
 * flushed, and followed by an error check. Retain records the current ports as the retention for
 * the next Shift, while SetDown and Stabilize walk the sequence from back to front. The SMU-only
 * view returned by Smus is cached and dropped by every member that can change the sequence.
 */
using System;
using System.Xml.Serialization;

using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives;
using Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    [XmlRoot("MultiChannelPortSetup", Namespace="Agilent.B1500.Instrumentation.Models.AgE5270B.Primitives")]
    public class MultiChannelPortSetup :
        Setup,
        Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.IMultiChannelPortSetup
    {
        #region nested classes

        /// <summary>
        /// Predicate passed to Extract so that the Smus view keeps only SmuPortSetup entries.
        /// </summary>
        protected class SmuConformity : SetupSequence.IPredicate
        {
            #region methods

            public Boolean Test(Setup x)
            {
                return (x is SmuPortSetup);
            }

            #endregion
        }

        #endregion
 
        #region member variable declaration

        private PortSetupSequence sequence;
 
        /// <summary>
        /// Cached SMU-only extraction; null means Smus rebuilds it on its next read. The
        /// SetupSequenceIO setter, the Sequence getter, Add, Remove and Clear all reset it.
        /// </summary>
        private PortSetupSequence smus = null;


        #endregion

        #region constructor

        public MultiChannelPortSetup()
            : this(new NullSetupContext())
        { }

        public MultiChannelPortSetup(ISetupContext context)
            : this(context, new PortSetupSequence())
        { }

        /// <summary>
        /// Presets the supplied sequence to the context so that its entries start out bound to it.
        /// </summary>
        protected MultiChannelPortSetup(ISetupContext context, PortSetupSequence sequence)
            : base(context)
        {
            Throw.ForNull(sequence);

            this.sequence = sequence;
            this.sequence.Preset(context);
            this.smus = null;
        }      

        /// <summary>
        /// Clones the sequence and starts with an empty cache instead of sharing the other
        /// instance's extraction.
        /// </summary>
        protected MultiChannelPortSetup(MultiChannelPortSetup x)
            : base(x)
        {
            this.sequence = (PortSetupSequence)x.sequence.Clone();
            this.smus = null;
        }

        #endregion

        #region property

        /// <summary>
        /// Serialized as an array of SmuPortSetup items. The setter builds a new sequence through
        /// the overridable CreateSequence and drops the cache.
        /// </summary>
        [XmlArrayItem(typeof(SmuPortSetup))]
        public virtual ChannelUnitPortSetup[] SetupSequenceIO
        {
            get 
            { 
                return sequence.ToArray(); 
            }

            set 
            { 
                sequence = CreateSequence(value); 
                ClearExtractions(); 
            }
        }

        [XmlIgnore]
        IPortSetupSequence Agilent.B1500.Instrumentation.Models.Spa.Primitives.ServiceInterface.IMultiChannelPortSetup.Sequence
        {
            get { return sequence; }
        }
        
        /// <summary>
        /// The returned sequence can be changed by the caller, so each read drops the cache. The
        /// finally clause runs after the return value has been taken.
        /// </summary>
        [XmlIgnore]
        public PortSetupSequence Sequence
        {
            get 
            { 

                try { return sequence; }
                finally { ClearExtractions(); }
            }
        }

        [XmlIgnore]
        public IPortSetupSequence Smus
        {
            get 
            {
                // Built lazily: the first read after a change extracts again, and later reads
                // reuse the stored result.
                if (smus != null)
                {
                    return smus;
                }
                else
                {
                    return (smus = sequence.Extract(new SmuConformity()));                }
            }
        }

        [XmlIgnore]
        public IPortSetupSequence Cmus
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region method - ICloneable

        public override Object Clone()
        {
            return new MultiChannelPortSetup(this);
        }

        #endregion

        #region method - IPortSetup

        /// <summary>
        /// Adding a resource that is already present does nothing, so no duplicate entry is created
        /// and the cache stays valid.
        /// </summary>
        public void Add(IResourceDescriptor resDscr)
        {
            if (sequence.IndexOf(resDscr) < 0)
            {
                sequence.Add(resDscr);
                ClearExtractions();
            }
        }

        /// <summary>
        /// Removing a setup that is absent leaves both the sequence and the cache untouched.
        /// </summary>
        public void Remove(IChannelUnitPortSetup setup)
        {
            if (sequence.IndexOf(setup) >= 0)
            {
                sequence.Remove(setup);
                ClearExtractions();
            }
        }

        public void Clear()
        {
            sequence.Clear();
            ClearExtractions();
        }

        #endregion

        #region method - ISetup

        public override void Preset(ISetupContext context)
        {
            base.Preset(context);

            Preset();
        }

        #endregion

        #region method - ISetupSequence
        /// <summary>
        /// Three error codes from Shift are rethrown as HighVoltageBiasRetentionException wrapping
        /// the original exception; any other code is rethrown as it is.
        /// </summary>
        public override void SetUp()
        {
            try
            {
                Shift();
            }
            catch (GenericSetupException ex)
            {
                switch (ex.Code)
                {
                    case (Int32)GenericSetupError.InternalReferenceLevelCalibration:
                    case (Int32)GenericSetupError.InternalLowDrivingStageNotReady:
                    case (Int32)GenericSetupError.HighVoltageModuleNotFound:
                        throw new HighVoltageBiasRetentionException(ex);
                    default:
                        throw ex;
                }
            }
        }

        public void Shift()
        {
            // Rebinds the sequence entries to the current Context before their descriptors are
            // mapped to ports.
            Preset();

            ChannelUnitPortCollection ports = GetPortSequence();
            // ports follows sequence order. idles holds the retained ports, or all configured
            // ports when nothing is retained, minus those in ports.
            ChannelUnitPortCollection idles = GetIdleSequence(ports);

            // Collects retained ports that the new sequence keeps; they are damped only if a later
            // step throws SetupException.
            ChannelUnitPortCollection damps  = new ChannelUnitPortCollection();
            SelectorPortWrapperCollector collector = Context.Configuration.Accessory.SelectorPortMapProvider.Create();

            if (Context.Retention.Count > 0)
            {
                Context.Cuio.OpenQueue();

                try
                {
                    int zeros = 0;
                    // Walks the retention list from back to front. A retained port that is idle
                    // now is damped at once and counted in zeros; a port still in use goes into
                    // damps.
                    for (int i = Context.Retention.Count; i > 0;)
                    {
                        ChannelUnitPort port = Context.Retention[--i];

                        if (idles.Contains(port))
                        {
                            collector.Wrap(port).Damp(Context.Cuio);
                            zeros++;
                        }
                        else
                        {
                            damps.Add(port);
                        }
                    }

                    Context.Cuio.FlushQueue();

                    // The error check runs only if at least one damp was queued.
                    if (zeros > 0)
                    {
                        ThrowOnError();
                    }

                    // Retention is cleared only after the flush and the check succeed; if either
                    // throws, it stays as it was, but the queue is still closed.
                    Context.Retention.Clear();
                }
                finally
                {
                    Context.Cuio.CloseQueue();
                }
            }

            try
            {
                // Idle ports are inactivated in their own batch, and that batch is checked before
                // any port of the sequence is activated.
                if (idles.Count > 0)
                {
                    Context.Cuio.OpenQueue();
                    try
                    {
                        for (int i = 0; i < idles.Count; i++)
                        {
                            collector.Wrap(idles[i]).Inactivate(Context.Cuio);
                        }

                        Context.Cuio.FlushQueue();

                        ThrowOnError();
                    }
                    finally
                    {
                        Context.Cuio.CloseQueue();
                    }
                }

                Context.Cuio.OpenQueue();
                try
                {
                    for (int i = 0; i < ports.Count; i++)
                    {
                        // Activates the ports in sequence order within a single queued batch.
                        collector.Wrap(ports[i]).Activate(Context.Cuio);
                    }

                    Context.Cuio.FlushQueue();

                    ThrowOnError();
                }
                finally
                {
                    Context.Cuio.CloseQueue();
                }

                //3. call setups
                for (int i = 0; i < sequence.Count; i++)
                {
                    // Port setups run only after the activation batch has been flushed and
                    // checked.
                    sequence[i].SetUp();
                }

                ThrowOnError();
            }
            catch (SetupException ex)
            {
                // On SetupException, the retained ports the new sequence kept are damped from back
                // to front in one batch.
                Context.Cuio.OpenQueue();
                
                try
                {
                    for (int i = damps.Count; i > 0;)
                    {
                        collector.Wrap(damps[--i]).Damp(Context.Cuio);
                    }

                    Context.Cuio.FlushQueue();

                    // Waits for zero output only when no configured port is still biased.
                    if (!ChannelUnitPort.IsBiased(Context.Configuration.Ports.ToArray()))
                    {
                        Context.Cuio.WaitForZero();
                    }
                    return;
                }
                finally
                {
                    Context.Cuio.CloseQueue();
                    // Rethrows the original exception once the queue is closed, so Shift still
                    // fails after the damping.
                    throw ex;
                }
            }
        }      

        public void SetDown()
        {
            Preset();

            ChannelUnitPortMap ports = Context.Configuration.Ports;
            SelectorPortWrapperCollector collector = Context.Configuration.Accessory.SelectorPortMapProvider.Create();

            // Damps each port of the sequence from back to front; a channel with no configured
            // port gets a new ChannelUnitPort for this.
            for (int i = sequence.Count; --i >= 0;)
            {
                ChannelUnit cu = GetChannelUnit(sequence[i].ResDscr);

                ChannelUnitPort port = ports[cu.Channel];
                port = port == null ? new ChannelUnitPort(cu) : port;

                collector.Wrap(port).Damp(Context.Cuio);
            }
        }

        /// <summary>
        /// Replaces Context.Retention with the sequence's ports in order, which the next Shift then
        /// treats as carried over.
        /// </summary>
        public void Retain()
        {
            Preset();

            ChannelUnitPortMap ports = Context.Configuration.Ports;

            Context.Retention.Clear();

            for (int i = 0; i < sequence.Count; i++)
            {
                ChannelUnit cu = GetChannelUnit(sequence[i].ResDscr);

                ChannelUnitPort port = ports[cu.Channel];
                port = port == null ? new ChannelUnitPort(cu) : port;

                Context.Retention.Add(port);
            }
        }

        public void Stabilize()
        {
            Preset();

            ChannelUnitPortMap ports = Context.Configuration.Ports;

            // Working copy of the configured ports; entries handled by the sequence are set to
            // null, so only the remaining ones are resumed below.
            ChannelUnitPort[] copy = Context.Configuration.Ports.ToArray();

            // Bias state is read before any port is stabilized, so the later wait depends on the
            // state at entry.
            Boolean biased = ChannelUnitPort.IsBiased(copy);

            SelectorPortWrapperCollector collector = Context.Configuration.Accessory.SelectorPortMapProvider.Create();

            for (int i = sequence.Count; --i >= 0;)
            {
                ChannelUnit cu = GetChannelUnit(sequence[i].ResDscr);

                ChannelUnitPort port = ports[cu.Channel];
                if (port == null)
                {
                    port = new ChannelUnitPort(cu);
                }
                else
                {
                    // Marks this configured port as handled so that the resume loop skips it.
                    copy[Array.IndexOf(copy, port)] = null;
                }

                collector.Wrap(port).Stabilize(Context.Cuio);
            }

            // Waits for zero output only if no configured port was biased at entry.
            if (!biased)
            {
                Context.Cuio.WaitForZero();
            }

            // Resumes every configured port not in the sequence. Example: configured A, B, C with
            // sequence B gives stabilize B, then resume A and C.
            for (int i = 0; i < copy.Length; i++)
            {
                if (copy[i] != null)
                {
                    collector.Wrap(copy[i]).Resume(Context.Cuio);
                }
            }

            WaitForCompletion();
        }

        #endregion

        #region method

        /// <summary>
        /// Overridable so that a derived class can build its own sequence type from the
        /// deserialized entries.
        /// </summary>
        protected virtual PortSetupSequence CreateSequence( ChannelUnitPortSetup[] setups )
        {
            return new PortSetupSequence(setups);
        }

        private void Preset()
        {
            sequence.Preset(Context);
        }

        private void ClearExtractions()
        {
            smus = null;
        }

        private ChannelUnit GetChannelUnit(IResourceDescriptor resDscr)
        {
            // A descriptor that MapInCtxt rejects with ArgumentOutOfRangeException is reported as
            // InvalidResourceDescriptorException carrying that descriptor.
            try { return MapInCtxt(resDscr); }
            catch (ArgumentOutOfRangeException)
            {
                throw new InvalidResourceDescriptorException(resDscr);
            }
        }

        /// <summary>
        /// Returns the sequence of <see cref="ChannelUnitPort">ports</see> to be setup in the current <see cref="ISetupContext">context</see>.
        /// </summary>
        /// <returns>
        /// the sequence of <see cref="ChannelUnitPort">ports</see> to be setup in the current <see cref="ISetupContext">context</see>.
        /// </returns>
        private ChannelUnitPortCollection GetPortSequence()
        {
            ChannelUnitPortMap   ports = Context.Configuration.Ports;
            ChannelUnitPortCollection result = new ChannelUnitPortCollection();

            for (int i = 0; i < sequence.Count; i++)
            {
                ChannelUnit cu = GetChannelUnit(sequence[i].ResDscr);

                ChannelUnitPort port = ports[cu.Channel];

                // A channel with no configured port gets a new ChannelUnitPort, so the result has
                // exactly one entry per sequence entry, in the same order.
                result.Add(port == null ? new ChannelUnitPort(cu) : port);
            }

            return result;
        }

        /// <summary>
        /// Returns the sequence of <see cref="ChannelUnitPort">ports</see> to be idle in the current <see cref="ISetupContext">context</see>.
        /// </summary>
        /// <param name="ports">sequence of ports to be set up.</param>
        /// <returns>
        /// the sequence of <see cref="ChannelUnitPort">ports</see> to be in idle in the current <see cref="ISetupContext">context</see>.
        /// </returns>
        private ChannelUnitPortCollection GetIdleSequence(ChannelUnitPortCollection ports)
        {
            // Example: retention [A, B, C] and ports [B, D] give idles [A, C]. With no retention,
            // all configured ports minus B and D are returned.
            ChannelUnitPortCollection result = new ChannelUnitPortCollection(
                Context.Retention.Count > 0 ?  Context.Retention.ToArray() : Context.Configuration.Ports.ToArray() );

            for (int i = 0; i < ports.Count; i++)
            {
                int index = result.IndexOf(ports[i]);
                if (index >= 0)
                {
                    result.RemoveAt(index);
                }
            }

            return result;
        }

        #endregion
    }
}
