/*
 * Gives every UI panel a shared base for showing, hiding and ordering itself. One stored priority
 * drives the panel's Canvas sorting order, or its sibling index when there is no Canvas, and the
 * priority pushed to every registered effect, so SetPriority keeps the panel and its effects in
 * step. Child panels are shown through AddSubviewWithPriority and tracked in a list. DestroyView
 * uses that list to hide and destroy them recursively before despawning the panel and raising
 * OnObjectDestroy. Tutorial lookups fetch a TutorialObjectCollector from the same object on first
 * use and return null when none is attached.
 */
using System;
using System.Collections.Generic;
using Client;
using UnityEngine;
using Client.UI;
using Client.UI.PRITANOR.Buttons;

namespace UISystem // namespace for UI
{
    ///<summary>Base View class</summary>
    public class View : MonoBehaviour
    {
        [Header("Window size")]
        [Tooltip("Not required parameter, use it if you need to work with window size")]
        public RectTransform ViewBounds;

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        public event Action OnObjectDestroy = () => { };

        private TutorialObjectCollector _tutorialCollector;

        protected Canvas _canvas;

        /// <summary>
        /// Caches the Canvas on first access. When the object has none, GetComponent repeats on
        /// every access and null is returned, which sends SetPriority and Show() down the
        /// sibling-index path.
        /// </summary>
        protected Canvas Canvas 
        {
            get
            {
                if (_canvas == null)
                {
                    _canvas = GetComponent<Canvas>();
                }
                return _canvas;
            }
        }

        [SerializeField]
        protected List<EffectView> _effects = new List<EffectView>();
        protected List<View> _subviews = new List<View>();

        private IViewHolder _holder;

        public IViewHolder Holder
        {   
            get                 
            {                   
                return _holder;
            }
            set
            {
                _holder = value;
            }
        }

        /// <summary>
        /// Last value given to SetPriority, reused by UpdateFxPriority and GetPriority; zero until
        /// SetPriority runs.
        /// </summary>
        private int _priority;

        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        protected virtual void Awake()
        {
            // Editor-only: panels parented directly under an object named RootUIPanel get one
            // ResourceTrackerBehaviour, and the GetComponent check prevents a duplicate when the
            // object already carries one.
            Transform parent = transform.parent;
            if (parent != null && parent.name == "RootUIPanel" 
                && gameObject.GetComponent<ResourceTrackerBehaviour>() == null)
            {
                ResourceTrackerBehaviour resourceTrackerBehaviour = gameObject.AddComponent<ResourceTrackerBehaviour>();
                resourceTrackerBehaviour.Init(null, name);
            }
        }

        public void RegisterNewFX(EffectView view)
        {
            _effects.Add(view);
        }

        public void UnregisterFX(EffectView view)
        {
            _effects.Remove(view);
        }

        public void ClearEffects()
        {
            _effects.Clear();
        }

        /// <summary>
        /// Effects registered after the last SetPriority keep their old order until this runs
        /// again.
        /// </summary>
        public void UpdateFxPriority()
        {
            for (int i = 0; i < _effects.Count; i++)
            {
                _effects[i].SetPriority(_priority);
            }
        }

        [Obsolete("Show() is deprecated, please use AddSubview instead!")]
        public void Show()
        {
            // Reuses the current order as the priority. With a Canvas whose sortingOrder is 5, 5
            // is set again; without a Canvas, the sibling index is reused.
            int priority = Canvas != null ? Canvas.sortingOrder : transform.GetSiblingIndex();
            Show(priority);
        }

        public virtual void Show(int priority)
        {
            SetPriority(priority);
            gameObject.SetActive(true);
        }

        public void AddSubview(View subview, bool changeParent = false)
        {
            // Uses the current child count as the priority, so with 3 children the subview goes to
            // sibling index 3, after the existing ones.
            AddSubviewWithPriority(subview, transform.childCount, changeParent);
        }

        public void AddSubviewWithPriority(View subview,int priority, bool changeParent = false)
        {
            if (subview != null)
            {
                if (changeParent && subview.transform.parent != gameObject)
                {
                    subview.transform.SetParent(gameObject.transform, true);
                }
                // The same number serves as both the sibling index and the draw priority passed to
                // Show.
                subview.gameObject.transform.SetSiblingIndex(priority);
                subview.Show(priority);
                _subviews.Add(subview);
            }
        }

        public void RemoveSubview(View subview)
        {
            if (subview != null)
            {
                subview.Hide();
            }
            _subviews.Remove(subview);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void SetPriority(int priority)
        {
            _priority = priority;
            if (Canvas != null)
            {
                // A nested Canvas needs overrideSorting on to use its own sortingOrder instead of
                // its parent's.
                Canvas.overrideSorting = true;
                Canvas.sortingOrder = _priority;
            }
            else
            {
                transform.SetSiblingIndex(_priority);
            }

            // Runs last so the effects receive the new value.
            UpdateFxPriority();
        }

        public virtual int GetPriority()
        {
            return _priority;
        }

        public void ResetHolder()
        {
            if (_holder != null)
            {
                _holder.Reset();
            }
        }

        public void DestroyView()
        {
            //destroy all subviews        
            for (int i = 0; i < _subviews.Count; i++)
            {
                _subviews[i].Hide();
                _subviews[i].DestroyView();
            }

            // Cleared before despawning so a pooled instance that is reused starts with no stale
            // children.
            _subviews.Clear();
            GameObjectsPool.SafeDespawn(gameObject);
            // Raises OnObjectDestroy through the virtual OnDestroy, so subscribers are told even
            // when despawning returns the object to the pool.
            OnDestroy();
        }

        protected virtual void OnDestroy()
        {
            OnObjectDestroy();
        }

        public virtual UIButtonView GetButtonByName(string name, Dictionary<string, string> additionData)
        {
            UIButtonView result = null;

            // The collector is looked up once and cached. While none is found, the lookup repeats
            // on every call and the result stays null.
            if (_tutorialCollector == null)
            {
                _tutorialCollector = gameObject.GetComponent<TutorialObjectCollector>();
            }

            if (_tutorialCollector != null)
            {
                result = _tutorialCollector.GetButtonByName(name);
            }

            return result;
        }

        public virtual PRITANORButton GetPritanorButtonByName(string name, Dictionary<string, string> additionData)
        {
            PRITANORButton result = null;

            if (_tutorialCollector == null)
            {
                _tutorialCollector = gameObject.GetComponent<TutorialObjectCollector>();
            }

            if (_tutorialCollector != null)
            {
                result = _tutorialCollector.GetPritanorButtonByName(name);
            }

            return result;
        }

        public GameObject GetHolderByName(string name, Dictionary<string, string> additionData)
        {
            GameObject result = null;

            if (_tutorialCollector == null)
            {
                _tutorialCollector = gameObject.GetComponent<TutorialObjectCollector>();
            }
            if (_tutorialCollector != null)
            {
                // Unlike the button lookups, this one passes additionData on to the collector.
                result = _tutorialCollector.GetHolderByName(name, additionData);
            }

            return result;
        }
    }
}  //namespace
