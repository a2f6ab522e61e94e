/*
 * A simulated bad network: lag and jitter in milliseconds and loss in percent, for each direction.
 */
namespace Client.Network
{
    public struct StressSettings
    {
        public int LagIn;
        public int LagOut;
        public int JitterIn;
        public int JitterOut;
        public int LossPctIn;
        public int LossPctOut;
    }
}
