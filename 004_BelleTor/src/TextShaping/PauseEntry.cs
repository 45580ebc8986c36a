/*
 * Pairs an index, which starts at -1, with a string, both exposed as plain read-write properties.
 */
namespace TextShaping;

internal class PauseEntry
{
	private int index = -1;

	private string pauseFunc;

	internal int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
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
