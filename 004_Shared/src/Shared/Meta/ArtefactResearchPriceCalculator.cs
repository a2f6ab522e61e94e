/*
 * Prices a research speed-up in hard currency from the remaining time and the number of
 * completions so far; free research always costs zero.
 */
using System;

namespace Shared.Meta
{
	using TimeSpan = System.TimeSpan;

	public static class ArtefactResearchPriceCalculator
	{
		public static Currencies Calculate(bool isFree, int countOfCompletes, int addConstant, float mulConstant, float consecutiveOpen, int timeRemaining)
		{
			if (isFree)
				return Currencies.Zero;
			
			var timeInMinutes = TimeSpan.FromSeconds(timeRemaining).TotalMinutes;
			
			// The result is ceil((minutes*mul + add) * (1 + (completes-1)*consecutive)). For
			// example, 600 s with mul 2 and add 5 gives 25, and 3 completes at 0.5 doubles it to
			// 50.
			var price = (int)System.Math.Ceiling((timeInMinutes * mulConstant + addConstant) * (1 + countOfCompletes * consecutiveOpen - consecutiveOpen));

			return new Currencies {HardValue = price};
		}
	}
}
