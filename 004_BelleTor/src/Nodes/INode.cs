/*
 * Tree node contract with a readable and settable parent link.
 */
namespace Nodes;

internal interface INode
{
	INode GetParent();

	void SetParent(INode parent);
}
