/*
 * Counts down to an end time on the UILabel of the same object, showing preText plus the formatted
 * time left, or a medal figure, and removes itself at the end. One of the Init or Reinit methods
 * must run first, because they cache the label and set the time window. Update then waits for the
 * start time and repaints only when the seconds part of GetTimeLeft changes. Once the end time
 * passes, it clears the text and destroys this component. GetTimeLeft shortens the remaining time
 * while a boost is active.
 */
using UnityEngine;
using System;

public class SimpleTimer : MonoBehaviour
{
    private UILabel cachedLabel;
    
    /// <summary>
    /// All times are compared with GVar.Instance.timestamp, not the system clock; MinValue in
    /// boostEndTime means no boost is running.
    /// </summary>
    private DateTime startTime = DateTime.MinValue;
    private DateTime endTime = DateTime.MinValue;
    private DateTime boostEndTime = DateTime.MinValue;
    private float boostFactor = 1.0f;
    /// <summary>
    /// Seconds component last drawn; -1 forces a repaint on the next Update, since a positive time
    /// left has Seconds from 0 to 59.
    /// </summary>
    private int lastSecondValue = -1;
    
    private string preText = string.Empty;
    private string waitingText = string.Empty;
    private bool showAsMedals;
    
    void Start()
    {
    }

    void Update()
    {
        // Before the start time the label keeps the waiting text set by the Init method.
        if (startTime > GVar.Instance.timestamp) return;

        // check if is still overtime
        if (endTime > GVar.Instance.timestamp)
        {
            // Only the 0 to 59 seconds component is compared, so the label is rewritten about once
            // a second rather than every frame.
            if (GetTimeLeft().Seconds != lastSecondValue)
            {
                lastSecondValue = GetTimeLeft().Seconds;
                UpdateUILabel();
            }
        }
        else
        {
            GetComponent<UILabel>().text = string.Empty;
            // Only this component is destroyed; the label and its GameObject stay, with empty
            // text.
            Destroy(this);
        }
    }

    public void InitToLifeTime(DateTime newStartTime, DateTime newEndTime, DateTime newBoostEnd, float newBoostFactor, string newPreText, string newWaitingText)
    {
        startTime = newStartTime;
        endTime = newEndTime;
        boostEndTime = newBoostEnd;
        boostFactor = newBoostFactor;
        preText = newPreText;
        waitingText = newWaitingText;

        cachedLabel = GetComponent<UILabel>();
        cachedLabel.text = waitingText;
    }

    public void InitToDuration(TimeSpan duration, string newPreText, string newWaitingText)
    {
        startTime = GVar.Instance.timestamp;
        endTime = GVar.Instance.timestamp.AddSeconds(duration.TotalSeconds);
        preText = newPreText;
        waitingText = newWaitingText;
        
        cachedLabel = GetComponent<UILabel>();
        cachedLabel.text = waitingText;
    }
    
    public void InitToFinishNowDurationWithMedals(TimeSpan duration)
    {
        startTime = GVar.Instance.timestamp;
        endTime = GVar.Instance.timestamp.AddSeconds(duration.TotalSeconds);
        preText = string.Empty;
        waitingText = string.Empty;
        
        cachedLabel = GetComponent<UILabel>();
        cachedLabel.text = string.Empty;
        showAsMedals = true;
    }

    //when the label is a re-used one from the pool
    public void ReinitTime(DateTime newEndTime, DateTime newBoostEnd, float newBoostFactor)
    {
        // Start time, texts and lastSecondValue are kept, so the label shows the new time once the
        // seconds component next changes.
        endTime = newEndTime;
        boostEndTime = newBoostEnd;
        boostFactor = newBoostFactor;
    }
    
    //when the label is a re-used one from the pool
    public void ReinitToDuration(TimeSpan duration, string newPreText, string newWaitingText)
    {
        startTime = GVar.Instance.timestamp;
        endTime = GVar.Instance.timestamp.AddSeconds(duration.TotalSeconds);
        boostEndTime = DateTime.MinValue;
        boostFactor = 1.0f;
        preText = newPreText;
        waitingText = newWaitingText;
        
        cachedLabel = GetComponent<UILabel>();
        cachedLabel.text = waitingText;
        lastSecondValue = -1;
        
        showAsMedals = false;
    }
    
    //when the label is a re-used one from the pool
    public void ReinitToFinishNowDurationWithMedals(TimeSpan duration)
    {
        // ReinitToDuration clears showAsMedals, so the flag must be set after it.
        ReinitToDuration(duration, string.Empty, string.Empty);
        showAsMedals = true;
    }

    private void UpdateUILabel()
    {
        if(showAsMedals)
        {
            cachedLabel.text = GVar.Instance.ConvertTimeToMedals(GetTimeLeft()).ToString();
        }
        else
        {
            cachedLabel.text = preText + TimerHandler.GetStringFromTimeSpan(GetTimeLeft(), 2);
        }
    }

    /// <summary>
    /// Time left, with the boosted part divided by boostFactor. Example: end in 100 s, boost ends
    /// in 40 s, factor 2 gives (100 - 40) + 40 / 2 = 80 s. If the boost lasts past the end time,
    /// the whole 100 s becomes 50 s.
    /// </summary>
    public TimeSpan GetTimeLeft()
    {
        TimeSpan deltaTime = endTime - GVar.Instance.timestamp;
        if (boostEndTime > GVar.Instance.timestamp)
        {
            if (boostEndTime > endTime)
                deltaTime = TimeSpan.FromTicks((long)(deltaTime.Ticks / boostFactor));
            else if (boostEndTime < endTime)
                deltaTime = (endTime - boostEndTime) + TimeSpan.FromTicks((long)((boostEndTime - GVar.Instance.timestamp).Ticks / boostFactor)); ;
        }
        
        return deltaTime;
    }
}
