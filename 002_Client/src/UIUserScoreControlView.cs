/*
 * Displays one player's row on the in-game scoreboard: icon, name and its colour, kills, deaths,
 * assists, best-player marker, dead state with a revive countdown, and artefact and rune slots.
 * Artefact and rune items are spawned from the active scene's GameObjectsPool under
 * _objArtefactContainer. ClearArtefacts blanks the artefact slots and tops them up to five, and
 * Hide despawns them all. Most setters log an error instead of throwing when their UI field is
 * unassigned, and several write only when the value changes.
 */
#region

using Client;
using Client.Core;
using Client.UI;
using I2.Loc;
using Shared.CommonData;
using System.Collections.Generic;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#endregion

public class UIUserScoreControlView : View
{
    public Color DeadColor { get; set; }

    [SerializeField]
    private Image _bestPlayerIcon;

    [SerializeField]
    private Image _backGround;

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private TextMeshProUGUI _deathTimer;

    [SerializeField]
    private PlayerNameContainer _playerName;

    [SerializeField]
    private Image _nameHighlight;

    [SerializeField]
    private TextMeshProUGUI _kills;

    [SerializeField]
    private TextMeshProUGUI _death;

    [SerializeField]
    private TextMeshProUGUI _assists;

    [SerializeField]
    private List<GUIScoreboardArtefactItemView> _artefacts = new List<GUIScoreboardArtefactItemView>();

    [SerializeField]
    private GameObject _objArtefactContainer;

    [SerializeField]
    private List<GUIScoreBoardRuneItemView> _runes = new List<GUIScoreBoardRuneItemView>();

    private int _revieveTime;

    private Color _playerNameColor;

    private GameObjectsPool _pool;

    /// <summary>
    /// The pool for the active scene is fetched the first time it is needed and then cached for the
    /// life of this row.
    /// </summary>
    private GameObjectsPool pool
    {
        get
        {
            if (_pool == null)
            {
                _pool = NotSingleton<GameObjectsPool>.InstanceForScene(SceneManager.GetActiveScene());
            }

            return _pool;
        }
    }

    /// <summary>
    /// True after Awake and false after Hide; callers may also set it.
    /// </summary>
    public bool IsEmpty { get; set; }

    private void Awake()
    {
        if (_deathTimer != null)
        {
            _deathTimer.gameObject.SetActive(false);
        }

        // White is the starting name colour; ActivateBotIcon restores this cached colour when the
        // bot tint is removed.
        _playerNameColor = Color.white;
        IsEmpty = true;
    }

    public override void Hide()
    {
        RemoveArtefacts();
        // Hide clears the flag and despawns all artefact items.
        IsEmpty = false;
        base.Hide();
    }

    public void SetupIcon(Sprite icon)
    {
        if (_icon != null)
        {
            _icon.sprite = icon;
        }
        else
        {
            Log.e("GUIIngameScoreboardScreenController.SetupIcon: _icon is null");
        }
    }

    public void SetupName(string name, Shared.CommonData.AccountType accountType = Shared.CommonData.AccountType.NORMAL)
    {
        if (name != null)
        {
            string playerNameWithStatus = TextMeshInlineHelper.PlayerNickWithStatus(name, accountType);
            _playerName.SetName(playerNameWithStatus);
        }
        else
        {
            Log.e("GUIIngameScoreboardScreenController.SetupName: _name is null");
        }
    }

    public void SetupKills(string kills)
    {
        if (_kills != null)
        {
            _kills.text = kills;
        }
        else
        {
            Log.e("GUIIngameScoreboardScreenController.SetupKills: _kills is null");
        }
    }

    public void SetupAssists(string assists)
    {
        if (_assists != null)
        {
            _assists.text = assists;
        }
        else
        {
            Log.e("GUIIngameScoreboardScreenController.SetupAssists: _assists is null");
        }
    }

    public void SetupDeaths(string deaths)
    {
        if (_death != null)
        {
            _death.text = deaths;
        }
        else
        {
            Log.e("GUIIngameScoreboardScreenController.SetupDeaths: _death is null");
        }
    }

    public void UpdateColor(Color color)
    {
        if (_backGround != null)
        {
            // The background colour is only assigned when it differs from the current one.
            if (_backGround.color != color)
            {
                _backGround.color = color;
            }
        }
        else
        {
            Log.e("GUIIngameScoreboardScreenController.UpdateColor: _backGround is null");
        }
    }

    public void UpdatePlayerNameColor(Color color)
    {
        // The name colour is cached, and SetColor is only called when the value changes.
        if (_playerNameColor != color)
        {
            _playerName.SetColor(color);
            _playerNameColor = color;
        }
    }

    public void SetAsControlledPlayer(bool isControlled)
    {
        _nameHighlight.enabled = isControlled;
    }

    public void ActivateBotIcon(bool activate)
    {
        if (activate)
        {
            // The grey tint does not update _playerNameColor, so turning it off restores the last
            // colour set through UpdatePlayerNameColor.
            _playerName.SetColor(Color.gray);
        }
        else
        {
            _playerName.SetColor(_playerNameColor);
        }
    }

    public void SetAsBestPlayer(bool isBest)
    {
        if (_bestPlayerIcon.gameObject.activeSelf != isBest)
        {
            _bestPlayerIcon.gameObject.SetActive(isBest);
        }
    }

    public void AddArtefact(int index, IArtefactData artefactData, IItemData shardData)
    {
        // The index must already exist in _artefacts; ClearArtefacts guarantees indices 0 to 4.
        _artefacts[index].SetData(artefactData, shardData);
    }

    public void ClearArtefacts()
    {
        // Every existing slot is blanked, then new slots are spawned until there are five. With 3
        // slots, 2 are spawned; with 5 or more, none are, since needAdd is zero or negative.
        int currentCount = _artefacts.Count;

        for (int i = 0; i < currentCount; i++)
        {
            _artefacts[i].Clear();
        }

        int needAdd = 5 - currentCount;

        for (int i = 0; i < needAdd; i++)
        {
            GUIScoreboardArtefactItemView item = pool.SpawnAndReturnComponent<GUIScoreboardArtefactItemView>("Assets/_DATA/GUI/windows/4_4_ingamestats_screen/ScoreArtefactView.prefab", false);
            item.transform.SetParent(_objArtefactContainer.transform);
            // The local transform is reset, so pooled items don't keep a stale position, rotation
            // or scale.
            item.transform.localPosition = Vector3.zero;
            item.transform.localRotation = Quaternion.identity;
            item.transform.localScale = Vector3.one;
            item.Clear();
            _artefacts.Add(item);
        }
    }

    /// <summary>
    /// Hides the hero's rune icons; AddRune shows them again one by one.
    /// </summary>
    public void DisableRunes()
    {
        for (int i = 0; i < _runes.Count; i++)
        {
            _runes[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the rune at the index (in the row's artefact line), spawning rune icons as needed.
    /// </summary>
    public void AddRune(string iconPath, Color color, int index)
    {
        // New rune items are spawned until the index exists. With no runes and index 2, three are
        // spawned and only index 2 is activated here.
        while (_runes.Count <= index)
        {
            GUIScoreBoardRuneItemView item = pool.SpawnAndReturnComponent<GUIScoreBoardRuneItemView>("Assets/_DATA/GUI/windows/4_4_ingamestats_screen/ScoreRuneView.prefab", false);
            item.transform.SetParent(_objArtefactContainer.transform);
            item.transform.localScale = Vector3.one;
            _runes.Add(item);
        }
        _runes[index].gameObject.SetActive(true);
        _runes[index].Setup(iconPath, color);
    }

    public int GetFilledArtefactSlotCount()
    {
        int count = 0;
        int allCount = _artefacts.Count;

        for (int i = 0; i < allCount; i++)
        {
            // Counts the slots that are not empty.
            count += _artefacts[i].IsSlotEmpty ? 0 : 1;
        }

        return count;
    }

    public bool IsArtefactEmpty(int index)
    {
        // An index past the end of the list reports false, meaning not empty.
        bool isEmpty = false;

        if (_artefacts.Count > index)
        {
            isEmpty = _artefacts[index].IsSlotEmpty;
        }

        return isEmpty;
    }

    public void SetEmptyArtefactsColor(Color emptyColor)
    {
        int currentCount = _artefacts.Count;

        for (int i = 0; i < currentCount; i++)
        {
            _artefacts[i].SetEmptyColor(emptyColor);
        }
    }

    public void SetUserDead(bool isDead)
    {
        if (isDead)
        {
            // A dead player's icon is tinted with DeadColor and the revive timer label is shown.
            _icon.color = DeadColor;
        }
        else
        {
            _icon.color = Color.white;
            // Resetting the cached time makes the next SetRevieveTime write its text even if the
            // value repeats.
            _revieveTime = 0;
        }

        if (_deathTimer.gameObject.activeSelf != isDead)
        {
            _deathTimer.gameObject.SetActive(isDead);
        }
    }

    public void SetRevieveTime(int revieveTime)
    {
        // The label only changes when the number differs from the cached one.
        if (_revieveTime != revieveTime)
        {
            _deathTimer.text = revieveTime.ToString();
            _revieveTime = revieveTime;
        }
    }

    /// <summary>
    /// Blanks each artefact item and returns it to the pool, then empties the list. A later
    /// ClearArtefacts then spawns five new slots.
    /// </summary>
    private void RemoveArtefacts()
    {
        int currentCount = _artefacts.Count;

        for (int i = 0; i < currentCount; i++)
        {
            _artefacts[i].Clear();
            GameObjectsPool.SafeDespawn(_artefacts[i].gameObject);
        }

        _artefacts.Clear();
    }
}
