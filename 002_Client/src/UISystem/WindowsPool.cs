/*
 * The windows on the screen. A MonoBehaviour of the UI scene: Instance is the live pool (null
 * when there is none). It holds a root object per layer, children named as the layers (made in
 * Awake when missing), each with a Canvas drawn in layer order. ShowWindow puts a window on a
 * layer above the windows already there (priority: 1000 per layer, plus 10 per window below it
 * on the layer), then tells OnWindowShown and OnWindowInteraction (Open). A window hidden
 * (through HideWindow, by controller or by type, or its own HideWindow) leaves the pool, and
 * OnWindowInteraction (Close) is told. The back key (Escape: the device's back button) raises OnBackAction, then goes to the
 * windows shown before it that handle it (IBackActionHandler), the topmost first, until one uses it.
 */
using System;
using System.Collections.Generic;
using Client;
using UnityEngine;

namespace UISystem
{
    public class WindowsPool : MonoBehaviour
    {
        private const int LAYER_PRIORITY_STEP = 1000;
        private const int WINDOW_PRIORITY_STEP = 10;

        private class ShownWindow
        {
            public BaseWindowController Controller;
            public Constants.WindowsLayer Layer;
            public int Priority;
        }

        [SerializeField]
        private CameraCurtains _cameraCurtains;

        // In the order they were shown.
        private readonly List<ShownWindow> _windows = new List<ShownWindow>();
        private readonly Dictionary<Constants.WindowsLayer, Transform> _layerRoots = new Dictionary<Constants.WindowsLayer, Transform>();

        public static WindowsPool Instance { get; private set; }

        /// <summary>
        /// Start with empty handlers, so raising them needs no null check.
        /// </summary>
        public event Action<Constants.WindowState, Constants.WindowType> OnWindowInteraction = (state, type) => { };
        public event Action<BaseWindowController> OnWindowShown = window => { };
        public event Action OnBackAction = () => { };

        public CameraCurtains CameraCurtains
        {
            get { return _cameraCurtains; }
        }

        private void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Log.e("WindowsPool: a second pool ({0}) is not used", name);
                return;
            }
            Instance = this;
            foreach (Constants.WindowsLayer layer in Enum.GetValues(typeof(Constants.WindowsLayer)))
            {
                GetLayerRoot(layer);
            }
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                BackAction();
            }
        }

        /// <summary>
        /// Shows the window on the layer, over the others there; a window shown on another layer
        /// is hidden first, one already shown on this layer stays as it is.
        /// </summary>
        public void ShowWindow(BaseWindowController controller, Constants.WindowsLayer layer)
        {
            if (controller == null)
            {
                return;
            }
            ShownWindow shown = Find(controller);
            if (shown != null)
            {
                if (shown.Layer == layer && controller.IsActive())
                {
                    return;
                }
                HideWindow(controller);
            }

            int priority = (int)layer * LAYER_PRIORITY_STEP;
            foreach (ShownWindow window in _windows)
            {
                if (window.Layer == layer && window.Priority >= priority)
                {
                    priority = window.Priority + WINDOW_PRIORITY_STEP;
                }
            }

            shown = new ShownWindow { Controller = controller, Layer = layer, Priority = priority };
            _windows.Add(shown);
            controller.AttachToLayer(layer, GetLayerRoot(layer));
            controller.ShowWindow(priority);
            if (!controller.IsActive())
            {
                // The view did not load: the window is not on the screen.
                _windows.Remove(shown);
                return;
            }
            OnWindowShown(controller);
            OnWindowInteraction(Constants.WindowState.Open, controller.Type);
        }

        public void HideWindow(BaseWindowController controller)
        {
            if (controller == null)
            {
                return;
            }
            controller.HideWindow();
            // A window whose HideWindow did not reach the base one still leaves the pool.
            OnWindowHidden(controller);
        }

        /// <summary>
        /// Hides every shown window of the type.
        /// </summary>
        public void HideWindow(Constants.WindowType type)
        {
            foreach (ShownWindow window in _windows.ToArray())
            {
                if (window.Controller.Type == type)
                {
                    HideWindow(window.Controller);
                }
            }
        }

        /// <summary>
        /// The topmost shown window of the type, or null.
        /// </summary>
        public BaseWindowController GetWindowControllerByType(Constants.WindowType type)
        {
            ShownWindow found = null;
            foreach (ShownWindow window in _windows)
            {
                if (window.Controller.Type == type && (found == null || window.Priority >= found.Priority))
                {
                    found = window;
                }
            }
            return found != null ? found.Controller : null;
        }

        public bool IsWindowControllerInPool(BaseWindowController controller)
        {
            return Find(controller) != null;
        }

        /// <summary>
        /// The back key: OnBackAction, then the topmost window that uses it of those shown before the
        /// press (a window an OnBackAction handler shows does not take the same press).
        /// </summary>
        private void BackAction()
        {
            var windows = new List<ShownWindow>(_windows);
            OnBackAction();
            windows.Sort((a, b) => b.Priority.CompareTo(a.Priority));
            foreach (ShownWindow window in windows)
            {
                IBackActionHandler handler = window.Controller as IBackActionHandler;
                if (handler != null && Find(window.Controller) != null && handler.HandleBackAction())
                {
                    return;
                }
            }
        }

        /// <summary>
        /// The root object of the layer, made when missing.
        /// </summary>
        internal Transform GetLayerRoot(Constants.WindowsLayer layer)
        {
            Transform root;
            if (_layerRoots.TryGetValue(layer, out root) && root != null)
            {
                return root;
            }
            string layerName = layer.ToString();
            root = transform.Find(layerName);
            if (root == null)
            {
                var layerObject = new GameObject(layerName);
                layerObject.AddComponent<RectTransform>();
                layerObject.transform.SetParent(transform, false);
                root = layerObject.transform;
            }
            Canvas canvas = root.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = root.gameObject.AddComponent<Canvas>();
            }
            canvas.sortingOrder = (int)layer * LAYER_PRIORITY_STEP;
            _layerRoots[layer] = root;
            return root;
        }

        /// <summary>
        /// The window was hidden: it leaves the pool (BaseWindowController.HideWindow calls it).
        /// </summary>
        internal void OnWindowHidden(BaseWindowController controller)
        {
            ShownWindow shown = Find(controller);
            if (shown == null)
            {
                return;
            }
            _windows.Remove(shown);
            OnWindowInteraction(Constants.WindowState.Close, controller.Type);
        }

        private ShownWindow Find(BaseWindowController controller)
        {
            return _windows.Find(window => window.Controller == controller);
        }
    }
}
