/*
 * Checks how UnitConfiguration, built by Rig from a list of module models per slot, turns the
 * mainframe's UNT? answer into typed SMU objects, per-model collections, traits and ports. Masking
 * a slot removes its SMU from GetSmus, the channel units, the ports and Map until it is unmasked,
 * while MasklessMap still holds it. Clone and Remodel keep the same MainFrame object. Most
 * assertions compare the compact listing that Describe builds.
 */
using System;
using System.Linq;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;
using Xunit;
using Waiting = Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ControlUnitIO.ResponseWaiting;

namespace LormeTix.Tests
{
    /// <summary>Find the installed modules.</summary>
    public class ConfigurationTests
    {
        /// <summary>
        /// Lists each SMU in GetSmus order as type@slot/channel, e.g. "HrSmu@1/1 AsHrSmu@3/3", so
        /// one string comparison checks order, type and position at once.
        /// </summary>
        private static string Describe(UnitConfiguration configuration)
        {
            return string.Join(" ", configuration.GetSmus().Select(s => s.GetType().Name + "@" + s.Slot.Code + "/" + s.Channel.Number));
        }

        [Fact]
        public void FindsOneSmuPerModuleInChannelOrder()
        {
            // Slot 2 is given as "0" and yields no SMU, so the expected list jumps from slot 1 to
            // slot 3. The "E5287A/E5288A" entry comes back as AsHrSmu with a SmuFixedAsuPort on
            // channel 3.
            var rig = new Rig(Waiting.Synchronous, 1000, "E5287A", "0", "E5287A/E5288A", "E5281B", "E5280B");
            var c = rig.Configuration;

            Assert.Contains("UNT? 0", rig.Mainframe.Log);
            Assert.Equal("HrSmu@1/1 AsHrSmu@3/3 MpSmu8B@4/4 HpSmu8B@5/5", Describe(c));
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { c.HrSmus.Count, c.AsHrSmus.Count, c.MpSmu8Bs.Count, c.HpSmu8Bs.Count });
            // Invariant formatting keeps "0.1" with a dot in any culture. Only the HpSmu8B traits
            // differ here: 20, 200 and 1 against 2, 100 and 0.1 for the other three.
            Assert.Equal(new[] { "HrSmuTraits 2 100 0.1", "AsHrSmuTraits 2 100 0.1", "MpSmu8BTraits 2 100 0.1", "HpSmu8BTraits 20 200 1" },
                c.GetSmus().Select(s => FormattableString.Invariant($"{s.Traits.GetType().Name} {s.Traits.MaxPower} {s.Traits.GetMaxVsFor(0)} {s.Traits.GetMaxIsFor(0)}")));
            Assert.IsType<SmuFixedAsuPort>(c.Ports[Channel.Decode(3)]);

            // Masking slot 3 drops the AsHrSmu from the listing. Unmasking brings the map back to
            // four descriptors.
            c.Mask(ModuleSlot.Slot3);
            Assert.Equal("HrSmu@1/1 MpSmu8B@4/4 HpSmu8B@5/5", Describe(c));
            c.Unmask(ModuleSlot.Slot3);
            Assert.Equal(4, c.Map.GetSmuDescriptors().Count);

            Assert.Equal(Describe(c), Describe((UnitConfiguration)c.Clone()));
            // Remodel takes the module layout from the offline E5270B mock-up but keeps this
            // configuration's MainFrame instance.
            var offline = UnitConfiguration.MockUpE5270B(new NullControlUnitIO());
            var remodelled = c.Remodel(offline);
            Assert.Equal(Describe(offline), Describe(remodelled));
            Assert.Same(c.MainFrame, remodelled.MainFrame);
        }

        [Fact]
        public void EachModelGoesToItsCollectionAndAnUnknownOneIsLeftOut()
        {
            var rig = new Rig(Waiting.Synchronous, 1000, "E5280A", "E5290A", "E5281A", "E5291A", "E5286A", "E5299Z");
            var c = rig.Configuration;
            Assert.Equal("HpSmu8A@1/1 HpSmu9A@2/2 MpSmu8A@3/3 MpSmu9A@4/4 HrSmu6A@5/5", Describe(c));
            Assert.Equal(new[] { 1, 1, 1, 1, 1 }, new[] { c.HpSmu8As.Count, c.HpSmu9As.Count, c.MpSmu8As.Count, c.MpSmu9As.Count, c.HrSmu6As.Count });
            Assert.Equal("HpSmu8ATraits HpSmu9ATraits MpSmu8ATraits MpSmu9ATraits HrSmu6ATraits", string.Join(" ", c.GetSmus().Select(s => s.Traits.GetType().Name)));
        }

        [Fact]
        public void AMaskedSlotLeavesTheMapUntilUnmasked()
        {
            var c = new Rig().Configuration;
            // These descriptors are taken before masking: index 1 refers to slot 2 and index 2 to
            // slot 3 of the default Rig.
            SmuDescriptor second = c.Map.GetSmuDescriptor(1), third = c.Map.GetSmuDescriptor(2);

            c.Mask(ModuleSlot.Slot2);
            // Masking the same slot twice is accepted, and one Unmask below still restores it. The
            // channel unit with slot code 0 stays in place throughout.
            c.Mask(ModuleSlot.Slot2);
            Assert.Equal(new[] { 1, 3 }, c.GetSmus().Select(s => s.Slot.Code));
            Assert.Equal(new[] { 1, 3, 0 }, c.GetChannelUnits().Select(u => u.Slot.Code));
            Assert.Equal(3, c.Ports.Count);
            // A descriptor of a masked slot no longer resolves in Map and throws
            // ArgumentOutOfRangeException, while descriptors of other slots still work.
            Assert.Throws<ArgumentOutOfRangeException>(() => { var _ = c.Map[second]; });
            Assert.Equal(3, c.Map[third].Slot.Code);
            Assert.Equal(3, c.MasklessMap.GetSmus().Length);

            c.Unmask(ModuleSlot.Slot2);
            Assert.Equal(2, c.Map[second].Slot.Code);
            Assert.Equal(4, c.Ports.Count);
        }

        [Fact]
        public void CloneAndRemodelKeepTheMainFrameAndFindMatchesByChannel()
        {
            var c = new Rig().Configuration;
            var clone = (UnitConfiguration)c.Clone();
            Assert.Same(c.MainFrame, clone.MainFrame);
            // Remodelling against itself returns the very same instance, and a null model is
            // refused.
            Assert.Same(c, c.Remodel(c));
            Assert.Throws<ArgumentNullException>(() => c.Remodel(null));
            // Find matches by ChannelUnitComparer, so the clone's third SMU leads back to the
            // original's third SMU instance.
            Assert.Same(c.GetSmus()[2], c.Find(clone.GetSmus()[2], new ChannelUnitComparer()));
        }
    }
}
