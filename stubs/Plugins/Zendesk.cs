/*
 * Stand-in for the Zendesk (Zopim) chat SDK's Android proxy (com.mail.my.zendesk.ZendeskProxy), not
 * the SDK: a support chat with no agent online, so the visitor's info and the app's pauses go
 * nowhere. Opening the chat shows its messages, so the unread count it then reports to the
 * listening GameObject (OnNewMessageReceived, as the SDK sends it) is 0.
 */
using UnityEngine;
using UnityEngine.StandIn;

namespace Zopim.StandIn
{
    [JavaClass("com.mail.my.zendesk.ZendeskProxy")]
    public sealed class ZendeskProxy
    {
        private string mListener;

        public void InitZopimChat(string appId, string listenerGameObject)
        {
            mListener = listenerGameObject;
        }

        public void OpenZendeskChatActivity()
        {
            if (mListener != null)
                UnityPlayer.UnitySendMessage(mListener, "OnNewMessageReceived", "0");
        }

        public void SetVisitorInfo(string name, string email, string phoneNumber)
        {
        }

        public void OnAppPausedEvent(bool paused)
        {
        }

        public void Dispose()
        {
            mListener = null;
        }
    }
}
