/*
 * A player's name on the screen (a scoreboard row, a friend): the name with its status sprites,
 * in a colour.
 */
using TMPro;
using UnityEngine;

namespace Client.UI
{
    public class PlayerNameContainer : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _name;

        public void SetName(string name)
        {
            _name.text = name;
        }

        public void SetColor(Color color)
        {
            _name.color = color;
        }
    }
}
