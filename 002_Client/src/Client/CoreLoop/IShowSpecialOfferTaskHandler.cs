/*
 * Declares a single yes-or-no check, CanShowSpecialOffer, that a handler answers to report whether
 * a special offer may be shown; it takes no arguments, so the implementer must draw on its own
 * state.
 */
using Client.Battle;
using Client.Bot;
using Core.GameLoop.States;
using Log = Client.Utils.Log;
using Shared;
using Client.UI;
using UISystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using IDataProvider = Core.GameLoop.IDataProvider;
using UIProvider = Client.UI.IUIProvider;
using Core.Gameplay.Utils;
using Client.BackEnd.BotLoop;
using Client.Network;
using Core.Gameplay.ClanWar;
using Core.Gameplay.Data;
using Core.Gameplay.Guide;
using Core.Gameplay.MasterData;
using LoginResponse = Shared.Protocol.LoginResponse;
using Services.Debug;
using Services.DeviceInfoSender;
using Services.FileLocator;
using Services.Notification;
using Services.Network;
using Services.Statistic;
using Services.Web;

namespace Client.CoreLoop
{
	public interface IShowSpecialOfferTaskHandler
	{
		bool CanShowSpecialOffer();
	}
}
