/*
 * Groups six bytes in declared order as a value type, and the constructor assigns each argument to
 * the field in the same position.
 */
namespace TextShaping;

internal struct SixBytes
{
	internal byte First;

	internal byte Second;

	internal byte Third;

	internal byte Fourth;

	internal byte Fifth;

	internal byte Sixth;

	internal SixBytes(byte first, byte second, byte third, byte fourth, byte fifth, byte sixth)
	{
		First = first;
		Second = second;
		Third = third;
		Fourth = fourth;
		Fifth = fifth;
		Sixth = sixth;
	}
}
