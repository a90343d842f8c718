// Stands in for NGUI's EventDelegate: a callback kept in a notify list (a button's onClick, a
// tween's onFinished, a popup list's onChange) and called when that list is executed.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	public Callback callback;

	public EventDelegate(Callback callback) { this.callback = callback; }

	// The same callback is kept only once in a list.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = list.Find(e => e.callback == callback);
		if (d == null)
		{
			d = new EventDelegate(callback);
			list.Add(d);
		}
		return d;
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray())
			if (d.callback != null) d.callback();
	}
}
