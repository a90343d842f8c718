/*
 * Computes an attacker's rank change from the Elo expected score of attacker against defender and
 * the fraction of buildings damaged. Below half damage the attacker loses a share of the largest
 * possible loss; from half upward the attacker gains a share of the largest possible gain. It also
 * combines member ranks into a single alliance rank.
 */
using System;
using System.Collections.Generic;

public class EloRanking
{
	/// <summary>
	/// The Elo factor: the largest move is 32 times the gap between the actual and the expected
	/// score.
	/// </summary>
	private static int rankChangeLimiter = 32;
	/// <summary>
	/// Even a loss at nearly 50% damage costs at least 20% of the largest loss; the win minimum
	/// works the same way.
	/// </summary>
	private static float minimumLosePercent = 0.2f;
	private static float minimumWinPercent = 0.2f;

	public static int GetAttackerRankChange(int attackerRank, int defenderRank, float damagePercentageToBuildings)
	{
		// limit value just in case a building location is outside of base
		if (damagePercentageToBuildings < 0) {
			damagePercentageToBuildings = 0;
		}

		if (damagePercentageToBuildings > 1) {
			damagePercentageToBuildings = 1;
		}

		int rankChange = 0;

		// With both ranks at 1000 the largest loss is 984 - 1000 = -16. At 25% damage the factor
		// is 0.5 and customFactor is 0.8*0.5+0.2 = 0.6, so -9.6 floors to -10. Since the largest
		// loss is at most -1 and customFactor is at least 0.2, this branch always loses at least
		// one rank.
		if (damagePercentageToBuildings < 0.5f) {

			int maxNewRank = GetAttackerRankAfterMaxLose(attackerRank, defenderRank);

			int maxPotentialChange = maxNewRank - attackerRank;
			float factor = (0.5f - damagePercentageToBuildings) * 2f;
			float customFactor = (1 - minimumLosePercent) * factor + minimumLosePercent;

			float scaledFinalChange = maxPotentialChange * customFactor;

			rankChange = Convert.ToInt32(Math.Floor(scaledFinalChange));
		} else {

			// is inside more than 50 percent of undestroyed building locations

			int maxNewRank = GetAttackerRankAfterMaxWin(attackerRank, defenderRank);

			int maxPotentialChange = maxNewRank - attackerRank;

			// The fraction is replaced by whatever
			// GVar.Instance.TurnDestroyPercentageToBulletsClampedPercentage returns, and the win
			// share is scaled from that value.
			damagePercentageToBuildings = GVar.Instance.TurnDestroyPercentageToBulletsClampedPercentage(damagePercentageToBuildings);

			float factor = (damagePercentageToBuildings - 0.5f) * 2f;
			float customFactor = (1 - minimumWinPercent) * factor + minimumWinPercent;

			float scaledFinalChange = maxPotentialChange * customFactor;

			// Ceiling rounds a gain up, just as Floor pushes a loss further down, so fractional
			// changes always move the rank the larger amount.
			rankChange = Convert.ToInt32(Math.Ceiling(scaledFinalChange));
		}

		return rankChange;
	}

	public static int GetAttackerRankAfterMaxWin(int attackerRank, int defenderRank)
	{
		float ea = GetEaParameter(attackerRank,defenderRank);
		// With equal ranks of 1000, ea is 0.5 and this gives ceil(1000 + 16) = 1016. When the
		// attacker is far above the defender, ea can round to 1 in float and the formula returns
		// the rank unchanged; the guard then adds one.
		int newRank = Convert.ToInt32(Math.Ceiling(attackerRank + rankChangeLimiter * (1 - ea)));

		// minimum difference of 1 rank
		if (newRank <= attackerRank) {
			newRank = attackerRank + 1;
		}

		return newRank;
	}

	public static int GetAttackerRankAfterMaxLose(int attackerRank, int defenderRank)
	{
		float ea = GetEaParameter(attackerRank,defenderRank);

		// With equal ranks of 1000 this is floor(1000 - 16) = 984.
		int newRank = Convert.ToInt32(Math.Floor(attackerRank + rankChangeLimiter * (0 - ea)));
		
		// minimum difference of 1 rank
		if (newRank >= attackerRank) {
			newRank = attackerRank - 1;
		}
		
		return newRank;
	}

	/// <summary>
	/// Elo expected score 1 / (1 + 10^((defender - attacker) / 400)): 0.5 for equal ranks and about
	/// 0.91 when the attacker is 400 higher.
	/// </summary>
	private static float GetEaParameter(int attackerRank, int defenderRank)
	{
		double ra = Math.Pow(10.0, attackerRank/400.0f);
		double rb = Math.Pow(10.0, defenderRank/400.0f);
		double ea = ra/(ra+rb);
		return Convert.ToSingle (ea);
	}

	/// <summary>
	/// Defender's expected score; together with the attacker's it adds up to 1.
	/// </summary>
	private static float GetEbParameter(int attackerRank, int defenderRank)
	{
		double ra = Math.Pow(10.0, attackerRank/400.0f);
		double rb = Math.Pow(10.0, defenderRank/400.0f);
		double eb = rb/(ra+rb);
		return Convert.ToSingle (eb);
	}

	public static int CalculateAllianceRank(List<int> ranks)
	{
		// Sorts and reverses the caller's own list in place, so the caller sees it in descending
		// order afterwards.
		ranks.Sort();

		// biggest is last in list so revert
		ranks.Reverse();

		float allianceRank = 0.0f;

		// Weights by position: the top 10 count 0.5, the next 10 count 0.25, then 0.15 and 0.066,
		// and 0.032 from the 41st on. For example, 1000 and 800 give 0.5*1800 = 900. An empty list
		// gives 0.
		for (int i = 0; i < ranks.Count; i++) {
			if (i < 10) {
				allianceRank += 0.5f * ranks [i];
			} else if (i < 20) {
				allianceRank += 0.25f * ranks [i];
			} else if (i < 30) {
				allianceRank += 0.15f * ranks [i];
			} else if (i < 40) {
				allianceRank += 0.066f * ranks [i];
			} else {
				allianceRank += 0.032f * ranks [i];
			}
		}

		return (int)Math.Floor(allianceRank);
	}
}
