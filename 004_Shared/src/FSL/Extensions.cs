/*
 * A singleton IContext that answers every EntryPoint lookup with null; the private constructor
 * keeps Instance the only one.
 */
using FSL;

namespace FSL
{
    public class Extensions
    {
        public class VoidContext:IContext
        {
            private VoidContext() { }

            public static readonly IContext Instance = new VoidContext();

            public System.Func<IValue[], IValue> EntryPoint(string id)
            {
                return null;
            }
        }
    }
}
