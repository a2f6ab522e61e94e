using Client.Network;

namespace Client.Battle
{
    /// <summary>
    /// Told once when a battle nest's connection ends: whether FinishBattle had arrived, and why the
    /// connection ended.
    /// </summary>
    public delegate void EndNestDelegate(bool okFinished, DisconnectExtraData data);
}
