/// <summary>
/// Small helpers the game calls as extensions.
/// </summary>
public static class Extensions
{
	/// <summary>
	/// True when the array holds the value; a null array holds nothing.
	/// </summary>
	public static bool Contains(this int[] array, int value)
	{
		return array != null && System.Array.IndexOf(array, value) >= 0;
	}
}
