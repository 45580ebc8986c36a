/*
 * Builds a REST view of a stored hub project. It copies the project's ids, host, name, last query
 * time and hub type, and turns each linked token record into an OauthToken model.
 */
using System;
using System.Collections.Generic;

namespace CentralServerWebServices.Models.REST
{
    public class SkyscraperProject
    {
        public SkyscraperProject(AdministratorConsole.Core.Models.DB.SkyscraperProject p)
        {
            Id = p.Id;
            BIM360Id = p.SkyscraperId;
            Hub = p.HostName;
            Name = p.Name;
            LastQueried = p.LastQueried;
            HubType = p.HubType;
            // OauthTokens is rebuilt as a new list with one entry per linked record, in
            // enumeration order. IsAssignedToProject is not set here, so it starts false.
            OauthTokens = new List<OauthToken>();
            foreach (AdministratorConsole.Core.Models.DB.SkyscraperProjectOAuthToken oauthToken in p.SkyscraperProjectOAuthTokens)
            {
                // The unqualified OauthToken here is the REST model in this namespace; its
                // constructor copies the fields of the stored token.
                OauthTokens.Add(new OauthToken(oauthToken.OauthToken));
            }
        }

        public int Id { get; set; }

        public string BIM360Id { get; set; }

        public string Hub { get; set; }

        public string Name { get; set; }

        public DateTime? LastQueried { get; set; }

        public string HubType { get; set; }

        public bool IsAssignedToProject { get; set; }

        public List<OauthToken> OauthTokens { get; set; }
    }
}
