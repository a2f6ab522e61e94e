/*
 * The controller of one window: a plain object that owns the window's View and shows and hides
 * it. The view is made from the prefab at GetPathToView() (by default the window type's prefab,
 * Assets/_DATA/GUI/windows/<type without "GUI_">/<type>.prefab) through the scene's
 * GameObjectsPool, when first needed: when View is first read (so a window can be set up before
 * it shows) or when the window shows. It is placed under GetPreferedViewParent(), else under the
 * layer of the WindowsPool it shows on. ShowWindow and HideWindow run OnWindowWillShow/DidShow
 * and OnWindowWillHide/DidHide around showing and hiding the view; hiding also hides the child
 * controllers registered, returns a view it made to the pool (the next show makes one again) and
 * tells the WindowsPool. Windows are normally shown through WindowsPool.ShowWindow, which gives
 * the priority (the drawing order).
 */
using System.Collections.Generic;
using Client;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UISystem
{
    public class BaseWindowController
    {
        private const string WINDOWS_PATH = "Assets/_DATA/GUI/windows/";
        private const string PREFAB_EXTENSION = ".prefab";
        private const string TYPE_PREFIX = "GUI_";

        private View _view;
        // The view was made from the prefab here (not given through View), so hiding returns it.
        private bool _ownsView;
        // The view was returned to the pool: the next show makes one again.
        private bool _viewReleased;
        private bool _isActive;
        private readonly List<BaseWindowController> _childControllers = new List<BaseWindowController>();

        public BaseWindowController(UIData data, Constants.WindowType type)
        {
            Data = data;
            Type = type;
        }

        protected UIData Data { get; private set; }

        public Constants.WindowType Type { get; private set; }

        /// <summary>
        /// A window that covers the whole screen.
        /// </summary>
        public bool IsFullScreen { get; protected set; }

        /// <summary>
        /// The layer of the WindowsPool the window was last shown on.
        /// </summary>
        public Constants.WindowsLayer Layer { get; private set; }

        /// <summary>
        /// The window's view, made from its prefab on first use; null when the prefab does not
        /// load. A view set here is the caller's: hiding the window leaves it in place.
        /// </summary>
        public View View
        {
            get
            {
                if (_view == null && !_viewReleased)
                {
                    LoadView();
                }
                return _view;
            }
            protected set
            {
                _view = value;
                _ownsView = false;
                _viewReleased = false;
            }
        }

        public bool IsActive()
        {
            return _isActive;
        }

        /// <summary>
        /// The window is shown with its view.
        /// </summary>
        protected bool IsViewActive()
        {
            return _isActive && _view != null;
        }

        /// <summary>
        /// Shows the view with the priority (its drawing order); a window whose view does not
        /// load stays hidden.
        /// </summary>
        public virtual void ShowWindow(int priority)
        {
            if (_viewReleased)
            {
                _view = null;
                _viewReleased = false;
            }
            View view = View;
            if (view == null)
            {
                Log.e("{0}: no view to show ({1})", Type, GetPathToView());
                return;
            }
            OnWindowWillShow();
            view.Show(priority);
            _isActive = true;
            OnWindowDidShow();
        }

        public virtual void HideWindow()
        {
            if (!_isActive)
            {
                return;
            }
            // Cleared first, so a hide asked for again while hiding does nothing.
            _isActive = false;

            BaseWindowController[] children = _childControllers.ToArray();
            _childControllers.Clear();
            WindowsPool pool = WindowsPool.Instance;
            foreach (BaseWindowController child in children)
            {
                if (pool != null)
                {
                    pool.HideWindow(child);
                }
                else
                {
                    child.HideWindow();
                }
            }

            OnWindowWillHide();
            if (_view != null)
            {
                _view.Hide();
            }
            OnWindowDidHide();

            if (_ownsView && _view != null)
            {
                _view.DestroyView();
                _viewReleased = true;
            }
            if (pool != null)
            {
                pool.OnWindowHidden(this);
            }
        }

        public virtual void OnWindowWillShow()
        {
        }

        public virtual void OnWindowDidShow()
        {
        }

        public virtual void OnWindowWillHide()
        {
        }

        public virtual void OnWindowDidHide()
        {
        }

        public virtual string GetPathToView()
        {
            string name = Type.ToString();
            string folder = name.StartsWith(TYPE_PREFIX) ? name.Substring(TYPE_PREFIX.Length) : name;
            return WINDOWS_PATH + folder + "/" + name + PREFAB_EXTENSION;
        }

        /// <summary>
        /// Where the view goes; null puts it on the layer of the WindowsPool.
        /// </summary>
        protected virtual GameObject GetPreferedViewParent()
        {
            return null;
        }

        /// <summary>
        /// A button of the view by name, for the tutorial (see View.GetButtonByName).
        /// </summary>
        public virtual UIButtonView GetButtonByName(string name, Dictionary<string, string> additionData)
        {
            View view = View;
            return view != null ? view.GetButtonByName(name, additionData) : null;
        }

        /// <summary>
        /// A window opened from this one: it is hidden when this one hides.
        /// </summary>
        protected void RegisterChildController(BaseWindowController child)
        {
            if (child != null && child != this && !_childControllers.Contains(child))
            {
                _childControllers.Add(child);
            }
        }

        /// <summary>
        /// Puts the view (made when needed) on the pool's layer, unless the window names its own
        /// parent (WindowsPool.ShowWindow calls it before ShowWindow).
        /// </summary>
        internal void AttachToLayer(Constants.WindowsLayer layer, Transform layerRoot)
        {
            Layer = layer;
            if (_viewReleased)
            {
                _view = null;
                _viewReleased = false;
            }
            View view = View;
            if (view != null && _ownsView && GetPreferedViewParent() == null && view.transform.parent != layerRoot)
            {
                view.transform.SetParent(layerRoot, false);
            }
        }

        private void LoadView()
        {
            string path = GetPathToView();
            WindowsPool windowsPool = WindowsPool.Instance;
            Scene scene = windowsPool != null ? windowsPool.gameObject.scene : SceneManager.GetActiveScene();
            GameObject instance = GameObjectsPool.InstanceForScene(scene).Spawn(path);
            if (instance == null)
            {
                return;
            }
            View view = instance.GetComponent<View>();
            if (view == null)
            {
                Log.e("{0}: the prefab {1} has no View", Type, path);
                GameObjectsPool.SafeDespawn(instance);
                return;
            }
            GameObject parent = GetPreferedViewParent();
            if (parent != null)
            {
                instance.transform.SetParent(parent.transform, false);
            }
            else if (windowsPool != null)
            {
                instance.transform.SetParent(windowsPool.GetLayerRoot(Layer), false);
            }
            // Off the screen until the window is shown.
            instance.SetActive(false);
            _view = view;
            _ownsView = true;
            _viewReleased = false;
        }
    }
}
