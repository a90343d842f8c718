using System;

/*
 * Time span helpers.
 */
public static class TimeHelper
{
	/// <summary>
	/// Seconds that the span from start to end shares with the span from rangeStart to rangeEnd,
	/// 0 when they do not overlap (for example the part of a harvest period that a boost covered).
	/// </summary>
	public static double InclusiveSeconds(DateTime start, DateTime end, DateTime rangeStart, DateTime rangeEnd)
	{
		DateTime overlapStart = start > rangeStart ? start : rangeStart;
		DateTime overlapEnd = end < rangeEnd ? end : rangeEnd;

		if (overlapEnd <= overlapStart)
		{
			return 0.0;
		}

		return (overlapEnd - overlapStart).TotalSeconds;
	}
}
