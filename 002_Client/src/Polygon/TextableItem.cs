using UnityEngine;
using UnityEngine.UI;

namespace Polygon
{
    /// <summary>
    /// A list item showing one text (a hero's name in the prefab picker).
    /// </summary>
    public class TextableItem : MonoBehaviour
    {
        [SerializeField]
        Text _text;

        public void Init(string text)
        {
            _text.text = text;
        }
    }
}
