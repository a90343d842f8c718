/*
 * Times a per-step loop of enum comparisons across three parallel 80-entry arrays. Start fills the
 * arrays, and FixedUpdate scans them 1000 times per fixed step.
 */
using UnityEngine;

public class SpriteOptimizationTest : MonoBehaviour
{
	private string[] testStrings;

	private Sprite3dAnimated.AnimationPrefixPart[] animationPrefixParts;

	private Sprite3dAnimated.AnimationLevelPart[] animationLevelParts;

	private PeopleController.Direction[] animationDirections;

	void Start()
	{
		testStrings = new string[80];
		for(int i = 0; i < testStrings.Length; i++)
		{
			testStrings[i] = "ABCDEFabcdefg_level1_123_N_" + i;
		}

		animationPrefixParts = new Sprite3dAnimated.AnimationPrefixPart[80];
		// Every entry except index 79 gets the same value, and the last entry differs. The two
		// arrays below follow the same pattern.
		for(int i = 0; i < animationPrefixParts.Length - 1; i++)
		{
			animationPrefixParts[i] = Sprite3dAnimated.AnimationPrefixPart.Idle;
		}
		animationPrefixParts[animationPrefixParts.Length - 1] = Sprite3dAnimated.AnimationPrefixPart.Shoot;

		animationLevelParts = new Sprite3dAnimated.AnimationLevelPart[80];
		for(int i = 0; i < animationLevelParts.Length - 1; i++)
		{
			animationLevelParts[i] = Sprite3dAnimated.AnimationLevelPart.Level5;
		}
		animationLevelParts[animationLevelParts.Length - 1] = Sprite3dAnimated.AnimationLevelPart.Level1;

		animationDirections = new PeopleController.Direction[80];
		for(int i = 0; i < animationDirections.Length - 1; i++)
		{
			animationDirections[i] = PeopleController.Direction.ENE;
		}
		animationDirections[animationDirections.Length - 1] = PeopleController.Direction.N;
	}
	
	void FixedUpdate()
	{
		for(int k = 0; k < 1000; k++)
		{
			for(int i = 0; i < animationPrefixParts.Length; i++)
			{
				// Checked case by case, this condition never holds. Indices 0 to 78 pass the Idle
				// and Level5 tests but fail because their direction is ENE. Index 79 fails at once
				// on Shoot. That makes 80,000 checks per step.
				if(animationPrefixParts[i] == Sprite3dAnimated.AnimationPrefixPart.Idle && animationLevelParts[i] == Sprite3dAnimated.AnimationLevelPart.Level5 && animationDirections[i] == PeopleController.Direction.N)
				{
					continue;
				}
			}
		}
	}
}
