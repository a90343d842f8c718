/*
 * Copies x, y and z between UnityEngine.Vector3 and BasicTypes.Vector3, either one vector at a
 * time or element by element into a new array.
 */
using UnityEngine;
public class TypeConverter
{
	public TypeConverter()
	{
	}
	
	//to unity    	
	public static Vector3 BasicToUnity(BasicTypes.Vector3 bt)
	{
		return new Vector3(bt.x,bt.y,bt.z);
	}
	
	public static Vector3[] BasicToUnity(BasicTypes.Vector3[] bt)
	{
		// The new array has the same length, so an empty input gives an empty result, and a null
		// input throws on Length.
		int length = bt.Length;
		Vector3[] newPoints =new Vector3[length];
		for (int i=0;i<length;i++)
		{
			newPoints[i] = new Vector3(bt[i].x,bt[i].y,bt[i].z);
		}
		return newPoints;
	}
		
	//to basic
	public static BasicTypes.Vector3 UnityToBasic(Vector3 bt)
	{
		return new BasicTypes.Vector3(bt.x,bt.y,bt.z);
	}
	
	/// <summary>
	/// This overload takes engine vectors and returns BasicTypes vectors, and it can share a name
	/// with the other array overload only because the parameter types differ.
	/// </summary>
	public static BasicTypes.Vector3[] BasicToUnity(Vector3[] bt)
	{
		int length = bt.Length;
		BasicTypes.Vector3[] newPoints = new BasicTypes.Vector3[length];
		for (int i=0;i<length;i++)
		{
			newPoints[i] = new BasicTypes.Vector3(bt[i].x,bt[i].y,bt[i].z);
		}
		return newPoints;
	}
}
