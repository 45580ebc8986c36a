/*
 * Indexed OperationNode table, read forward or in reverse, and a mapper that turns one
 * OperationNode into another.
 */
namespace App.Operations
{
    internal interface IFieldMap
    {
        int Size { get; }

        OperationNode GetEntry(int index);

        OperationNode GetReverseEntry(int index);
    }

    internal interface IPointMapper
    {
        OperationNode Apply(OperationNode point);
    }
}
