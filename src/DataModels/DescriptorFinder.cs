using System;

namespace Agilent.B1500.DataModels
{
    /// <summary>
    /// Finds descriptors by name.
    /// </summary>
    public static class DescriptorFinder
    {
        /// <summary>
        /// The first descriptor of <paramref name="set"/> named <paramref name="name"/>, or null if there is none.
        /// </summary>
        public static IDescriptor Find(string name, IDescriptorSet set)
        {
            if (set == null) throw new ArgumentNullException("set");
            for (int i = 0; i < set.Count; ++i)
            {
                IDescriptor item = set[i];
                if (item != null && item.Name == name) return item;
            }
            return null;
        }
    }
}
