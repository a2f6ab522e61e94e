/*
 * Turns battle events into announcement messages and feeds them one at a time to
 * AnnounceWidgetView. Pending messages live in three places, taken in this order: the FIFO
 * _messagesQueue, one reserved streak message per slayer in _killSeriesList, and an ace message
 * that TryShowAceMessage builds on demand from the dead-hero lists and team counts.
 * OnWindowDidShow must run first, because it loads _config from the view and schedules Update,
 * which advances _showTime and hides, replaces or shows messages. UpdateCurrentPlayerUnit must be
 * called, with PlayerHeroSet already set, before kill or class-change events arrive, since those
 * dereference _currentPlayerUnit. Every message comes from ObjectPool<MessageData>, and the view
 * returns it to the pool as it shows it.
 */
using System.Collections.Generic;
using System.Linq;
using Shared;
using Shared.Battle;
using Shared.Battle.Blueprints;
using static Shared.Battle.BattleTopology;
using static Shared.Battle.Common;
using UISystem;
using UnityEngine;
using I2.Loc;
using static UISystem.Constants;
using Constants = Client.Constants;
using Client;
using Client.Core;
using Shared.CommonData;
using Shared.Pool;
using Shared.Utils;

namespace MobaUI
{
    public class AnnounceWidgetController : BaseWindowController
    {
        /// <summary>
        /// Resolves unit descriptions for kills and looks up units by id for team checks.
        /// </summary>
        public Shared.Battle.IWorldView World;

        /// <summary>
        /// Compared against kill events to tell whether the local player killed or was killed. It
        /// is shifted into _prevPlayerUnit when the player changes unit.
        /// </summary>
        private Shared.Battle.IUnit _currentPlayerUnit;
        private Shared.Battle.IUnit _prevPlayerUnit;

        private AnnounceWidgetView _announceWidgetPresenter;
        /// <summary>
        /// Scratch reference reused by every method. It means something only inside the call that
        /// assigned it, because shown messages are handed back to the pool.
        /// </summary>
        private MessageData _tempData;
        /// <summary>
        /// True while the banner is visible. It decides whether Update counts toward hiding or
        /// toward the delayed first display.
        /// </summary>
        private bool _isMessageShow = false;

        /// <summary>
        /// Accumulates announceQueueUpdateTime on each Update tick. It is reset to zero whenever a
        /// message is shown or hidden, and by UpdateDelayedMessageShow.
        /// </summary>
        private float _showTime;

        /// <summary>
        /// Time of the last player unit change. A kill of the previous unit stamped before this
        /// time still counts as the player being killed.
        /// </summary>
        private Shared.Time _changeHeroTime;
        private AnnounceWidgetConfig _config;

        /// <summary>
        /// Summed from PlayerHeroSet in UpdateTeammatesCount. An ace is announced when a team's
        /// dead list reaches its count.
        /// </summary>
        private int _allyTeamCount;
        /// <summary>
        /// Ids of dead heroes on the player's team, without duplicates. Entries are removed when
        /// the hero reverts to plain Hero class.
        /// </summary>
        private List<ID<IEntity>> _allyDeadHeroes = new List<ID<IEntity>>();

        private int _enemyTeamCount;
        private List<ID<IEntity>> _enemyDeadHeroes = new List<ID<IEntity>>();

        /// <summary>
        /// Shown strictly from index 0. Callers append with Add, so messages come out in arrival
        /// order.
        /// </summary>
        private List<MessageData> _messagesQueue = new List<MessageData>();
        /// <summary>
        /// One pending streak message per slayer. Entries are consulted only after _messagesQueue
        /// is empty.
        /// </summary>
        private List<KillSeriesData> _killSeriesList = new List<KillSeriesData>();

        /// <summary>
        /// Set when an enemy hero dies and cleared only when the ally ace is queued. While set,
        /// every TryShowAceMessage call re-checks the enemy dead count.
        /// </summary>
        private bool _isAllyAceShouldChecked = false;
        private bool _isEnemyAceShouldChecked = false;

        private static string ELDER_QUEEN_TAG = "Blue";

//==============================================
        public AnnounceWidgetController(WindowType type) : base(null, type)
        {

        }

        /// <summary>
        /// Pairs a slayer with the single streak message reserved for them, so later kills
        /// overwrite the text rather than queue another streak.
        /// </summary>
        private class KillSeriesData
        {
            public MessageData messageData;
            public ID<IEntity> slayerID;
        }

        private AnnounceWidgetView _announceWidgetView;

        /// <summary>
        /// Casts View lazily and caches the result. If View is not an AnnounceWidgetView, the cast
        /// yields null and is retried on the next access.
        /// </summary>
        private AnnounceWidgetView AnnounceWidgetView
        {
            get
            {
                if (_announceWidgetView == null)
                {
                    _announceWidgetView = View as AnnounceWidgetView;
                }

                return _announceWidgetView;
            }
        }

        /// <summary>
        /// Must be assigned before UpdateCurrentPlayerUnit is called with a non-null unit, because
        /// the team recount iterates it.
        /// </summary>
        public PlayerDataSet PlayerHeroSet { private get; set; }

//===============================================
        private void Update()
        {
            // Each tick adds one step. With the defaults of 0.5, 3 and 5, a shown message becomes
            // replaceable at tick 6 and, if nothing replaces it, is hidden at tick 10.
            _showTime += _config.announceQueueUpdateTime;
            if (_isMessageShow)
            {
                // The normal-time check comes first, so a message left alone is hidden even though
                // others might be waiting. Waiting messages then go through the idle branch below
                // after the delay.
                if (_showTime >= _config.announceNormalDisplayTime)
                {
                    AnnounceWidgetView.Hide();
                    _showTime = 0;
                    _isMessageShow = false;
                }
                else if (_showTime >= _config.announceMinimumDisplayTime)
                { 
                    if (_messagesQueue.Count > 0)
                    {
                        _tempData = _messagesQueue[0];

                        AnnounceWidgetView.Hide();
                        AnnounceWidgetView.ShowMessage(_tempData);

                        // Removes the same instance that was read from index 0, so this acts like
                        // RemoveAt(0).
                        _messagesQueue.Remove(_tempData);
                        _showTime = 0;
                    }
                    else if (_killSeriesList.Count > 0)
                    {
                        KillSeriesData killData = _killSeriesList[0];

                        _tempData = killData.messageData;

                        AnnounceWidgetView.Hide();
                        AnnounceWidgetView.ShowMessage(_tempData);

                        _showTime = 0;

                        // The entry is dropped so the next streak by this slayer allocates a fresh
                        // message through GetMessageForKillSeries.
                        _killSeriesList.Remove(killData);
                    }
                    else if (TryShowAceMessage())
                    {
                        // This branch runs only when the queue was empty, so the ace that
                        // TryShowAceMessage just appended sits at index 0.
                        _tempData = _messagesQueue[0];

                        AnnounceWidgetView.Hide();
                        AnnounceWidgetView.ShowMessage(_tempData);

                        _messagesQueue.Remove(_tempData);
                        _showTime = 0;
                    }
                }
            }
            else if (_messagesQueue.Count > 0 && _showTime >= _config.announceDelayedDispayTime)
            {
                _tempData = _messagesQueue[0];
                AnnounceWidgetView.ShowMessage(_tempData);
                _messagesQueue.Remove(_tempData);

                _showTime = 0;
                _isMessageShow = true;
            }
        }

        /// <summary>
        /// Loads the config once from the view, starts the Update schedule, and, if nothing is
        /// showing, immediately shows the next pending message. It uses the same priority as Update
        /// but skips the idle delay.
        /// </summary>
        public override void OnWindowDidShow()
        {
            base.OnWindowDidShow();

            if (_config == null)
            {
                _config = AnnounceWidgetView.AnnouncesConfig;
            }

            AnnounceWidgetView.Hide();

            // Must come after _config is loaded, because both the interval and Update itself read
            // it.
            Director.Instance.StateScheduler.ScheduleUpdate(Update, _config.announceQueueUpdateTime);

            if (!_isMessageShow)
            {
                if (_messagesQueue.Count > 0)
                {
                    _tempData = _messagesQueue[0];
                    
                    AnnounceWidgetView.ShowMessage(_tempData);

                    _messagesQueue.Remove(_tempData);
                    _showTime = 0.0f;

                    _isMessageShow = true;
                }
                else if (_killSeriesList.Count > 0)
                {
                    KillSeriesData killData = _killSeriesList[0];

                    _tempData = killData.messageData;

                    AnnounceWidgetView.Hide();
                    AnnounceWidgetView.ShowMessage(_tempData);

                    _showTime = 0;
                    _isMessageShow = true;

                    _killSeriesList.Remove(killData);
                }
                else if (TryShowAceMessage())
                {
                    _tempData = _messagesQueue[0];

                    AnnounceWidgetView.Hide();
                    AnnounceWidgetView.ShowMessage(_tempData);

                    _messagesQueue.Remove(_tempData);
                    _showTime = 0;

                    _isMessageShow = true;
                }
            }
        }

        public override void HideWindow()
        {
            // Stops the ticks while hidden. Queued messages, streaks, dead lists and
            // _isMessageShow are kept for the next OnWindowDidShow.
            Director.Instance.StateScheduler.Unschedule(Update, false);
            
            base.HideWindow();
        }
//======================================
        public void SetMessageMinionsStartSpawned()
        {
            // Marked as ally so the view uses ally colors. UpdateDelayedMessageShow is not called
            // here, so _showTime keeps any value it has already accumulated.
            _tempData = ObjectPool<MessageData>.Allocate();
            _tempData.TextMessage = ScriptLocalization.Get("battle/announce/minions_spawned_message");
            _tempData.IsAllySlayer = true;
            _tempData.AnnouncementID = Constants.MINION_SPAWNED_ANNOUNCEMENT_SOUND_ID;
            _messagesQueue.Add(_tempData);
        }
        public void SetMessageUnitSpawned(SpawnUnit data)
        {
        }
        /// <summary>
        /// Builds and queues the announcement for one kill event. Returns false, with a warning,
        /// only when a hero killed a non-hero that is neither a Roshan- or Spider-tagged elder nor
        /// a building whose name contains Tower. It needs _currentPlayerUnit and _config to be set
        /// already.
        /// </summary>
        public bool TrySetKillMessage(KillUnit killInfo)
        {
            UnitDescription slayerDescription = World.Descriptions.GetUnitDescription(killInfo.DescriptionIdSlayer);
            UnitDescription killedDescription = World.Descriptions.GetUnitDescription(killInfo.DescriptionIdKilled);

            // Both icon lookups ask for variant 0.
            short defaultVariantID = 0;
            short argumentIndex = 0;

            bool isSlayerHero = slayerDescription.ClassType == UnitClassType.Hero;
            bool isKilledHero = killedDescription.ClassType == UnitClassType.Hero;

            Sprite slayerIconSprite = null;
            Sprite killedIconSprite = null;

            // Only heroes get portrait sprites; non-hero sides keep null and rely on the advance
            // icons set below.
            if (isSlayerHero)
            {
                string slayerIconSpite = slayerDescription.SkinData.GetData(UnitSkinDataKind.IconSpriteName, defaultVariantID, true);

                if (!string.IsNullOrEmpty(slayerIconSpite))
                {
                    slayerIconSprite = ResourceSystem.Instance.LoadAsset<Sprite>(slayerIconSpite);
                }
                else
                {
                    Log.w("AnnounceWidgetController.TrySetMessage: slayerDescription.IconPath is null or empty for description Id {0}", slayerDescription.DescriptionId);
                }
            }

            if (isKilledHero)
            {
                string killedIconSpite = killedDescription.SkinData.GetData(UnitSkinDataKind.IconSpriteName, argumentIndex, true);

                if (!string.IsNullOrEmpty(killedIconSpite))
                {
                    killedIconSprite = ResourceSystem.Instance.LoadAsset<Sprite>(killedIconSpite);
                }
                else
                {
                    Log.w("AnnounceWidgetController.TrySetMessage: killedDescription.IconPath is null or empty for description Id {0}", killedDescription.DescriptionId);
                }

            }

            bool isTrigger = false;

            // Counts as the player's death if the current unit died, or if the previous unit died
            // at a kill time before the switch. For example, a kill stamped at 10 with the change
            // at 12 still counts after switching.
            bool isPlayerWasKilled = (killInfo.KilledUnitID == _currentPlayerUnit.Id) ||
            (_prevPlayerUnit != null && _prevPlayerUnit.Id == killInfo.KilledUnitID && _changeHeroTime > killInfo.KillingTime);
            
            bool isPlayerSlayer = (killInfo.SlayerUnitId == _currentPlayerUnit.Id);
            // Compares only the slayer's team with the player's team. This one flag drives the
            // ally or enemy coloring of every message built below.
            bool isPlayerTeamSlayer = killInfo.SlayerRole.TeamId == _currentPlayerUnit.Role.TeamId;

            if (isSlayerHero)
            {
                if (isKilledHero) // HERO KILLED HERO
                {
                    string messageText = string.Empty;
                    uint announceSoundID = Constants.ANNOUNCE_BACKGROUND_SOUND_ID;
                    MessageData.AnnounceSign sign = MessageData.AnnounceSign.None;

                    // For a single kill, the checks run in order: the player as slayer, then the
                    // player as victim, then the player's team as slayer, else an ally slain.
                    // Double and triple kills use the same text whoever is involved. Series values
                    // not listed here leave the text empty and the sign None.
                    switch (killInfo.Series)
                    {
                        case KillUnit.SerialKill.Single :

                            if (isPlayerSlayer)
                            {
                                messageText = ScriptLocalization.Get("battle/announce/player_slain_enemy");
                                announceSoundID = Constants.YOU_SLAIN_ENEMY_ANNOUNCEMENT_SOUND_ID;
                            }
                            else if (isPlayerWasKilled)
                            {
                                messageText = ScriptLocalization.Get("battle/announce/player_slain_by_enemy");
                                announceSoundID = Constants.YOU_SLAIN_BY_ENEMY_ANNOUNCEMENT_SOUND_ID;
                            }
                            else if (isPlayerTeamSlayer)
                            {
                                messageText = ScriptLocalization.Get("battle/announce/enemy_slain");
                                announceSoundID = Constants.ENEMY_SLAIN_ANNOUNCEMENT_SOUND_ID;
                            }
                            else
                            {
                                messageText = ScriptLocalization.Get("battle/announce/ally_slain");
                                announceSoundID = Constants.ALLY_SLAIN_ANNOUNCEMENT_SOUND_ID;
                            }

                            break;
                        case KillUnit.SerialKill.Double :
                            messageText = ScriptLocalization.Get("battle/announce/double_kill");
                            sign = MessageData.AnnounceSign.DoubleKill;
                            announceSoundID = Constants.DOUBLE_KILL_ANNOUNCEMENT_SOUND_ID;
                            break;
                        case KillUnit.SerialKill.Tripple :
                            messageText = ScriptLocalization.Get("battle/announce/tripple_kill");
                            sign = MessageData.AnnounceSign.TrippleKill;
                            announceSoundID = Constants.TRIPPLE_KILL_ANNOUNCEMENT_SOUND_ID;
                            break;
                    }

                    // The kill message itself is always queued before any streak message is
                    // handled.
                    _tempData = ObjectPool<MessageData>.Allocate();
                    _tempData.TextMessage = messageText;
                    _tempData.LeftPortrait = slayerIconSprite;
                    _tempData.RightPortrait = killedIconSprite;
                    _tempData.IsAllySlayer = isPlayerTeamSlayer;
                    _tempData.Sign = sign;
                    _tempData.AnnouncementID = announceSoundID;
                    _messagesQueue.Add(_tempData);

                    // While idle, this restarts the delay, so the banner waits
                    // announceDelayedDispayTime after the latest queued kill instead of appearing
                    // on the next tick after a long pause.
                    UpdateDelayedMessageShow();
                    isTrigger = true;

                    // Streak levels come from KillsCount: 3 spree, 4 rampage, 5 dominating, 6 or
                    // more godlike. The slot is shared per slayer, so if one slayer reaches 3 and
                    // then 4 kills before display, only the rampage text remains.
                    if (killInfo.KillsCount >= 3)
                    {
                        _tempData = GetMessageForKillSeries(killInfo.SlayerUnitId);

                        switch (killInfo.KillsCount)
                        {
                            case 3 :
                                messageText = ScriptLocalization.Get("battle/announce/killing_spree");
                                announceSoundID = Constants.KILLING_SPREE_ANNOUNCEMENT_SOUND_ID;
                                break;
                            case 4 :
                                messageText = ScriptLocalization.Get("battle/announce/rampage");
                                announceSoundID = Constants.RAMPAGE_ANNOUNCEMENT_SOUND_ID;
                                break;
                            case 5 :
                                messageText = ScriptLocalization.Get("battle/announce/dominating");
                                announceSoundID = Constants.DOMINATING_ANNOUNCEMENT_SOUND_ID;
                                break;
                            default :
                                messageText = ScriptLocalization.Get("battle/announce/godlike");
                                announceSoundID = Constants.GODLIKE_ANNOUNCEMENT_SOUND_ID;
                                break;
                        }

                        _tempData.TextMessage = messageText;
                        _tempData.LeftPortrait = slayerIconSprite;
                        _tempData.RightPortrait = killedIconSprite;
                        _tempData.IsAllySlayer = isPlayerTeamSlayer;
                        _tempData.Sign = MessageData.AnnounceSign.None;
                        _tempData.AnnouncementID = announceSoundID;
                    }
                }
                else // HERO KILLED OTHER
                {
                    // The Roshan and Spider tag checks are separate ifs, so a tag matching both
                    // would queue two messages.
                    if (killedDescription.ClassType == UnitClassType.Elder)
                    {
                        if (UnitTagHelper.ContainsSubstring(killInfo.KilledTag, "Roshan", true))
                        {
                            string messageText = string.Empty;
                            uint announceSoundID = Constants.ANNOUNCE_BACKGROUND_SOUND_ID;

                            if (isPlayerTeamSlayer)
                            {
                                messageText = ScriptLocalization.Get("battle/announce/ally_team_slain_archon");
                                announceSoundID = Constants.ALLY_SLAIN_ARCHON_ANNOUNCEMENT_SOUND_ID;
                            }
                            else
                            {
                                messageText = ScriptLocalization.Get("battle/announce/enemy_team_slain_archon");
                                announceSoundID = Constants.ENEMY_SLAIN_ARCHON_ANNOUNCEMENT_SOUND_ID;
                            }

                            _tempData = ObjectPool<MessageData>.Allocate();
                            _tempData.TextMessage = messageText;
                            _tempData.LeftPortrait = slayerIconSprite;
                            _tempData.RightPortrait = null;
                            // RightAdvance takes precedence over RightPortrait in the view, so the
                            // configured icon is shown in place of a portrait.
                            _tempData.RightAdvance = _config.imgRoshan;
                            _tempData.IsAllySlayer = isPlayerTeamSlayer;
                            // IsMob makes the view color the right icon with MobIconColor.
                            _tempData.IsMob = true;
                            _tempData.AnnouncementID = announceSoundID;
                            _messagesQueue.Add(_tempData);

                            UpdateDelayedMessageShow();
                            isTrigger = true;
                        }

                        if (UnitTagHelper.ContainsSubstring(killInfo.KilledTag, "Spider", true))
                        {
                            string messageText = string.Empty;
                            uint announceSoundID = Constants.ANNOUNCE_BACKGROUND_SOUND_ID;

                            if (isPlayerTeamSlayer)
                            {
                                messageText = ScriptLocalization.Get("battle/announce/ally_team_slain_queen");
                            }
                            else
                            {
                                messageText = ScriptLocalization.Get("battle/announce/enemy_team_slain_queen");
                            }

                            _tempData = ObjectPool<MessageData>.Allocate();
                            _tempData.TextMessage = messageText;
                            _tempData.LeftPortrait = slayerIconSprite;
                            _tempData.RightPortrait = null;
                            _tempData.RightAdvance = _config.imgQueen;
                            _tempData.IsAllySlayer = isPlayerTeamSlayer;
                            _tempData.IsMob = true;
                            // No queen-specific sound is chosen, so this keeps the background
                            // sound id.
                            _tempData.AnnouncementID = announceSoundID;
                            _messagesQueue.Add(_tempData);

                            UpdateDelayedMessageShow();
                            isTrigger = true;
                        }
                    }

                    // Checked independently of the elder branch. Tower is matched by a substring
                    // of the description name.
                    if (killedDescription.ClassType == UnitClassType.Building &&
                        killedDescription.Name.Contains("Tower"))
                    {
                        string messageText = string.Empty;
                        uint announceSoundID = Constants.ANNOUNCE_BACKGROUND_SOUND_ID;

                        if (isPlayerTeamSlayer)
                        {
                            messageText = ScriptLocalization.Get("battle/announce/enemy_turret_destroyed");
                            announceSoundID = Constants.ENEMY_TURRET_DESTOYED_ANNOUNCEMENT_SOUND_ID;
                        }
                        else
                        {
                            messageText = ScriptLocalization.Get("battle/announce/ally_turret_destroyed");
                            announceSoundID = Constants.ALLY_TURRET_DESTOYED_ANNOUNCEMENT_SOUND_ID;
                        }

                        _tempData = ObjectPool<MessageData>.Allocate();
                        _tempData.TextMessage = messageText;
                        _tempData.LeftPortrait = slayerIconSprite;
                        _tempData.RightPortrait = null;
                        _tempData.RightAdvance = _config.imgTurret;
                        _tempData.IsAllySlayer = isPlayerTeamSlayer;
                        _tempData.AnnouncementID = announceSoundID;
                        _messagesQueue.Add(_tempData);

                        UpdateDelayedMessageShow();
                        isTrigger = true;
                    }
                }
            }
            else if (isKilledHero) // OTHER KILLED HERO 
            {
                string messageText = ScriptLocalization.Get("battle/announce/executed");

                _tempData = ObjectPool<MessageData>.Allocate();
                _tempData.TextMessage = messageText;
                _tempData.LeftPortrait = null;
                _tempData.LeftAdvance = _config.imgSkull;
                _tempData.RightPortrait = killedIconSprite;
                _tempData.IsAllySlayer = isPlayerTeamSlayer;
                _tempData.AnnouncementID = Constants.EXECUTED_ANNOUNCEMENT_SOUND_ID;
                _messagesQueue.Add(_tempData);

                UpdateDelayedMessageShow();
                isTrigger = true;
            }
            else // OTHER KILLED OTHER: MINION DESTROY TURRET
            {
                string messageText;
                uint announceSoundID = Constants.ANNOUNCE_BACKGROUND_SOUND_ID;

                if (isPlayerTeamSlayer)
                {
                    messageText = ScriptLocalization.Get("battle/announce/ally_minion_destroy_turret");
                    announceSoundID = Constants.ALLY_MINION_DESTOY_TURRET_ANNOUNCEMENT_SOUND_ID;
                }
                else
                {
                    messageText = ScriptLocalization.Get("battle/announce/enemy_minion_destroy_turret");
                    announceSoundID = Constants.ENEMY_MINION_DESTOY_TURRET_ANNOUNCEMENT_SOUND_ID;
                }

                _tempData = ObjectPool<MessageData>.Allocate();
                _tempData.TextMessage = messageText;
                _tempData.LeftPortrait = null;
                _tempData.RightPortrait = null;
                _tempData.IsAllySlayer = isPlayerTeamSlayer;
                _tempData.AnnouncementID = announceSoundID;

                _messagesQueue.Add(_tempData);
                UpdateDelayedMessageShow();
                isTrigger = true;
            }

            if (!isTrigger)
            {
                Log.w("AnnounceWidgetController.TrySetMessage: Unhandled case SlayerType is {0}  killedType is {1} slayerTeam is {2}  killedTeam is {3} slayer", 
                    slayerDescription.ClassType, 
                    killedDescription.ClassType, 
                    killInfo.SlayerRole.TeamId, 
                    killInfo.KilledRole.TeamId);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Tracks hero deaths for ace detection. A class value matching Hero and Dead adds the id
        /// to its team's dead list if absent and raises the opposite side's ace check. A value of
        /// exactly Hero removes the id from both lists. Other class values change nothing.
        /// </summary>
        public void RefreshUnitClassType(ID<IEntity> id, UnitClassValue classType)
        {
            if (classType.Matches(UnitClassMask.Hero | UnitClassMask.Dead, true))
            {
                // Assumes World.FindUnit returns a unit for this id and that the player unit is
                // set.
                bool isAlly = World.FindUnit(id).Role.TeamId == _currentPlayerUnit.Role.TeamId;
                if (isAlly)
                {
                    if (!_allyDeadHeroes.Contains(id))
                    {
                        _allyDeadHeroes.Add(id);
                        // An ally hero dying means the enemy might have aced, so the enemy-side
                        // check is raised.
                        _isEnemyAceShouldChecked = true;
                    }
                }
                else
                {
                    if (!_enemyDeadHeroes.Contains(id))
                    {
                        _enemyDeadHeroes.Add(id);
                        _isAllyAceShouldChecked = true;
                    }
                }

            }
            else if (classType.Value == UnitClassType.Hero)
            {
                if (_allyDeadHeroes.Contains(id))
                {
                    _allyDeadHeroes.Remove(id);
                }

                if (_enemyDeadHeroes.Contains(id))
                {
                    _enemyDeadHeroes.Remove(id);
                }
            }
        }

        /// <summary>
        /// Call on every player unit change. The old current unit becomes _prevPlayerUnit, and time
        /// becomes the cutoff used to credit its later-reported deaths to the player.
        /// </summary>
        public void UpdateCurrentPlayerUnit(Shared.Battle.IUnit playerUnit, Shared.Time time)
        {
            _changeHeroTime = time;
            _prevPlayerUnit = _currentPlayerUnit;
            _currentPlayerUnit = playerUnit;

            UpdateTeammatesCount();
        }
//======================================
        private void UpdateTeammatesCount()
        {
            // With no current unit the previous counts are kept. Otherwise hero counts are summed
            // per role by team; for example, five ally roles with one hero each give 5.
            if (_currentPlayerUnit != null)
            {
                _allyTeamCount = 0;
                _enemyTeamCount = 0;

                foreach (PlayerRole playerRole in PlayerHeroSet.PlayerRoles)
                {
                    PlayerData data = PlayerHeroSet.GetPlayerRoleHeroes(playerRole);
                    if (_currentPlayerUnit.Role.TeamId == playerRole.TeamId)
                    {
                        _allyTeamCount += data.Heroes.Count;
                    }
                    else
                    {
                        _enemyTeamCount += data.Heroes.Count;
                    }
                }
            }
        }
        /// <summary>
        /// Only matters while idle with something queued. It resets the delay so Update waits the
        /// full announceDelayedDispayTime.
        /// </summary>
        private void UpdateDelayedMessageShow()
        {
            if (!_isMessageShow && _messagesQueue.Count > 0)
            {
                _showTime = 0;
            }
        }

        /// <summary>
        /// Returns the slayer's existing pending streak message, or allocates and registers a new
        /// one. The caller fills in every field.
        /// </summary>
        private MessageData GetMessageForKillSeries(ID<IEntity> slayerID)
        {
            KillSeriesData killSeriesData = _killSeriesList.Find(d => d.slayerID.Equals(slayerID));

            if (killSeriesData == null)
            {
                killSeriesData = new KillSeriesData();
                killSeriesData.slayerID = slayerID;
                killSeriesData.messageData = ObjectPool<MessageData>.Allocate();

                _killSeriesList.Add(killSeriesData);
            }

            return killSeriesData.messageData;
        }

        /// <summary>
        /// Queues at most one ace per call. The ally ace is checked first; if both sides qualify,
        /// the enemy flag stays set and is handled on a later call. A flag is not cleared until its
        /// count matches, so the check repeats on each call.
        /// </summary>
        private bool TryShowAceMessage()
        {
            bool result = false;

            if (_isAllyAceShouldChecked)
            {
                // An ace means the enemy dead list has reached the enemy hero count taken from
                // PlayerHeroSet.
                if (_enemyDeadHeroes.Count == _enemyTeamCount)
                {
                    _tempData = ObjectPool<MessageData>.Allocate();
                    _tempData.TextMessage = ScriptLocalization.Get("battle/announce/ace");
                    _tempData.LeftPortrait = null;
                    _tempData.RightPortrait = null;
                    _tempData.IsAllySlayer = true;
                    _tempData.Sign = MessageData.AnnounceSign.Ace;
                    _tempData.AnnouncementID = Constants.ACE_ANNOUNCEMENT_SOUND_ID;
                    _messagesQueue.Add(_tempData);

                    _isAllyAceShouldChecked = false;
                    result = true;
                }
            }

            if (!result && _isEnemyAceShouldChecked)
            {
                if (_allyDeadHeroes.Count == _allyTeamCount)
                {
                    _tempData = ObjectPool<MessageData>.Allocate();
                    _tempData.TextMessage = ScriptLocalization.Get("battle/announce/ace");
                    _tempData.LeftPortrait = null;
                    _tempData.RightPortrait = null;
                    _tempData.IsAllySlayer = false;
                    _tempData.Sign = MessageData.AnnounceSign.Ace;
                    _tempData.AnnouncementID = Constants.ACE_ANNOUNCEMENT_SOUND_ID;
                    _messagesQueue.Add(_tempData);

                    _isEnemyAceShouldChecked = false;
                    result = true;
                }
            }
            
            return result;
        }
    }
}
