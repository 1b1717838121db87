/*
 * Copies ranges between object arrays by first copying the range into a new temporary array.
 * Because of that temporary array, MoveRange works even when the source and destination ranges
 * overlap.
 */
using UnityEngine;

public class ArrayUtility
{
	#region Copy Range
	public static object[] GetRange(object[] arr, int start, int length)
	{
		object[] ret = new object[length];
		
		
		// Copying stops at the end of the source array, so any remaining slots stay null; for
		// example, length 5, start 3 and length 4 give [arr[3], arr[4], null, null].
		for(int i = 0; i < length && i+start < arr.Length ; i++)
			ret[i] = arr[i + start];
		
		return ret;
		
	}
	public static void CopyRange(object[] source, object[] dest, int start, int length, int offset)
	{

		
		object[] range = GetRange(source, start, length);
		range.CopyTo(dest, offset);
	}
	public static void MoveRange(object[] arr, int start, int length, int offset)
	{
		object[] range = GetRange(arr, start, length);
		range.CopyTo(arr, start + offset);
	}
	#endregion
}
