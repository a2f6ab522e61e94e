/*
 * Describes one pending announcement: text, sound event id, optional hero portraits or substitute
 * icons, a mob flag, the slayer side and a badge. Instances come from ObjectPool through
 * ICollectable. Collect clears the sprites, sign and mob flag and restores the background sound
 * id, but leaves TextMessage and IsAllySlayer, which each allocation in the controller sets again.
 */
using Shared;
using Shared.Pool;
using UnityEngine;
using Client;

namespace MobaUI
{
    public class MessageData : ICollectable
    {
        public string TextMessage;
        public uint AnnouncementID;

        public Sprite LeftPortrait;
        /// <summary>
        /// When set, the view shows this in place of LeftPortrait. RightAdvance does the same for
        /// the right side.
        /// </summary>
        public Sprite LeftAdvance;
        public Sprite RightPortrait;
        public Sprite RightAdvance;

        public bool IsMob;
        public bool IsAllySlayer;

        public AnnounceSign Sign;

        /// <summary>
        /// Picks which badge image the view enables; None shows no badge.
        /// </summary>
        public enum AnnounceSign
        {
            None = 0,
            Ace,
            DoubleKill,
            TrippleKill
        }

        public MessageData(string message, bool isAllySlayer)
        {
            TextMessage = message;
            LeftPortrait = null;
            RightPortrait = null;
            IsAllySlayer = isAllySlayer;
            Sign = AnnounceSign.None;
        }

        public MessageData(string textMessage, Sprite leftSprite, Sprite rightSprite, bool isAllySlayer, AnnounceSign sign)
        {
            TextMessage = textMessage;
            LeftPortrait = leftSprite;
            RightPortrait = rightSprite;
            IsAllySlayer = isAllySlayer;
            Sign = sign;
        }

        public MessageData()
        {
            
        }

        /// <summary>
        /// Pool that owns this instance, set through Initialize and reported through
        /// ICollectable.Owner.
        /// </summary>
        private IObjectPool mOwner;

        public void Initialize(IObjectPool owner)
        {
            mOwner = owner;
        }

        IObjectPool ICollectable.Owner { get { return mOwner; } }

        public void Collect()
        {
            LeftPortrait = null;
            LeftAdvance = null;
            RightPortrait = null;
            RightAdvance = null;
            Sign = AnnounceSign.None;

            IsMob = false;

            // Reset to the background sound id rather than zero, so a message that never sets its
            // own id plays that sound.
            AnnouncementID = Constants.ANNOUNCE_BACKGROUND_SOUND_ID;
        }

        public void Restore()
        {

        }
    }
}
