/*
 * Finds the parts of a view the tutorial points at, by the names of their objects: the first
 * object of that name below the collector's object (inactive ones included) that has the part
 * asked for.
 */
using System.Collections.Generic;
using Client.UI.PRITANOR.Buttons;
using UnityEngine;

namespace UISystem
{
    public class TutorialObjectCollector : MonoBehaviour
    {
        public UIButtonView GetButtonByName(string name)
        {
            return FindByName<UIButtonView>(name);
        }

        public PRITANORButton GetPritanorButtonByName(string name)
        {
            return FindByName<PRITANORButton>(name);
        }

        /// <summary>
        /// The object itself; additionData narrows nothing yet.
        /// </summary>
        public GameObject GetHolderByName(string name, Dictionary<string, string> additionData)
        {
            Transform holder = FindByName<Transform>(name);
            return holder != null ? holder.gameObject : null;
        }

        private T FindByName<T>(string name) where T : Component
        {
            foreach (T part in GetComponentsInChildren<T>(true))
            {
                if (part.gameObject != gameObject && part.name == name)
                {
                    return part;
                }
            }
            return null;
        }
    }
}
