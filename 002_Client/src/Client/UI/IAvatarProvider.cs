/*
 * Delivers an avatar sprite through a callback that also carries its id, and gives a sprite for no
 * avatar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public interface IAvatarProvider
    {
        void GetAvatar(short avatarId, Action<short, Sprite> callback);
        Sprite GetNoneAvatar();
    }
}
