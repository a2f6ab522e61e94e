/*
 * A text field of a view: a View on an object with an InputField; Text is what was typed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    [RequireComponent(typeof(InputField))]
    public class UIInputFieldView : View
    {
        public string Text
        {
            get { return GetComponent<InputField>().text; }
            set { GetComponent<InputField>().text = value; }
        }
    }
}
