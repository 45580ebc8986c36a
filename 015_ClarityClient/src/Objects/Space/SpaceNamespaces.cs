// Namespaces that the space-programming files import (using) but that hold nothing they call.
namespace ClarityAPI.Structure
{
}

namespace Clarity.Space
{
}

namespace ClarityClient.Models
{
}

namespace ClarityClient.Infrastructure
{
}

namespace ClarityClient.Enums
{
}

namespace ClarityClient.Services.Space
{
}
