using System;
using Agilent.B1500.InterOpModels;

namespace Agilent.B1500.ObjectModels
{
    /// <summary>
    /// Base of the objects that are copied (by their copy constructor, through <see cref="Clone"/>)
    /// and handed across application domains by reference.
    /// </summary>
    [Serializable]
    public abstract class VolatileObject : AutoMarshalByRefObject, ICloneable
    {
        protected VolatileObject()
        {
        }

        protected VolatileObject(VolatileObject x)
        {
            if (x == null) throw new ArgumentNullException("x");
        }

        /// <summary>A shallow copy; the classes that hold state of their own override it with their copy constructor.</summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
