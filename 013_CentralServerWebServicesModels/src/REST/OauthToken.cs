/*
 * Exposes a stored OAuth token for REST output by copying its id, alias, expiry, who authenticated
 * it, and its invalid and primary flags.
 */
using System;
using AdministratorConsole.Core.Models.DB;

namespace CentralServerWebServices.Models.REST
{
    public class OauthToken
    {
        /// <summary>
        /// The class has the same name as the stored type, so the parameter type is written with
        /// its full namespace.
        /// </summary>
        public OauthToken(AdministratorConsole.Core.Models.DB.OauthToken oauthToken)
        {
            Id = oauthToken.Id;
            Expires = oauthToken.Expires;
            AuthenticatedBy = oauthToken.AuthenticatedBy;
            InvalidToken = oauthToken.InvalidToken;
            IsPrimary = oauthToken.IsPrimary;
            Alias = oauthToken.Alias;
        }

        public int Id { get; set; }

        public string Alias { get; set; }

        public DateTime? Expires { get; set; }

        public string AuthenticatedBy { get; set; }

        public bool InvalidToken { get; set; }

        public bool IsPrimary { get; set; }
    }
}
