namespace Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics
{
    using System;

    /// <summary>
    /// A module slot of the mainframe: Slot1..Slot8 (codes 1..8), Null (code 0) for a unit in no slot
    /// (GNDU), and the null slots (codes 101..108) that null SMUs stand in.
    /// </summary>
    [Serializable]
    public sealed class ModuleSlot : Slot
    {
        private const int Count = 8;
        private const int NullCodeBase = 100;

        public static readonly ModuleSlot Null = new ModuleSlot(0);
        public static readonly ModuleSlot Slot1 = new ModuleSlot(1);
        public static readonly ModuleSlot Slot2 = new ModuleSlot(2);
        public static readonly ModuleSlot Slot3 = new ModuleSlot(3);
        public static readonly ModuleSlot Slot4 = new ModuleSlot(4);
        public static readonly ModuleSlot Slot5 = new ModuleSlot(5);
        public static readonly ModuleSlot Slot6 = new ModuleSlot(6);
        public static readonly ModuleSlot Slot7 = new ModuleSlot(7);
        public static readonly ModuleSlot Slot8 = new ModuleSlot(8);

        private static readonly ModuleSlot[] slots = { Slot1, Slot2, Slot3, Slot4, Slot5, Slot6, Slot7, Slot8 };
        private static readonly ModuleSlot[] nullSlots = CreateNullSlots();

        private ModuleSlot(int code)
            : base(code)
        {
        }

        /// <summary>
        /// Returns Slot1..Slot8, in order.
        /// </summary>
        public static ModuleSlot[] Enumerate()
        {
            return (ModuleSlot[])slots.Clone();
        }

        /// <summary>
        /// Returns the null slots, one per real slot, in order.
        /// </summary>
        public static ModuleSlot[] NullEnumerate()
        {
            return (ModuleSlot[])nullSlots.Clone();
        }

        public static ModuleSlot Decode(int code)
        {
            if (code == 0)
                return Null;
            if (code >= 1 && code <= Count)
                return slots[code - 1];
            if (code > NullCodeBase && code <= NullCodeBase + Count)
                return nullSlots[code - NullCodeBase - 1];
            throw new ArgumentOutOfRangeException("code");
        }

        private static ModuleSlot[] CreateNullSlots()
        {
            ModuleSlot[] result = new ModuleSlot[Count];
            for (int n = 0; n < Count; n++)
                result[n] = new ModuleSlot(NullCodeBase + n + 1);
            return result;
        }
    }
}
