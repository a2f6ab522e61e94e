/*
 * Read-only startup settings that choose test timing, which game parts run and which host
 * authentication uses.
 */
using static BotStarter;
using Shared;

public interface IStartupData
{
    TestModeEnum TimeMode { get; }
    DeltaTime TestOffset(DelayTest test);
    bool EnabledMeta { get; }
    bool EnabledBattle { get; }
    string AuthHost { get; }
    bool MetaLoop { get; }
}
