/*
 * Pops a turret up in two scale stages, then removes itself. First the wrapper grows from zero to
 * a squashed-and-stretched scale while the shadow grows from zero to its full size. Then the
 * wrapper settles back to the scale it had when ActivateTurret ran. ActivateTurret shows the parts
 * and records those scales, so it must be called while the wrapper is at its normal scale.
 */
using UnityEngine;

public class TurretArise : MonoBehaviour {

	
	private bool isActive = false;

	private Vector3 startScaleShadow = new Vector3(0, 0, 0);
	private Vector3 startScaleWrapper = new Vector3(0, 0, 0);

	private Vector3 middleScaleShadow;
	private Vector3 middleScaleWrapper;

	private Vector3 endScaleWrapper;
	private Vector3 endScaleShadow;

	private Transform shadow;
	private Transform wrapper;

	private int tweenCounter = 0;

	private float tweenLerpValue = 0;
	/// <summary>
	/// At 5 per second, each stage takes about 0.2 seconds.
	/// </summary>
	private float tweenSpeed = 5;

	void FixedUpdate () 
    {	
		if (isActive) 
        {
			tweenLerpValue += Time.deltaTime * tweenSpeed;

			if (tweenCounter == 0) 
            {
				if (wrapper != null)
                {
					wrapper.localScale = Vector3.Lerp(startScaleWrapper, middleScaleWrapper, tweenLerpValue);
                }
				if (shadow != null)
                {
					shadow.localScale = Vector3.Lerp(startScaleShadow, middleScaleShadow, tweenLerpValue);
                }
			} 
            else 
            {
				if (wrapper != null)
                {
					wrapper.localScale = Vector3.Lerp(middleScaleWrapper, endScaleWrapper, tweenLerpValue);
                }
				if (shadow != null)
                {
					shadow.localScale = Vector3.Lerp(middleScaleShadow, endScaleShadow, tweenLerpValue);
                }
			}

			if (tweenLerpValue >= 1) 
            {
				// The first time progress hits 1 the second stage starts; the second time the
				// animation ends.
				tweenCounter += 1;
				if (tweenCounter > 1)
                {
					if (wrapper != null)
                    {
						wrapper.localScale = endScaleWrapper;
                    }
					if (shadow != null)
                    {
						shadow.localScale = endScaleShadow;
                    }
					// Removing the component after the final scales are set stops FixedUpdate,
					// leaving the turret at its normal size.
					Destroy(GetComponent<TurretArise>());
				}
                else
                {
					tweenLerpValue = 0;
					if (wrapper != null)
                    {
						wrapper.localScale = middleScaleWrapper;
                    }
					if (shadow != null)
                    {
						shadow.localScale = middleScaleShadow;
                    }
				}
			}
		}
	}


	public void ActivateTurret(Transform part_01, Transform part_02, Transform part_03, Transform shadow, Transform ground = null)
    {
		isActive = true;
		this.shadow = shadow;

		if(part_01 != null)
        {
			part_01.gameObject.SetActive(true);
			// The wrapper is part_01's parent. Without part_01 no wrapper is found, and only the
			// shadow animates.
			wrapper = part_01.parent;
			if(wrapper != null)
            {
				// A (1, 1, 1) wrapper passes through (0.8, 1.5, 1) before returning to (1, 1, 1).
				middleScaleWrapper = new Vector3(wrapper.localScale.x*0.8f, wrapper.localScale.y*1.5f, wrapper.localScale.z);
				endScaleWrapper = wrapper.localScale;
			}
		}
		if(part_02 != null)
        {
			part_02.gameObject.SetActive(true);
        }
		if(part_03 != null)
        {
			part_03.gameObject.SetActive(true);
        }
		if(shadow != null)
        {
			shadow.gameObject.SetActive(true);
			// The shadow's middle and end scales are equal, so it grows in the first stage and
			// holds in the second.
			middleScaleShadow = this.shadow.localScale;
			endScaleShadow = this.shadow.localScale;
		}
		if(ground != null)
		{
			ground.gameObject.SetActive(true);
		}
	}
}
