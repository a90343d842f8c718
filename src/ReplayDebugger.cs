#define hide

using System.Collections.Generic;

#if hide
[System.Serializable]
public class ReplayDebugger
{
	public struct ReplayDebugItem
	{
		public int index;
		public string item;

		public ReplayDebugItem(int index, string item)
		{
			this.index = index;
			this.item = item;
		}
	}

	public List<ReplayDebugItem> debugList;
	private int index = 0;

	public void NewDebugItem(string item)
	{
		debugList.Add(new ReplayDebugItem(index, item));
		index++;
	}
}
#endif
