/*
 * Runs an in-battle debug console: typed or preset cheat command strings go to a caller-supplied
 * delegate, and the server's answer is shown with SetCheatResult. SubscribeCheatPanelButtons must
 * run first. It builds the fast-cheat buttons once from a fixed table, attaches every handler and
 * sets each toggle from the stored settings in Director.Instance.GameConfig.
 * UnsubscribeCheatPanelButtons detaches those handlers again. Toggles write their values back into
 * that config. The time slider changes Unity's global Time.timeScale and Time.fixedDeltaTime, and
 * OnDestroy puts both back to 1 and 0.025.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Client.Core;
using I2.Loc;
using Shared.Battle.Blueprints;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

#endregion

/// <summary>
/// Экран консоли для ввода чит-команд
/// </summary>
public class BattleCheatsView : MonoBehaviour
{
    #region Feilds

    /// <summary>
    /// Raised by logStatistics with the LogStatisticsToggle state; nothing happens when no listener
    /// is attached.
    /// </summary>
    public System.Action<bool> OnLogStatistics;
    /// <summary>
    /// Кнопка закрытия оконка
    /// </summary>
    public Button CloseCheatView;
    /// <summary>
    /// Its Toggled event is routed to logStatistics, which forwards the value to OnLogStatistics.
    /// </summary>
    public UIToggleView LogStatisticsToggle;

    [Header("Input")]
    /// <summary>
    /// Поле ввода команд
    /// </summary>
    public UIInputFieldView InFldCheat;

    /// <summary>
    /// Кнопка отправки выделенной командны
    /// </summary>
    public UIButtonView BtnSendCheat;

    /// <summary>
    /// Текстовое поле отображения результата отправки команды
    /// </summary>
    public TextMeshProUGUI LblConsoleCommandResult;

    [Header("Fast cheats")]
    public UILayoutGroupView FastCheatsPanel;
    public UICheatButtonView TemplateButton;
    /// <summary>
    /// Set once InitCheatButtons has run, so the buttons are built only once.
    /// UnsubscribeCheatPanelButtons also checks it to tell whether Subscribe ever ran.
    /// </summary>
    private bool _isCheatButtonsCreated = false;
    /// <summary>
    /// Holds TemplateButton itself plus its clones, one per entry of _fastCheatsData, in the order
    /// that dictionary enumerates.
    /// </summary>
    private List<UICheatButtonView> _cheatButtons = new List<UICheatButtonView>();

    /// <summary>
    /// Each key becomes a button label, and its string array is handed to that button's InitValues.
    /// The "on/off" entries carry two commands; the others carry one. Whatever the button exposes
    /// as Value is what OnFastCheatClick sends.
    /// </summary>
    private readonly Dictionary<string, string[]> _fastCheatsData = new Dictionary<string, string[]>
    {
        { "KillAllUnits", new [] {"/cmd killallunits"} },
        { "RespawnMe", new [] {"/cmd respawn self"} },
        { "Subscribe", new [] {"/cmd subscribe"} },
        { "UnSubscribe", new [] {"/cmd unsubscribe"} },
        { "ResetDPS", new [] {"/cmd resetdps"} },
        { "Hero AI on/off", new [] {"/cmd stopai true hero", "/cmd stopai false hero"} },
        { "Creep AI on/off", new [] {"/cmd stopai true minion", "/cmd stopai false minion"} },
        { "Victory", new [] {"/cmd finishbattle self"} },
        { "Defeat", new [] {"/cmd finishbattle enemy"} },
        { "KillSelf", new [] {"/cmd killentity self"} },
        { "ToggleBlockCD", new[] {"/cmd toggle_block_cd"}}
    };

    [Header("Time slider")]
    public Slider TimeSpeedSlider;

    [Header("Random toggles")]
    /// <summary>
    /// Тогл вывода показателей урона за секунду
    /// </summary>
    public UIToggleView TglShowPlayerDebugInfo;

    public UIToggleView TglShowUnitGizmos;

    /// <summary>
    /// Вывод ID юнита рядом с моделью 
    /// </summary>
    public UIToggleView TglEnableId;

    /// <summary>
    /// Адрес коллбека на изменение введенного текста команды
    /// </summary>
    public ValueChangedDelegate<string> CheatEnterDelegate;

    /// <summary>
    /// Set by SubscribeCheatPanelButtons and cleared by UnsubscribeCheatPanelButtons; only
    /// OnDisableDebugChanged invokes it.
    /// </summary>
    public ValueChangedDelegate<bool> DisableDebugUIDelegate;

    /// <summary>
    /// Тогл вывода FX
    /// </summary>
    public UIToggleView TglEnableFX;

    public UIToggleView TglDisableDebug;

    #endregion

    #region Public

    /// <summary>
    /// Подписка на колбеки кнопок интерфейса
    /// </summary>
    /// <param name="cheatDelegate">Адрес метода вызываемого при отправке команды на сервер</param>
    public void SubscribeCheatPanelButtons(ValueChangedDelegate<string> cheatDelegate, ValueChangedDelegate<bool> disableDebug, bool isSync)
    {
        // Buttons are created lazily on the first subscription, because InitCheatButtons has no
        // other caller.
        if (!_isCheatButtonsCreated)
        {
            InitCheatButtons();
        }

        CheatEnterDelegate = cheatDelegate;
        DisableDebugUIDelegate = disableDebug;
        // Each call adds one handler per button. UnsubscribeCheatPanelButtons removes one per
        // button, so calls to the two methods are meant to come in pairs.
        for (int i = 0; i < _cheatButtons.Count; i++)
        {
            _cheatButtons[i].Command.Clicked += OnFastCheatClick;
        }

        BtnSendCheat.Command.Clicked += OnSendCheatClicked;
        // The slider listener is only added when isSync is false, but UnsubscribeCheatPanelButtons
        // clears slider listeners in either case.
        if (!isSync)
        {
            InitTimeSpeedSlider();
        }

        TglShowPlayerDebugInfo.Command().Toggled += OnEnableDpsChanged;
        // Each toggle gets its handler first and then its initial state from the stored setting,
        // so the panel opens showing the current config.
        TglShowPlayerDebugInfo.IsSelected = Director.Instance.GameConfig.GameSettings.ShowPlayerDebugInfo.Get();

        TglShowUnitGizmos.Command().Toggled += OnShowUnitGizmosChanged;
        TglShowUnitGizmos.IsSelected = Director.Instance.GameConfig.ShowUnitGizmos.Get();

        TglEnableId.Command().Toggled += OnEnableIdChanged;
        TglEnableId.IsSelected = Director.Instance.GameConfig.GameSettings.ShowUnitsIds.Get();

        TglEnableFX.Command().Toggled += OnEnableFXChanged;
        TglEnableFX.IsSelected = Director.Instance.GameConfig.GameSettings.FXEnabled.Get();

        TglDisableDebug.Command().Toggled += OnDisableDebugChanged;
        TglDisableDebug.IsSelected = Director.Instance.GameConfig.IsDisableDebugInterface.Get();
        LogStatisticsToggle.Command().Toggled += logStatistics;
    }

    /// <summary>
    /// Отписка от колбеков кнопок интерфейса
    /// </summary>
    public void UnsubscribeCheatPanelButtons()
    {
        // Returns before detaching anything if SubscribeCheatPanelButtons never ran, since only
        // that method sets the flag.
        if (!_isCheatButtonsCreated)
        {
            return;
        }

        for (int i = 0; i < _cheatButtons.Count; i++)
        {
            _cheatButtons[i].Command.Clicked -= OnFastCheatClick;
        }

        BtnSendCheat.Command.Clicked -= OnSendCheatClicked;

        CheatEnterDelegate = null;
        DisableDebugUIDelegate = null;

        // RemoveAllListeners is needed because InitTimeSpeedSlider registers an anonymous lambda
        // that can't be removed by reference.
        TimeSpeedSlider.onValueChanged.RemoveAllListeners();
        TglShowPlayerDebugInfo.Command().Toggled -= OnEnableDpsChanged;
        TglShowUnitGizmos.Command().Toggled -= OnShowUnitGizmosChanged;
        TglEnableId.Command().Toggled -= OnEnableIdChanged;
        TglEnableFX.Command().Toggled -= OnEnableFXChanged;
        TglDisableDebug.Command().Toggled -= OnDisableDebugChanged;
        LogStatisticsToggle.Command().Toggled -= logStatistics;
    }

    /// <summary>
    /// Установка параметров окна при получении ответа сервера на чит-команду
    /// </summary>
    /// <param name="cheat">Текст чит-команды</param>
    /// <param name="status">Статус обработки команды</param>
    public void SetCheatResult(string cheat, CheatResponce.CHEAT_EXECUTION_STATUS status)
    {
        // The result label may be hidden initially; it is activated on the first result or the
        // first send.
        if (!LblConsoleCommandResult.gameObject.activeSelf)
        {
            LblConsoleCommandResult.gameObject.SetActive(true);
        }

        // For cheat "/cmd resetdps", the label reads "/CMD RESETDPS: RESULT:  " followed by the
        // upper-cased enum name of status.
        string result = string.Format("{0}: result:  {1}", cheat, status);
        LblConsoleCommandResult.text = result.ToUpper();
    }
    #endregion

    #region Private

    /// <summary>
    /// Подписка на события при активации объекта сцены
    /// </summary>
    private void OnEnable()
    {
        // Added on every enable and removed in OnCloseCheatPanel before the object deactivates, so
        // reopening the panel does not stack listeners.
        CloseCheatView.onClick.AddListener(OnCloseCheatPanel);
    }

    private void InitCheatButtons()
    {
        if (_isCheatButtonsCreated)
        {
            return;
        }

        _isCheatButtonsCreated = true;

        int cheatIndex = 0;
        foreach (KeyValuePair<string, string[]> cheat in _fastCheatsData)
        {
            UICheatButtonView controller = null;
            // The first table entry reuses the scene's TemplateButton itself. Every later entry
            // clones it and parents the clone under FastCheatsPanel.
            if (cheatIndex == 0)
            {
                controller = TemplateButton;
            }
            else
            {
                controller = GameObject.Instantiate(TemplateButton);
                FastCheatsPanel.AddChild(controller.transform);
            }

            controller.ButtonText = cheat.Key;
            controller.InitValues(cheat.Value);
            // The button's own OnClick handler is wired here, once. OnFastCheatClick is attached
            // separately by SubscribeCheatPanelButtons.
            controller.Command.Clicked += controller.OnClick;
            _cheatButtons.Add(controller);
            cheatIndex++;
        }

        RectTransform rect = FastCheatsPanel.transform as RectTransform;
        // The panel is sized to fit every button. With the eleven table entries and a template
        // LayoutElement minWidth of 100, the width becomes 1100 while the height is kept.
        rect.sizeDelta = new Vector2(cheatIndex * TemplateButton.GetComponent<LayoutElement>().minWidth, rect.sizeDelta.y);
    }

    /// <summary>
    /// Обработка времени отправки запроса на сервер по нажатию кнопки отправки
    /// </summary>
    /// <param name="button">Адрес кнопки</param>
    private void OnSendCheatClicked(View button)
    {
        if (!LblConsoleCommandResult.gameObject.activeSelf)
        {
            LblConsoleCommandResult.gameObject.SetActive(true);
        }

        if (CheatEnterDelegate != null)
        {
            // Sends the raw input text, which may be empty; nothing is sent when no delegate is
            // set.
            CheatEnterDelegate.Invoke(InFldCheat.Text);
        }
    }

    private void OnFastCheatClick(UISystem.View button)
    {
        // The cast relies on every fast-cheat button being a UICheatButtonView, which holds
        // because only InitCheatButtons creates them.
        string cheat = (button as UICheatButtonView).Value;
        if (CheatEnterDelegate != null)
        {
            CheatEnterDelegate.Invoke(cheat);
        }
    }

    private void InitTimeSpeedSlider()
    {
        TimeSpeedSlider.value = Time.timeScale;
        // The lambda ignores the float it receives and reads TimeSpeedSlider.value inside the
        // handler.
        TimeSpeedSlider.onValueChanged.AddListener(f => OnChangeSpeedSliderValueChanged());
    }

    /// <summary>
    /// Snaps Time.fixedDeltaTime to the nearest of four fixed steps, using a target of 0.00025
    /// times the speed in whole percent. Slider 1.0 gives 100, target 0.025, step 0.025. Slider 0.5
    /// gives 50, target 0.0125, and step 0.01 (distance 0.0025 versus 0.0075 for 0.02). Anything at
    /// or above 1.0 lands on 0.025.
    /// </summary>
    private void OnChangeSpeedSliderValueChanged()
    {
        float[]fixedDeltaTimeValues = { 0.005f, 0.01f, 0.02f, 0.025f };

        Time.timeScale = TimeSpeedSlider.value;
        // The cast truncates, so a scale of 0.999 counts as 99.
        int speedMultiplier = (int)(Time.timeScale * 100);
        float untrustedValue = 0.00025f * speedMultiplier;

        // OrderBy is a stable sort, so when two steps are equally close the earlier one in the
        // array wins.
        Time.fixedDeltaTime = fixedDeltaTimeValues.OrderBy(x=> Math.Abs(x - untrustedValue)).First();
    }

    private void OnEnableDpsChanged(bool isselected)
    {
        // Uses the same subscribe/unsubscribe command strings as the Subscribe and UnSubscribe
        // fast cheats.
        string cheat = string.Empty;
        if (isselected)
        {
            cheat = "/cmd subscribe";
        }
        else
        {
            cheat = "/cmd unsubscribe";
        }

        if (CheatEnterDelegate != null)
        {
            CheatEnterDelegate.Invoke(cheat);
        }

        // The setting is stored even when no delegate is set and no command was sent.
        Director.Instance.GameConfig.GameSettings.SetIsShowPlayerDebugInfo(isselected);
    }

    private void OnShowUnitGizmosChanged(bool value)
    {
        Director.Instance.GameConfig.SetShowUnitGizmos(value);
    }

    private void OnEnableIdChanged(bool value)
    {
        Director.Instance.GameConfig.GameSettings.SetIsShowUnitsIds(value);
    }

    private void OnEnableFXChanged(bool value)
    {
        Director.Instance.GameConfig.GameSettings.SetFXEnabled(value);
    }

    private void OnDisableDebugChanged(bool isDisable)
    {
        if (DisableDebugUIDelegate != null)
        {
            DisableDebugUIDelegate.Invoke(isDisable);
        }
    }

    /// <summary>
    /// Закрытие панели кнопок читов
    /// </summary>
    private void OnCloseCheatPanel()
    {
        // Removing its own listener balances the AddListener in OnEnable.
        CloseCheatView.onClick.RemoveListener(OnCloseCheatPanel);
        gameObject.SetActive(false);
    }

    private void logStatistics(bool isSelected)
    {
        if (OnLogStatistics != null)
        {
            OnLogStatistics(isSelected);
        }
    }

    private void OnDestroy()
    {
        // Restores the global time settings the slider may have changed; 0.025 is also the step
        // the slider picks at speed 1.
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.025f;
    }
#endregion
}
