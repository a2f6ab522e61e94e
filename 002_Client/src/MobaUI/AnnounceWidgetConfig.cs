/*
 * Holds the sprites, timings and colors for the kill announcement banner as a ScriptableObject
 * asset. AnnounceWidgetView reads its colors and hands the asset to AnnounceWidgetController
 * through AnnouncesConfig. The controller uses the timings to schedule and pace its queue, and the
 * sprites as the special icons that replace hero portraits. Colors come in ally and enemy sets,
 * chosen by whether the slayer is on the local player's team.
 */
using UnityEngine;

namespace MobaUI
{
    public class AnnounceWidgetConfig : ScriptableObject
    {
        [Header("Sources")]
        public Sprite imgTurret;
        public Sprite imgSkull;
        public Sprite imgRoshan;
        public Sprite imgQueen;

        [Header("Common")]
        public float announceDelayedDispayTime = 1.0f;
        public float announceNormalDisplayTime = 5.0f;
        /// <summary>
        /// Once a message has shown this long, a waiting message may replace it. With the defaults,
        /// that happens after 6 ticks of 0.5.
        /// </summary>
        public float announceMinimumDisplayTime = 3.0f;
        /// <summary>
        /// Serves both as the scheduler interval for the controller's Update and as the amount
        /// added to _showTime on each call.
        /// </summary>
        public float announceQueueUpdateTime = 0.5f;

        [Header("Ally")]
        //Alpha 100%
        public Color AllyTextColor = Color.white;
        /// <summary>
        /// Text and background colors go to the text and highlight image, picked by IsAllySlayer.
        /// </summary>
        public Color AllyBackColor = HelperExtension.ToUnityColor(0x358FFFBE);
        [Tooltip("Ace, double kill, triple kill")]
        public Color AllyStreakColor = HelperExtension.ToUnityColor(0x4897FFFF);
        [Tooltip("Skull, turret")]
        public Color AllyIconColor = HelperExtension.ToUnityColor(0x45AEFFFF);
        
        [Header("Enemy")]
        //Alpha 100%
        public Color EnemyTextColor = Color.white;
        public Color EnemyBackColor = HelperExtension.ToUnityColor((uint)0xFF2E3ABE);
        [Tooltip("Ace, double kill, triple kill")]
        public Color EnemyStreakColor = HelperExtension.ToUnityColor((uint)0xE53F4AFF);
        [Tooltip("Skull, turret")]
        public Color EnemyIconColor = HelperExtension.ToUnityColor((uint)0xFF787FFF);

        [Header("Archon, queen")]
        public Color MobIconColor = HelperExtension.ToUnityColor((uint)0x9FE3FFFF);
    }
}
