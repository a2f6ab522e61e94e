/*
 * Receives battle input and tracks the game config's useAutoattack flag. Attach must run before
 * Move, because Move reads the world control that Attach stores. Attach also subscribes to the
 * flag and applies its current value at once, and Detach removes that subscription. Each flag
 * change is stored and passed on to the EnableAutoattack callback.
 */
using System;
using Client.Core;
using Geom2d;
using Shared.Battle;
using Time = Shared.Time;

namespace Client.Battle
{
    internal class ClientInputHandler
    {
        /// <summary>
        /// Starts as a no-op lambda, so OnAutoattackValueChanged can invoke it without a null check
        /// when nothing is assigned.
        /// </summary>
        public Action<bool> EnableAutoattack = (a) => {};

        private Time _lastMoveTime;
        private IUntrustedWorldCtl _worldCtl;

        private bool _autoattackEnable;
        private bool _isAutoattaking;
        
        public ClientInputHandler()
        {
        }

        public void Attach(IUntrustedWorldCtl worldCtl)
        {
            _worldCtl = worldCtl;
            // Resets to Time.Zero so a move time from an earlier attachment does not carry over.
            _lastMoveTime = Time.Zero;
            
            var autoattackProperty = Director.Instance.GameConfig.useAutoattack;
            autoattackProperty.TypedValueChanged += OnAutoattackValueChanged;
            // Pushes the value the setting has at attach time, so EnableAutoattack is in sync
            // without waiting for a change.
            OnAutoattackValueChanged(autoattackProperty.Data);
        }

        public void Detach()
        {
            var autoattackProperty = Director.Instance.GameConfig.useAutoattack;
            autoattackProperty.TypedValueChanged -= OnAutoattackValueChanged;
        }

        public void Move(Vector moveDirection, float movePower)
        {
            // Records the world tick start of the latest move.
            _lastMoveTime = _worldCtl.World.TickStart;
        }

        public void AbilityAction(JoystickButtonEventArgs buttonEvent)
        {
        }

        public void AttackAction(DefaultAttackButtonEventArgs args)
        {
        }

        public void TryCastResult(Shared.Battle.Blueprints.TryCastResult data)
        {

        }

        private void OnAutoattackValueChanged(bool value)
        {
            _autoattackEnable = value;
            EnableAutoattack(value);
        }
    }
}
