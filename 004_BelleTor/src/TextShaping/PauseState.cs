/*
 * Holds a last-lookup index, which starts at -1, and a string, both exposed as plain read-write
 * properties.
 */
namespace TextShaping;

internal class PauseState
{
	private int lastLookup = -1;

	private string pauseFunc;

	internal int Last_lookup
	{
		get
		{
			return lastLookup;
		}
		set
		{
			lastLookup = value;
		}
	}

	internal string Pause_func
	{
		get
		{
			return pauseFunc;
		}
		set
		{
			pauseFunc = value;
		}
	}
}
