/*
 * Drives one bot's unit in a battle as a small state machine. Tick waits in the begin state until
 * the provider reports an active unit, then aims the move direction from that unit's position
 * toward the origin and switches to running. From then on every Tick sends a full-strength move
 * along the current direction to the provider's input handler, and each time ten seconds of tick
 * time have passed the direction is flipped and turned by a random angle.
 */
using System;
using Geom2d;
using Shared;
using Vector = Geom2d.Vector;

namespace Client.Bot
{
    class BotAICommandGenerator
    {
        private enum STATE
        {
            STATE_BEGIN = 0,
            STATE_RUN_CENTER,
            STATE_RUN_BASE,
            STATE_END,
        }

        /// <summary>
        /// Direction sent with every Move call; Abscissa only until the begin state replaces it
        /// with a normalized heading.
        /// </summary>
        Vector mMoveDirection = Vector.Abscissa;
        private DeltaTime mChangeDirOffset = DeltaTime.FromSeconds(10);
        /// <summary>
        /// Counts down from mChangeDirOffset by each tick's delta and is reset to it after each
        /// turn.
        /// </summary>
        private DeltaTime mChangeDirTime;
        private STATE mState;
        private Vector mInitialUnitPosition;
        private Random mRandom;

        public BotAICommandGenerator(long battleId, IUserInputHandlerProvider provider)
        {
            BattleId = battleId;
            UserInputHandlerProvider = provider;
            mChangeDirTime = mChangeDirOffset;
            // Seed is the current UTC time's binary form truncated to int, so bots started at
            // different moments turn differently.
            mRandom = new Random((int)DateTime.UtcNow.ToBinary());
        }

        public long BattleId { get; private set; }

        private IUserInputHandlerProvider UserInputHandlerProvider { get; set; }

        public void Tick(DeltaTime dtm)
        {
            // The countdown runs only after the begin state is left, so with a 5 second head start
            // on construction the countdown still keeps going from wherever it reached.
            if (mState > STATE.STATE_BEGIN)
            {
                mChangeDirTime = mChangeDirTime - dtm;
                if (mChangeDirTime <= DeltaTime.Zero)
                {
                    this.ChangeMovementDir();
                    mChangeDirTime = mChangeDirOffset;
                }
            }

            switch (mState)
            {
                case STATE.STATE_BEGIN:
                    this.ProcessBeginState();
                    break;
                case STATE.STATE_RUN_CENTER:
                case STATE.STATE_RUN_BASE:
                    this.ProcessMovement(dtm);
                    break;
            }
        }

        void ProcessMovement(DeltaTime dtm)
        {
            if (UserInputHandlerProvider.UserInputHandler != null)
            {
                UserInputHandlerProvider.UserInputHandler.Move(mMoveDirection, 1f);
            }
        }

        void ChangeMovementDir()
        {
            // NextDouble gives 0 up to just under 1 radian and the negation adds a half turn, so a
            // draw of 0.5 turns the heading by about 180 plus 28.6 degrees.
            mMoveDirection = -mMoveDirection.RotateRadians((float)mRandom.NextDouble());
        }

        void ProcessBeginState()
        {
            if (UserInputHandlerProvider.ActiveUnit != null)
            {
                mInitialUnitPosition = UserInputHandlerProvider.ActiveUnit.Position;
                // Origin minus the unit's position points from the unit to the arena centre.
                mMoveDirection = Vector.Zero - mInitialUnitPosition;
                mMoveDirection = mMoveDirection.Normalized();
                mState = STATE.STATE_RUN_CENTER;
            }
        }
    }
}
