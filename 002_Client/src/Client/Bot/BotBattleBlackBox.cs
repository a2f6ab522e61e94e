/*
 * Pairs one battle with the AI that drives a bot inside it, so the scenario advances both with one
 * call and can find the pair again when that battle ends.
 */
using Client.Battle;
using Shared;

namespace Client.Bot
{
    class BotBattleBlackBox
    {
        Client.Battle.IBattle mBattle;
        BotAICommandGenerator mBattleAIGenerator;

        public BotBattleBlackBox(Client.Battle.IBattle battle, BotAICommandGenerator gen)
        {
            mBattle = battle;
            mBattleAIGenerator = gen;
        }

        public void Service(DeltaTime dtm)
        {
            // The battle and its visual tick run before the AI, so the AI reads unit state already
            // advanced this frame.
            mBattle.Tick(dtm);
            mBattle.VisualTick(dtm);
            mBattleAIGenerator.Tick(dtm);
        }

        public void Destroy()
        {
            mBattle.Destroy();
        }

        public bool IsMyBattle(IBattle battle)
        {
            return (mBattle == battle);
        }
    }
}
