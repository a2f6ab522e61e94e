/*
 * The row of the chat's list that starts a day's messages: the date.
 */
using System;
using TMPro;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public class ChatMessageSeparatorCell : UIScrollViewCell
    {
        [Header("Chat Message Separator Cell")]
        [SerializeField] TextMeshProUGUI _lblDate;

        public void SetDate(DateTime date)
        {
            _lblDate.text = date.ToString("yyyy-MM-dd");
        }
    }
}
