/*
 * Declares a single yes-or-no check, CanShowSpecialOffer, that a handler answers to report whether
 * a special offer may be shown; it takes no arguments, so the implementer must draw on its own
 * state.
 */
using Client.Battle;
using Client.Bot;
using Shared;
using Client.UI;
using UISystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Client.Network;
using Services.DeviceInfoSender;
using Services.Network;
using Services.Statistic;

namespace Client.CoreLoop
{
	public interface IShowSpecialOfferTaskHandler
	{
		bool CanShowSpecialOffer();
	}
}
