using UnityEngine;

public static class UtilsMath 
{
	/// <summary>
	/// Whether the segments a1-a2 and b1-b2 cross in x and y, and where. Parallel segments never
	/// cross.
	/// </summary>
	public static bool LineIntersection (Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2, out Vector3 point)
	{
		point = Vector3.zero;
		
		float denominator = (a2.x - a1.x) * (b2.y - b1.y) - (a2.y - a1.y) * (b2.x - b1.x);
		if (denominator == 0f)
			return false;
		
		// How far along each segment the crossing lies, from 0 at its start to 1 at its end.
		float alongA = ((b1.x - a1.x) * (b2.y - b1.y) - (b1.y - a1.y) * (b2.x - b1.x)) / denominator;
		float alongB = ((b1.x - a1.x) * (a2.y - a1.y) - (b1.y - a1.y) * (a2.x - a1.x)) / denominator;
		if (alongA < 0f || alongA > 1f || alongB < 0f || alongB > 1f)
			return false;
		
		point = Vector3.Lerp (a1, a2, alongA);
		return true;
	}
}
