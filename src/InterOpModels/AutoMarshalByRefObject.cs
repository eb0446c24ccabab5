using System;

namespace Agilent.B1500.InterOpModels
{
    /// <summary>
    /// A marshal-by-reference object whose remoting lifetime does not expire.
    /// </summary>
    [Serializable]
    public abstract class AutoMarshalByRefObject : MarshalByRefObject
    {
        protected AutoMarshalByRefObject()
        {
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
