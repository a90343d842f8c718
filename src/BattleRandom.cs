/*
 * Wraps System.Random with a stored seed, so passing the value from GetSeed back to the
 * constructor or to Init(int) replays the same sequence of draws. Every Range call also advances a
 * draw counter, which both Init overloads reset to zero.
 */
using System;

/// <summary>
/// Random number generator that can set seed.
/// </summary>
public class BattleRandom {
    public bool useDebug = true;
	private System.Random random;
	private int seed;
    private int index = 0;
	public BattleRandom(int seed)
    {
		Init(seed);
	}

    public static int NewRandomSeed()
    {
        return Guid.NewGuid().GetHashCode();
    }

    public void Init()
    {
        seed = NewRandomSeed();
        random = new System.Random(seed);
        index = 0;
    }

    public void Init(int seed)
    {
        this.seed = seed;
        random = new System.Random(seed);
        index = 0;
    }

    public int GetSeed()
    {
        return seed;
    }

	public int Range(int min, int max)
    {
        if (random == null)
        {
            Init();
        }
		index++;
        return random.Next(min, max);
	}

    public float Range(float min, float max)
    {
        if (random == null)
        {
            Init();
        }
        index++;
        // Maps NextDouble's [0, 1) onto [min, max). For example, min 2 and max 4 with a draw of
        // 0.25 gives 2.5.
        return (float)(min + (random.NextDouble() * (max - min)));
    }
    
    public int GetIndex()
    {
        return index;
    }

}
