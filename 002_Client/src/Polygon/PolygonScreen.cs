using System;
using System.Collections.Generic;
using Client;
using MobaUI;
using UISystem;
using UnityEngine;
using UnityEngine.UI;
using Visual;

namespace Polygon
{
    /// <summary>
    /// Editor screen that raises UI events to its listener and is updated through the public Init,
    /// Set and Add methods. It holds no model state of its own.
    /// </summary>
    public class PolygonScreen : MonoBehaviour
    {
        #region Hero selection

        [SerializeField]
        SelectPrefabWidget _selectPrefabWidget;

        #endregion

        #region Animations

        [SerializeField]
        ClippedAnimationsWidget _clippedAnimationsWidget;

        [SerializeField]
        DropdownAdapter _animationsDropdown;

        ModelController _subscribedModelController;

        #endregion

        #region Grounds

        [SerializeField]
        DropdownAdapter _groundsDropdown;

        #endregion

        #region Joystick

        [SerializeField]
        DropdownAdapter _joysticksDropdown;

        #endregion

        #region LobbyPrefabs

        [SerializeField]
        DropdownAdapter _lobbyPrefabDropdown;

        #endregion

        #region Models list

        [SerializeField]
        SelectModelWidget _modelsListWidget;

        #endregion

        #region Camera

        [SerializeField]
        CameraModeWidget _cameraModeWidget;

        /// <summary>
        /// Created in Awake rather than serialized. It is shown and hidden through WindowsPool when
        /// free camera mode is toggled.
        /// </summary>
        GUICameraPresetController _cameraPresetController;

        #endregion

        #region Buttons

        [SerializeField]
        Button _returnButton;

        [SerializeField]
        Button _addModelButton;

        [SerializeField]
        Button _removeModelButton;

        [SerializeField]
        Button _clearAllButton;

        [SerializeField]
        Toggle _sceneModeToggle;

        [SerializeField]
        Text _sceneModeText;

        [SerializeField]
        Toggle _animationModeToggle;
        [SerializeField]
        Text _animationModeText;

        #endregion

        #region LobbyRotateWidget

        [SerializeField]
        LobbyRotateWidget _lobbyRotateWidget;

        #endregion

        /// <summary>
        /// Single outlet for every UI action. The args are null for button clicks and the animation
        /// mode toggle, and one of the nested EventArgs types otherwise.
        /// </summary>
        public event Action<Constants.UIEventsTypes, EventArgs> Event;

        /// <summary>
        /// All widget subscriptions are made here, so the serialized widgets must be assigned
        /// before the object wakes.
        /// </summary>
        void Awake()
        {
            _cameraPresetController = new GUICameraPresetController(null, UISystem.Constants.WindowType.CameraPresetWidget);
            _groundsDropdown.OptionSelectedEvent += (ground) =>
            {
                RaiseEvent(Constants.UIEventsTypes.GroundSelected, new StringEventArgs(ground));
            };

            _selectPrefabWidget.OnCancelClicked += () =>
            {
                // Cancel only hides the picker and raises no event.
                _selectPrefabWidget.gameObject.SetActive(false);
            };

            _selectPrefabWidget.OnHeroSelected += (heroName) =>
            {

                // The picker is hidden before the event is raised, so a listener may show it
                // again.
                _selectPrefabWidget.gameObject.SetActive(false);

                RaiseEvent(Constants.UIEventsTypes.InstantiatePrefabAccepted, new StringEventArgs(heroName));
            };

            _animationsDropdown.OptionSelectedEvent += (animationName) =>
            {
                RaiseEvent(Constants.UIEventsTypes.AnimationSelected, new StringEventArgs(animationName));
            };

            _joysticksDropdown.OptionSelectedEvent += (joystickName) =>
            {
                RaiseEvent(Constants.UIEventsTypes.JoystickSelected, new StringEventArgs(joystickName));
            };

            _lobbyPrefabDropdown.OptionSelectedEvent += (prefabName) =>
            {
                RaiseEvent(Constants.UIEventsTypes.LobbyPrefabSelected, new StringEventArgs(prefabName));
            };

            _modelsListWidget.ModelSelectAccepted += (spawnPoint) =>
            {
                RaiseEvent(Constants.UIEventsTypes.ModelSelectAccepted, new IntEventArgs(spawnPoint));
            };

            _returnButton.onClick.AddListener(() =>
            {
                RaiseEvent(Constants.UIEventsTypes.ReturnButtonClicked);
            });

            _addModelButton.onClick.AddListener(() =>
            {
                RaiseEvent(Constants.UIEventsTypes.AddModelClicked);
            });

            _removeModelButton.onClick.AddListener(() =>
            {
                RaiseEvent(Constants.UIEventsTypes.RemoveModelClicked);
            });

            _clearAllButton.onClick.AddListener(() =>
            {
                RaiseEvent(Constants.UIEventsTypes.ClearAllClicked);
            });

            _animationModeToggle.onValueChanged.AddListener((isOn) =>
            {
                // The new toggle value is dropped. Listeners get only AnimationTypeChanged and
                // must track or flip the type themselves.
                RaiseEvent(Constants.UIEventsTypes.AnimationTypeChanged);
            });

            _sceneModeToggle.onValueChanged.AddListener(ChangeModeClicked);
            _cameraModeWidget.SetFreeModeClickedEvent += SetFreeCameraModeClickedEvent;
        }

        /// <summary>
        /// A true arg shows the camera preset window on the Blocker layer. A false arg hides it.
        /// </summary>
        void SetFreeCameraModeClickedEvent(bool arg)
        {
            if (arg)
            {
                WindowsPool.Instance.ShowWindow(_cameraPresetController, UISystem.Constants.WindowsLayer.Blocker);
            }
            else
            {
                WindowsPool.Instance.HideWindow(_cameraPresetController);
            }
        }

        /// <summary>
        /// The toggle's on state means Lobby and its off state means Default. The caption text is
        /// updated before the event is raised.
        /// </summary>
        void ChangeModeClicked(bool isLobbyMode)
        {
            var polygonMode = PolygonMode.Default;
            if (isLobbyMode)
            {
                _sceneModeText.text = "Lobby";
                polygonMode = PolygonMode.Lobby;
            }
            else
            {
                _sceneModeText.text = "Default";
            }

            RaiseEvent(Constants.UIEventsTypes.PolygonModeChanged, new PolygonModeChangedEventArgs(polygonMode));
        }

        public void InitPrefabsList(List<string> prefabList)
        {
            _selectPrefabWidget.Init(prefabList);
        }

        /// <summary>
        /// Fills the dropdown and preselects groundName. The same pattern applies to joysticks and
        /// lobby prefabs below.
        /// </summary>
        public void InitGroundsList(List<string> groundsList, string groundName)
        {
            _groundsDropdown.SetOptionsList(groundsList, groundName);
        }

        public void InitJoysticksList(List<string> joysticksList, string defaultJoystick)
        {
            _joysticksDropdown.SetOptionsList(joysticksList, defaultJoystick);
        }

        public void InitLobbyPrefabsList(List<string> lobbyPrefabsList, string defaultPrefab)
        {
            _lobbyPrefabDropdown.SetOptionsList(lobbyPrefabsList, defaultPrefab);
        }

        public void InitLobbyRotateWidget(Transform target)
        {
            _lobbyRotateWidget.Target = target;
        }

        /// <summary>
        /// Keeps the dropdown in step when a controller changes animation on its own.
        /// </summary>
        void OnAnimationChanged(string obj)
        {
            _animationsDropdown.SetOption(obj);
        }

        /// <summary>
        /// Raising with no subscriber does nothing.
        /// </summary>
        void RaiseEvent(Constants.UIEventsTypes type, EventArgs args = null)
        {
            if (Event != null)
            {
                Event(type, args);
            }
        }

        /// <summary>
        /// A null controller leaves the screen unchanged. Otherwise the options come from the
        /// current animation controller, and both the clipped and blended controllers report their
        /// changes back here.
        /// </summary>
        public void SetModel(ModelController modelController, int currentPoint)
        {
            if (modelController == null)
            {
                return;
            }

            _animationsDropdown.SetOptionsList(modelController.CurrentAnimationController.GetAnimationList(), modelController.CurrentAnimationController.CurrentAnimation);

            _clippedAnimationsWidget.SetController(modelController.ClippedAnimationController);

            if (_subscribedModelController != null)
            {
                _subscribedModelController.ClippedAnimationController.OnAnimationChanged -= OnAnimationChanged;
                _subscribedModelController.BlendedAnimationController.OnAnimationChanged -= OnAnimationChanged;
            }
            _subscribedModelController = modelController;

            modelController.ClippedAnimationController.OnAnimationChanged += OnAnimationChanged;
            modelController.BlendedAnimationController.OnAnimationChanged += OnAnimationChanged;

            _modelsListWidget.SelectModel(currentPoint);
        }

        public void RemoveModel(int currentPoint)
        {
            _modelsListWidget.RemoveExistingHeroName(currentPoint);
        }

        public void AddNewModel(int spawnPointIndex, string modelName)
        {
            _modelsListWidget.AddModelName(spawnPointIndex, modelName);
            _modelsListWidget.SelectModel(spawnPointIndex);
        }

        public void ShowSelectNewModelWidget(bool isShow)
        {
            _selectPrefabWidget.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// Lobby mode hides Add Model and shows the rotate widget. Leaving lobby mode also resets
        /// the rotate target.
        /// </summary>
        public void SetScreenMode(PolygonMode mode)
        {
            _addModelButton.gameObject.SetActive(mode != PolygonMode.Lobby);
            _lobbyRotateWidget.gameObject.SetActive(mode == PolygonMode.Lobby);

            if (mode != PolygonMode.Lobby)
            {
                _lobbyRotateWidget.ResetTarget();
            }
        }

        public void Clear()
        {
            _modelsListWidget.Clear();
            _animationsDropdown.Clear();
        }

        /// <summary>
        /// Only the Blended type shows "Blending". Every other type shows "Clips".
        /// </summary>
        public void SetAnimationType(AnimationType animationType, List<String> animations, String currentAnimation)
        {
            if (animationType == AnimationType.Blended)
            {
                _animationModeText.text = "Blending";
            }
            else
            {
                _animationModeText.text = "Clips";
            }
            
            _animationsDropdown.SetOptionsList(animations, currentAnimation);
        }

        /// <summary>
        /// Value holds the spawn point index from the models list.
        /// </summary>
        public class IntEventArgs : EventArgs
        {
            public IntEventArgs(int value)
            {
                Value = value;
            }

            public int Value { get; private set; }
        };
        public class StringEventArgs : EventArgs
        {
            public StringEventArgs(string value)
            {
                Value = value;
            }

            public string Value { get; private set; }
        };

        public class PolygonModeChangedEventArgs : EventArgs
        {
            public PolygonModeChangedEventArgs(PolygonMode polygonMode)
            {
                Value = polygonMode;
            }

            public PolygonMode Value { get; private set; }
        };
    }
}
