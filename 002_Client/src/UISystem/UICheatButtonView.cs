/*
 * A fast-cheat button of the cheat console: it holds one command, or several that it goes
 * through one per click (an on/off pair). Its own click handler (added before the console's)
 * picks the command of this click, which Value then gives. The console lays the buttons out in a
 * row by their layout element's width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    [RequireComponent(typeof(LayoutElement))]
    public class UICheatButtonView : UIButtonView
    {
        private string[] _values = new string[0];
        private int _next;
        private string _value = string.Empty;

        public string ButtonText
        {
            get { return Label.text; }
            set { Label.text = value; }
        }

        public string Value
        {
            get { return _value; }
        }

        public void InitValues(string[] values)
        {
            _values = values ?? new string[0];
            _next = 0;
            _value = _values.Length > 0 ? _values[0] : string.Empty;
        }

        public void OnClick(View button)
        {
            if (_values.Length > 0)
            {
                _value = _values[_next];
                _next = (_next + 1) % _values.Length;
            }
        }
    }
}
