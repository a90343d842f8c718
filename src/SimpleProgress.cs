/*
 * Drives a three-part progress bar from a start time to an end time, measured against
 * GVar.Instance.timestamp, then hides its object and removes itself.
 */
using UnityEngine;



public class SimpleProgress : MonoBehaviour
{
	private UISprite[] cachedSliderParts;

	private System.DateTime endTime = System.DateTime.MinValue;
	private System.DateTime startTime = System.DateTime.MinValue;
	
	private float timeDifference;
	private int lastSecondValue = -1;
	
	public SimpleProgress ()
	{
	}

	private void Start ()
	{
	}

	private void Update ()
	{
		// Until InitToLifeTime sets the times, both are MinValue and the first Update hides and
		// destroys the component. Equal start and end times also end it at once, so the division
		// below never sees zero.
		if (startTime > GVar.Instance.timestamp) {
			return;
		}
		if (endTime > GVar.Instance.timestamp) {
			// TimeSpan.Seconds is the seconds part (0 to 59), so the bar is redrawn about once per
			// second.
			if((endTime - GVar.Instance.timestamp).Seconds != lastSecondValue){
				lastSecondValue = (endTime - GVar.Instance.timestamp).Seconds;
				UpdateUISlider();
			}
		} else {
			this.gameObject.SetActive(false);
			Destroy(this);
		}
	}

	public void InitToLifeTime (System.DateTime newStartTime, System.DateTime newEndTime)
	{
		startTime = newStartTime;
		endTime = newEndTime;
		
		timeDifference = (float)(newEndTime - newStartTime).TotalSeconds;
		
		cachedSliderParts = new UISprite[3];
		// Bar segments are found by child name; a missing child throws here.
		cachedSliderParts[0] = transform.Find("Foreground - 1").GetComponent<UISprite>();
		cachedSliderParts[1] = transform.Find("Foreground - 2").GetComponent<UISprite>();
		cachedSliderParts[2] = transform.Find("Foreground - 3").GetComponent<UISprite>();
		
		GUIHelper.SetValueForThreePartBar(cachedSliderParts,0.0f);
	}
	
	private void UpdateUISlider () {
		// Elapsed fraction of the span: 25 seconds into a 100-second span gives 0.25.
		GUIHelper.SetValueForThreePartBar(cachedSliderParts,(float)(GVar.Instance.timestamp - startTime).TotalSeconds/timeDifference);
		
	}
	
}
