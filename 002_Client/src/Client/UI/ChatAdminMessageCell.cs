/*
 * Scroll cell showing an admin notice, whose MessageText reads and writes its UI Text label
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UISystem;

namespace Client.UI
{
    public class ChatAdminMessageCell : UIScrollViewCell
    {
        [Header("Chat Admin Message Cell")]
        [SerializeField] Text MessageLabel;

        public string MessageText
        {
            get
            {
                return MessageLabel.text;
            }
            set
            {
                MessageLabel.text = value;
            }
        }
    }
}
