using UISystem;
using UnityEngine;
using Client;
using Client.FbAuth;
using Client.Lang;
using Client.Serverlist;
using Client.Shops;
using Client.Sound;
using ClientDLL;
using ClientDLL.Shop;
using Facebook.Unity;
using static Log;
using Services.PushNotifications;
using Services.PushNotifications.Local;
using Shared;
using Shared.Meta;
using Shared.Protocol;
using Shared.Protocol.GetStuff;
using Shared.Protocol.MetaOp;
using Shared.Protocol.Shop.V2;
using Shared.Protocol.UberstrikeGroup;
using Shopping.Enums;
using ShopSystem.ShopBaseData;
using Utils;
using ClientMetaStorage;
using Shared.Protocol.PlayerContext;
using Shared.Protocol.Shop;
using ShopPanelType = Client.ShopPanelType;
using Os = Shared.Os;
using Client.Identity;

namespace Client
{
    /// <summary>
    /// MonoBehaviour attached to the lobby scene. Unity matches the component by this class name,
    /// so renaming it breaks the scene reference.
    /// </summary>
    public class LobbySceneManager : MonoBehaviour
    {
	}
}
