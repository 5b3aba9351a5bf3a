/*
 * Yields null once per frame for frameCount frames inside a coroutine, and a zero or negative
 * count ends at once.
 */
using System.Collections;

public static class WaitFor
{
	public static IEnumerator Frames(int frameCount)
	{
		while ( frameCount > 0 )
		{
			frameCount--;
			yield return null;
		}
	}
}
