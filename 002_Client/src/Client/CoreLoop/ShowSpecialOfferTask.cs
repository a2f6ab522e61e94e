/*
 * Scheduled core-loop task that queues one special offer window. On its first Update after Start,
 * it builds the offer controller from the state machine's player data, billing and statistics,
 * queues it on the delayed window queue for the main menu with an after-battle condition, and
 * marks itself done.
 */
using Client.UI;
using UISystem;

namespace Client.CoreLoop
{

    public class ShowSpecialOfferTask : SheduledTask
    {
        private IOfferData _offerData;
        private CoreLoopStateMachine _stateMachine;

        public ShowSpecialOfferTask(IOfferData offerData)
        {
            _offerData = offerData;
        }

        /// <summary>
        /// Start must run before Update, since ShowSpecialOffer reads the stored state machine.
        /// </summary>
        public override void Start(CoreLoopStateMachine sm)
        {
            base.Start(sm);
            _stateMachine = sm;
        }

        public override void Update()
        {
            if (!IsDone)
            {
                ShowSpecialOffer();
            }
        }

        private void ShowSpecialOffer()
        {
            var specialOfferController = new GUISpecialOfferController(_offerData,
                                _stateMachine.PlayerData.ServerTimeDelta,
                                _stateMachine.BillingManager,
                                _stateMachine.PlayerData.Offers,
                                _stateMachine.StatisticProv);
            _stateMachine.DelayedWindowQueue.AddWindow(specialOfferController,
                    WindowQueueShowConditions.GetAfterBattleCondition(), UISystem.Constants.WindowsLayer.Blocker, CoreLoopState.MainMenu);
            IsDone = true;
        }
    }
}
