/*
 * An empty constructor and an empty static ConfigureLibGC, so calling either has no effect.
 */
using UnityEngine;

public class MemoryOptimizer
{
	public MemoryOptimizer()
	{
	}

	public static void ConfigureLibGC()
	{
	}
}
