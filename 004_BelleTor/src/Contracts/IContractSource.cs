/*
 * One method, Build, takes no input and returns an aho.
 */
namespace Contracts;

internal interface IContractSource
{
    aho Build();
}
