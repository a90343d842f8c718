/*
 * Two bags, one for floats and one for ints, that return their items in random order with each
 * stored copy returned once per cycle.
 */
using System.Collections.Generic;

public class ShuffleBag
{
	private List<float> data = new List<float>(100);
	private int cursor = -1;  

	public void Add(float item,int num)
	{
		while((num--)>0) data.Add(item);
		// Adding restarts the cycle over the whole list; an empty bag returns 0 from Next.
		cursor = data.Count-1;
	}

	public float Next ()
	{
		if (data.Count==0) 
			return 0;
		
		// The last unreturned item sits at index 0; returning it resets the cursor, so the next
		// cycle starts with the full list.
		if (cursor < 1)  
		{        
			cursor = data.Count - 1;  
			return data[0];
		}

		// The upper bound of Range is exclusive, so cursor+1 includes the cursor slot. The pick is
		// swapped behind the cursor, e.g. 3 items are drawn from 3 slots, then 2, then the last.
		int position = UnityEngine.Random.Range(0, cursor+1);   
		float temp = data[position];  
		data[position] = data[cursor];  
		data[cursor] = temp;   
		--cursor;  
		return temp;  

	}   

	public void Clear()
	{
		data.Clear();
	}
}

public class ShuffleBagInt
{
	private List<int> data = new List<int>(100);
	private int cursor = -1;  

	public void Add(int item,int num)
	{
		while((num--)>0) data.Add(item);
		cursor = data.Count-1;
	}

	public int Next ()
	{
		if (data.Count==0) 
			return 0;
		
		if (cursor < 1)  
		{        
			cursor = data.Count - 1;  
			return data[0];
		}

		int position = UnityEngine.Random.Range(0, cursor+1);   
		int temp = data[position];  
		data[position] = data[cursor];  
		data[cursor] = temp;   
		--cursor;  
		return temp;  

	}   

	public void Clear()
	{
		data.Clear();
	}
}
