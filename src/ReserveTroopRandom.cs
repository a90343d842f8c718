/*
 * Periodically switches an animated sprite to a randomly chosen numbered variant of its current
 * animation, at slightly randomised intervals.
 */
using UnityEngine;


[AddComponentMenu("Jalvovik/Misc/ReserveTroopRandom")]
public class ReserveTroopRandom : MonoBehaviour
{
	Transform myTransform;
	private Sprite3dAnimated sprite3dAnimated;
	
	float cooldownCounter;
	float cooldown = 2.5f;

	void Awake ()
	{
		myTransform = transform;
		// Each interval is drawn between 2.25 and 2.75 seconds, which also staggers the first
		// switch across instances.
		cooldownCounter = Random.Range(cooldown*0.9f,cooldown*1.1f);
	}
	
	void Start(){
		sprite3dAnimated = myTransform.GetComponent<Sprite3dAnimated>();
	}

	void Update ()
	{
		cooldownCounter -= Time.deltaTime;
		if(cooldownCounter <= 0.0f){
			cooldownCounter = Random.Range(cooldown*0.9f,cooldown*1.1f);
			if(sprite3dAnimated != null){
				string test = sprite3dAnimated.animationPrefix;
				// Only the last underscore-separated part of the prefix is replaced: e.g. a_b_02
				// becomes a_b_03. A prefix with no underscore is replaced entirely by the
				// two-digit number.
				string[] test1 = test.Split('_');
				
				// Int Random.Range excludes its upper bound, so this picks 1 to 4.
				int randomAnimationIndex = Random.Range(1, 5);
				switch(randomAnimationIndex){
					case 1:
						test1[test1.Length - 1] = "01";
						break;
					case 2:
						test1[test1.Length - 1] = "02";
						break;
					case 3:
						test1[test1.Length - 1] = "03";
						break;
					case 4:
						test1[test1.Length - 1] = "04";
						break;
					default:
						test1[test1.Length - 1] = "01";
						break;
				}
				
				test = string.Empty;
				for(int i=0;i<test1.Length-1;i++){
					test += test1[i];
					test += "_";
				}
				sprite3dAnimated.ChangeDictionaryIndex(test + test1[test1.Length - 1], 10, true, 0);
			}
		}
	}
}
