using System;
using System.IO;
using System.Text;
using Agilent.B1500.Instrumentation.Models.Generic.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.Spa.Primitives
{
    /// <summary>
    /// Writes the module descriptors of the instrument, one "name,channel" line each,
    /// to the module descriptors file of this machine when disposed.
    /// </summary>
    public sealed class ModuleDescriptorsWriter : IDisposable
    {
        public static readonly string FilePath = Path.Combine(Path.GetTempPath(), "LormeTix.ModuleDescriptors.txt");

        private readonly StringBuilder lines = new StringBuilder();

        public void Append(IResourceDescriptor descriptor, int channel)
        {
            lines.Append(descriptor.Name).Append(',').Append(channel).AppendLine();
        }

        public void Dispose()
        {
            File.WriteAllText(FilePath, lines.ToString());
        }
    }
}
