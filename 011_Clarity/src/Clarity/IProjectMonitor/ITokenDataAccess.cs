/*
 * Contract for an authentication token store: save, get and refresh return a TokenResult,
 * alongside retry, wait and identity settings.
 */
namespace Clarity.IProjectMonitor
{
public interface ITokenDataAccess
    {
        bool GenerateTokenThroughWeb { get; }
        string PrintableInfo { get; }
        bool IsPrimary { get; }
        int NumberOfRetries { get; }
        int WaitTimeInSeconds { get; }
        int TokenIdentifier { get; }
        TokenResult SaveAuthToken(Token t);
        TokenResult GetAuthToken();
        TokenResult RefreshAuthToken(Token currentToken);
    }
}
