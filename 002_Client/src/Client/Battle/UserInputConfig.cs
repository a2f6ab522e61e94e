/*
 * Tuning of the player's input in battle: how long a cast the player asked for keeps being tried
 * (milliseconds), how far a target the player picked is followed (battle units), and how long the
 * automatically picked target stays before another may be picked (milliseconds).
 */
namespace Client.Battle
{
    public class UserInputConfig
    {
        public UserInputConfig()
        {
            AbilityCastLifeTimeMiliseconds = 500;
            StrongTargetFindRange = 10f;
            WeakTargetResetDelayMiliseconds = 1000;
        }

        public int AbilityCastLifeTimeMiliseconds { get; set; }

        public float StrongTargetFindRange { get; set; }

        public int WeakTargetResetDelayMiliseconds { get; set; }
    }
}
