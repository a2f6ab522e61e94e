/*
 * Decides whether to ask for a social network connection, asks with a callback, and receives the
 * answer with player info.
 */
using System;
using Client.Auth;

namespace Client.Social
{
    public interface ICheckPlatformSocialNetwork
    {
        bool NeedAskToSocialNetworkConnect { get; }

        void AskUserToConnect(Action callback);
        void OnSocialNetworkAnswer(bool isSuccess, PlayerInfo playerInfo, bool shouldReload);
    }
}
