/*
 * What the player did with the attack button: pressed it, holds it (Continue) or cancelled the
 * attack.
 */
namespace Client.Battle
{
    public class DefaultAttackButtonEventArgs
    {
        public enum AttackButtonState
        {
            Press,
            Continue,
            Cancel,
        }

        public DefaultAttackButtonEventArgs(AttackButtonState state)
        {
            State = state;
        }

        public AttackButtonState State { get; private set; }

        public override string ToString()
        {
            return "Attack:" + State;
        }
    }
}
