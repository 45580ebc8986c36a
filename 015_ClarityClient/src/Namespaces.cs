// Namespaces that the add-in's files import (using) but that hold nothing the core code calls.
namespace ClarityClient.Metrics
{
}

namespace ClarityClient.Attributes
{
}
