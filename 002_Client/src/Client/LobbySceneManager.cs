/*
 * Declares LobbySceneManager as a Unity component with no members of its own, so adding it to a
 * scene object adds no behaviour.
 */
using UISystem;
using UnityEngine;
using Client;
using Client.Sound;
using Facebook.Unity;
using static Log;
using Services.PushNotifications;
using Services.PushNotifications.Local;
using Shared;
using Shared.Meta;
using Shared.Protocol;
using Utils;
using Shared.Protocol.PlayerContext;

namespace Client
{
    public class LobbySceneManager : MonoBehaviour
    {
	}
}
