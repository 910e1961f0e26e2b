/// <summary>
/// Gives a2 minus a1 in degrees, wrapped into -180 to 180.
/// </summary>
internal class MathExtras
{
	public static float GetAngleDistance(float a1, float a2)
	{
		float dist = a2 - a1;

		while(dist < -180)
			dist += 360;

		while(dist > 180)
			dist -= 360;

		return dist;
	}
}
