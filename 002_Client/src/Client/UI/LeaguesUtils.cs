/*
 * Static helpers that turn league and season data into UI text, colors, icons and alert popups for
 * the ranked screens. A player's season stats resolve to a league, which then yields a localized
 * name with a Roman division numeral, a color, icons and percent text. A missing league falls back
 * to defaults such as white, a default prefab path or a no-rank text. GetRulesText fills the
 * localized rules template through Mustache with values computed from the current season, then
 * applies right-to-left fixing when the language needs it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using I2.Loc;
using Shared;
using UnityEngine;
using Client.Utils;
using System.Linq;
using Disposable = System.IDisposable;

namespace Client.UI
{
	public static class LeaguesUtils
	{
		public static readonly Color DEFAULT_LEAGUE_COLOR = Color.white;

		public const string DEFAULT_LEAGUE_ICON_ASSET_PATH = "Assets/_CONTENT/GUI/UI/Shared/SD/gui_icon_league_1.png";
		public const string DEFAULT_LEAGUE_LARGE_ASSET_PATH = "Assets/_DATA/FX/UI_Leagues/UI_Bronze.prefab";
		public const string DEFAULT_MAIN_MENU_RATING_BUTTON_SPRITE_PATH = "";

		#region Name

		/// <summary>
		/// Divisions count down: with DivisionCount 3, localDivisionIndex 0 gives the name plus
		/// III, and index 2 gives I. A single-division league shows only its name.
		/// </summary>
		public static string GetDivisionName(Shared.Leagues.League league, int localDivisionIndex)
		{
			if (league != null)
			{
				if (league.DivisionCount > 1)
				{
					return string.Format("{0} {1}",
						ScriptLocalization.GetUseKeyIfEmpty(league.Name),
						IntToRoman(league.DivisionCount - localDivisionIndex));
				}
				return ScriptLocalization.GetUseKeyIfEmpty(league.Name);
			}
			return ScriptLocalization.ranked.no_rank_text;
		}

		#endregion

		#region Data

		/// <summary>
		/// Returns null with localDivisionIndex 0 unless leagues is live and the stats belong to
		/// the current season, or ignoreSeason is set.
		/// </summary>
		public static Shared.Leagues.League GetLeagueFromSeasonStats(MetaGame.Leagues leagues, Shared.Leagues.ClientPlayerSeasonStats seasonStats, out int localDivisionIndex, bool ignoreSeason = false)
		{
			if (leagues != null && seasonStats != null && leagues.IsLive)
			{
				if (leagues.CurrentSeason.SeasonId == seasonStats.SeasonId || ignoreSeason)
				{
					return leagues.CurrentSeason.FindLeagueByDivisionIndex(seasonStats.DivisionIndex, out localDivisionIndex);
				}
			}

			localDivisionIndex = 0;
			return null;
		}

		public static Shared.Leagues.League GetLeagueFromSeasonStats(MetaGame.Leagues leagues, Shared.Leagues.ClientPlayerSeasonStats seasonStats)
		{
			int unused;
			return GetLeagueFromSeasonStats(leagues, seasonStats, out unused);
		}

		public static string GetLeagueName(Shared.Leagues.League league)
		{
			return league != null ? ScriptLocalization.GetUseKeyIfEmpty(league.Name) : "Unknown";
		}

		/// <summary>
		/// Components are scaled from 0..255 to Unity's 0..1 range, so an R of 255 becomes 1.0.
		/// </summary>
		public static Color GetColor(Shared.Leagues.League league)
		{
			if (league != null)
			{
				var color = league.Color;
				return new Color(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
			}
			return DEFAULT_LEAGUE_COLOR;
		}

		public static Sprite GetIcon(Shared.Leagues.League league)
		{
			// Returns null when there is no league or no icon path.
			string resourcePath = league != null ? league.IconAssetPath : null;
			if (resourcePath != null)
			{
				var sprite = ResourceSystem.Instance.LoadAsset<Sprite>(resourcePath);
				return sprite;
			}
			return null;
		}

		/// <summary>
		/// Falls back to the default prefab when the league has no path or the resource system
		/// reports that the asset does not exist.
		/// </summary>
		public static string GetLargePrefabPath(Shared.Leagues.League league)
		{
			string resourcePath = league != null ? league.LargeAssetPath : null;
			if (resourcePath == null)
			{
				return DEFAULT_LEAGUE_LARGE_ASSET_PATH;
			}
			if (ResourceSystem.Instance.AssetExists(resourcePath))
			{
				return resourcePath;
			}
			return DEFAULT_LEAGUE_LARGE_ASSET_PATH;
		}

		public static int GetMaxStars(Shared.Leagues.League league)
		{
			return league != null ? league.StarsCountMax : 0;
		}

		/// <summary>
		/// Flags are tested in a fixed order and the first match wins, so AccountLevel together
		/// with HeroCount yields the level message. A null season puts 0 into the formatted text.
		/// </summary>
		public static string GetErrorMessageFromAvailability(Shared.Leagues.AvailabilityType availability, Shared.Leagues.Season season)
		{
			Log.d("GetErrorMessageFromAvailability {0} {1}", availability, season);
			if ((availability & Shared.Leagues.AvailabilityType.NotLeaguesEra) != 0 ||
				(availability & Shared.Leagues.AvailabilityType.NoActiveSeason) != 0)
			{
				return ScriptLocalization.ranked.ranked_other_errors_text;
			}
			if ((availability & Shared.Leagues.AvailabilityType.AccountLevel) != 0)
			{
				return StringUtil.SafeFormat(ScriptLocalization.ranked.ranked_wrong_level_text,
					(season != null ? season.MinAccountLevel : 0));
			}
			if ((availability & Shared.Leagues.AvailabilityType.HeroCount) != 0)
			{
				return StringUtil.SafeFormat(ScriptLocalization.ranked.ranked_not_enough_heroes_text,
					(season != null ? season.MinHeroesCount : 0));
			}
			if ((availability & Shared.Leagues.AvailabilityType.KarmaCount) != 0)
			{
				return ScriptLocalization.ranked.not_enough_karma;
			}
			return ScriptLocalization.ranked.ranked_other_errors_text;
		}

		/// <summary>
		/// Returns null when leagues are live and available, so callers show no popup.
		/// </summary>
		public static WidgetAlertPopupController GetNoLeaguesAlert(MetaGame.Leagues leagues = null)
		{
			string warning = null;
			if (leagues == null || !leagues.IsLive)
			{
				warning = GetDisabledErrorMessage();
			}
			else if (!leagues.IsAvailable)
			{
				warning = GetErrorMessageFromAvailability(leagues.CurrentState.Availability,
					leagues.CurrentSeason);
			}
			if (warning != null)
			{
				var popup = WidgetAlertPopupController.CreateWarningAlert(
							ScriptLocalization.ranked.locked_alert_title,
							warning);
				return popup;
			}
			return null;
		}

		public static string GetDisabledErrorMessage()
		{
			return GetErrorMessageFromAvailability(Shared.Leagues.AvailabilityType.NotLeaguesEra, null);
		}

		/// <summary>
		/// The league at index 0 uses different wording; both wordings are formatted with
		/// AbovePlayersPercent.
		/// </summary>
		public static string GetYouAreBetterDescription(Shared.Leagues.League league)
		{
			if (league == null)
			{
				return null;
			}
			if (league.Index == 0)
			{
				return StringUtil.SafeFormat(ScriptLocalization.ranked.rank_players_amount_percent,
					league.AbovePlayersPercent);
			}
			return StringUtil.SafeFormat(ScriptLocalization.ranked.rank_better_players_percent,
				league.AbovePlayersPercent);
		}

		/// <summary>
		/// league must be non-null. Only the icon of the first daily reward item is loaded, looked
		/// up through its item tag.
		/// </summary>
		public static Sprite GetDailyChestIcon(Shared.Leagues.League league, Shared.CommonData.IInventoryDescriptions inventoryDescriptions)
		{
			if (league.DailyReward != null
				&& league.DailyReward.Items != null
				&& 0 < league.DailyReward.Items.Length)
			{
				var item = league.DailyReward.Items[0];
				var itemTag = item.ItemTag;
				return ResourceSystem.Instance.LoadAsset<Sprite>(inventoryDescriptions.GetItemData(itemTag).Icon);
			}
			return null;
		}

		#endregion

		#region Rules

		/// <summary>
		/// Falls back to the raw localized text when leagues are not live, when compilation yields
		/// no generator, or when rendering throws.
		/// </summary>
		public static string GetRulesText(MetaGame.Leagues leagues)
		{
			Log.d("ScriptLocalization.ranked.ranked_rules_text\n{0}", ScriptLocalization.ranked.ranked_rules_text_without_rtl);
			string text = String.Empty;
			if (leagues != null && leagues.IsLive)
			{
				try
				{
					var compiler = new Mustache.FormatCompiler();
					var generator = compiler.Compile(ScriptLocalization.ranked.ranked_rules_text_without_rtl);
					if (generator != null)
					{
						// The handler is attached only around Render, so each missing key is
						// logged and left visible in the output.
						generator.KeyNotFound += GetRulesTextKeyNotFound;
						text = generator.Render(GetRulesTextContextDictionary(leagues));
						generator.KeyNotFound -= GetRulesTextKeyNotFound;
					}
					else
					{
						text = ScriptLocalization.ranked.ranked_rules_text_without_rtl;
					}
				}
				catch (Exception exc)
				{
					Log.e("GetRulesText exception {0}", exc);
					text = ScriptLocalization.ranked.ranked_rules_text_without_rtl;
				}
			}
			else
			{
				text = ScriptLocalization.ranked.ranked_rules_text_without_rtl;
			}

			// Runs on every path, including the fallbacks, and passes the fullscreen description
			// character count.
			if (I2.Loc.LocalizationManager.IsRight2Left)
			{
				text = I2.Loc.LocalizationManager.ApplyRTLfix(text, (int)Constants.FULLSCREEN_DESCRIPTION_CHARACTERS_COUNT);
			}
			return text;
		}

		/// <summary>
		/// Replaces an unknown placeholder with its own key name instead of failing the render.
		/// </summary>
		private static void GetRulesTextKeyNotFound(object sender, Mustache.KeyNotFoundEventArgs e)
		{
			e.Substitute = e.Key;
			e.Handled = true;
			Log.e("Key not found {0}", e.Key);
		}

		/// <summary>
		/// Season duration is shown in 30-day months: StartDate and EndDate are seconds, so a gap
		/// of 90 days gives 3. Each ranks_N_divisions key lists the leagues with exactly N
		/// divisions. The last two keys list the leagues whose DefeatResultType lacks the
		/// StarsCount or the DivisionIndex flag.
		/// </summary>
		private static Dictionary<string, string> GetRulesTextContextDictionary(MetaGame.Leagues leagues)
		{
			return new Dictionary<string, string>
			{
				{"rank_season_duration", Mathf.RoundToInt((float)TimeSpan.FromSeconds(leagues.CurrentSeason.EndDate - leagues.CurrentSeason.StartDate).TotalDays / 30).ToString()},
				{"rank_needed_level", leagues.CurrentSeason.MinAccountLevel.ToString()},
				{"rank_needed_heroes", leagues.CurrentSeason.MinHeroesCount.ToString()},
				{"ranks_in_season", leagues.CurrentSeason.Leagues.Length.ToString()},
				{"ranks_in_season_list", LeaguesAsString(leagues.CurrentSeason.Leagues)},
				{"ranks_1_divisions", LeaguesAsString(Array.FindAll(leagues.CurrentSeason.Leagues, (league) => (league.DivisionCount == 1)))},
				{"ranks_2_divisions", LeaguesAsString(Array.FindAll(leagues.CurrentSeason.Leagues, (league) => (league.DivisionCount == 2)))},
				{"ranks_3_divisions", LeaguesAsString(Array.FindAll(leagues.CurrentSeason.Leagues, (league) => (league.DivisionCount == 3)))},
				{"ranks_4_divisions", LeaguesAsString(Array.FindAll(leagues.CurrentSeason.Leagues, (league) => (league.DivisionCount == 4)))},
				{"ranks_5_divisions", LeaguesAsString(Array.FindAll(leagues.CurrentSeason.Leagues, (league) => (league.DivisionCount == 5)))},
				{"ranks_list_stars_not_taken", LeaguesAsString(Array.FindAll(leagues.CurrentSeason.Leagues, (league) => ((league.DefeatResultType & Shared.Leagues.LeagueMatchResultType.StarsCount) == 0)))},
				{"ranks_list_divisions_not_lost", LeaguesAsString(Array.FindAll(leagues.CurrentSeason.Leagues, (league) => ((league.DefeatResultType & Shared.Leagues.LeagueMatchResultType.DivisionIndex) == 0)))},
			};
		}

		/// <summary>
		/// Quotes each localized name and joins the names with commas: two leagues give "A", "B",
		/// or «A», «B» when the current language is Russian. Null or empty input gives an empty
		/// string.
		/// </summary>
		private static string LeaguesAsString(Shared.Leagues.League[] leagues)
		{
			if (leagues == null || leagues.Length == 0)
				return String.Empty;

			var builder = new StringBuilder();
			for (int i = 0; i < leagues.Length; ++i)
			{
				var league = leagues[i];
				var name = ScriptLocalization.GetUseKeyIfEmpty((league.Name));

				builder.Append(I2.Loc.LocalizationManager.CurrentLanguage == "Russian" ? "«" : "\"");
				builder.Append(name);
				builder.Append(I2.Loc.LocalizationManager.CurrentLanguage == "Russian" ? "»" : "\"");
				if (i != leagues.Length - 1)
				{
					builder.Append(", ");
				}
			}
			return builder.ToString();
		}

		#endregion

		public static string IntToRoman(int num)
		{
			return StringUtil.IntToRoman(num);
		}
	}
}
