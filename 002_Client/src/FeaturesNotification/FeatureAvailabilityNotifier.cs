/*
 * The badges of the main menu's features: a user (a window or a slot, IPlayerFeatureUser)
 * registers a listener for a feature and a path in it, hears at once whether the badge is on and
 * again whenever the player's data changes it, until it unregisters. Artefacts paths:
 *   {1}        the translocator has no research running
 *   {2}        the translocator's research is completed
 *   {3}        the collection has a new artefact or one that can be upgraded; {3, 1, id} artefact id
 *              is owned and was never shown; {3, 2, id} artefact id can be upgraded now
 *   {4}        the black market was rerolled since it was last shown
 * What was shown is kept in PlayerPrefs (SetArtefactShown, SetAllArtefactsShown, SetBlackMarketShown).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.CoreLoop;
using Shared.CommonData;
using Shared.Meta;
using Shared.Protocol.PlayerContext;
using UnityEngine;

namespace FeaturesNotification
{
	public interface IPlayerFeatureUser
	{
	}

	public interface IFeatureAvailabilityNotifier : IArtefactsFeatureNotifier
	{
		void RegisterFeatureListener(IPlayerFeatureUser user, Action<bool> listener, FeatureAvailabilityNotifier.Feature feature, int[] path);
		void Unregister(IPlayerFeatureUser user);
	}

	public class FeatureAvailabilityNotifier : IFeatureAvailabilityNotifier
	{
		public enum Feature
		{
			Artefacts,
		}

		private const string SHOWN_ARTEFACTS = "ArtefactsShown";
		private const string SHOWN_BLACK_MARKET = "BlackMarketShown";

		private sealed class Listener
		{
			public IPlayerFeatureUser User;
			public Action<bool> Handler;
			public Feature Feature;
			public int[] Path;
			public bool? Value;
		}

		private readonly IPlayerData mPlayerData;
		private readonly List<Listener> mListeners = new List<Listener>();
		private readonly HashSet<short> mShownArtefacts = new HashSet<short>();

		public FeatureAvailabilityNotifier(IPlayerData playerData)
		{
			mPlayerData = playerData;
			foreach (string id in PlayerPrefs.GetString(SHOWN_ARTEFACTS, string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				mShownArtefacts.Add(short.Parse(id));
			playerData.ArtefactsData.TypedValueChanged += data => Refresh();
			playerData.BlackMarketData.TypedValueChanged += data => Refresh();
			playerData.ArtefactResearch.TypedValueChanged += data => Refresh();
			playerData.CommonData.TypedValueChanged += data => Refresh();
		}

		public void RegisterFeatureListener(IPlayerFeatureUser user, Action<bool> listener, Feature feature, int[] path)
		{
			var entry = new Listener { User = user, Handler = listener, Feature = feature, Path = path };
			mListeners.Add(entry);
			Notify(entry);
		}

		public void Unregister(IPlayerFeatureUser user)
		{
			mListeners.RemoveAll(l => l.User == user);
		}

		public void SetBlackMarketShown()
		{
			IArtefactMarketSlots market = mPlayerData.BlackMarketData.Get();
			PlayerPrefs.SetInt(SHOWN_BLACK_MARKET, market != null ? market.NextRerollTime : 0);
			Refresh();
		}

		public void SetAllArtefactsShown()
		{
			IArtefactsData artefacts = mPlayerData.ArtefactsData.Get();
			if (artefacts != null)
			{
				foreach (IArtefact artefact in artefacts.Artefacts)
					mShownArtefacts.Add(artefact.DescriptionId);
			}
			SaveShown();
		}

		public void SetArtefactShown(short artefactId)
		{
			if (mShownArtefacts.Add(artefactId))
				SaveShown();
		}

		public void SetArtefactsDescriptions(IArtefactsDescriptions artefactsDescriptions)
		{
			Refresh();
		}

		private void SaveShown()
		{
			PlayerPrefs.SetString(SHOWN_ARTEFACTS, string.Join(",", mShownArtefacts.Select(id => id.ToString()).ToArray()));
			Refresh();
		}

		private void Refresh()
		{
			foreach (Listener listener in mListeners.ToArray())
				Notify(listener);
		}

		private void Notify(Listener listener)
		{
			bool value = IsOn(listener.Path);
			if (listener.Value == value)
				return;
			listener.Value = value;
			listener.Handler(value);
		}

		private bool IsOn(int[] path)
		{
			if (path == null || path.Length == 0)
				return false;
			switch (path[0])
			{
				case 1:
				{
					IArtefactResearch research = mPlayerData.ArtefactResearch.Get();
					return research == null || research.Research == null || research.Research.Status == ArtefactResearchStatus.NotActive;
				}
				case 2:
				{
					IArtefactResearch research = mPlayerData.ArtefactResearch.Get();
					return research != null && research.Research != null && research.Research.Status == ArtefactResearchStatus.Completed;
				}
				case 3:
					if (path.Length >= 3)
						return path[1] == 1 ? IsNewArtefact((short)path[2]) : CanUpgrade((short)path[2]);
					return OwnedArtefacts().Any(a => IsNewArtefact(a.DescriptionId) || CanUpgrade(a.DescriptionId));
				case 4:
				{
					IArtefactMarketSlots market = mPlayerData.BlackMarketData.Get();
					return market != null && market.NextRerollTime != PlayerPrefs.GetInt(SHOWN_BLACK_MARKET, 0);
				}
			}
			return false;
		}

		private IEnumerable<IArtefact> OwnedArtefacts()
		{
			IArtefactsData artefacts = mPlayerData.ArtefactsData.Get();
			return artefacts != null ? artefacts.Artefacts : Enumerable.Empty<IArtefact>();
		}

		private bool IsNewArtefact(short artefactId)
		{
			return !mShownArtefacts.Contains(artefactId) && OwnedArtefacts().Any(a => a.DescriptionId == artefactId);
		}

		private bool CanUpgrade(short artefactId)
		{
			IArtefactsData artefacts = mPlayerData.ArtefactsData.Get();
			IArtefact artefact = artefacts != null ? artefacts.GetArtefact(artefactId) : null;
			return artefact != null && artefacts.ArtefactsDescriptions != null
				&& artefacts.CanUpgradeArtefact(artefact, artefact.Level + 1, mPlayerData.CommonData.Get().PlayerLevel);
		}
	}
}
