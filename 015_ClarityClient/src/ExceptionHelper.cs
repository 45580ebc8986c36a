/*
 * Converts an AggregateException into a user-facing ApplicationException when one of its inner
 * exceptions is a known connection or HTTP failure. The aggregate is logged first, then its inner
 * exceptions are checked in order, and the first match throws. If nothing matches, the method
 * returns normally, so callers must rethrow the original themselves.
 */
using System;
using Refit;
using System.Net;
using ClaritySOAP;
using System.ServiceModel;
using System.Net.Http;
using System.Xml.Serialization;
using System.ServiceModel.Channels;

namespace ClarityClient
{
    internal static class ExceptionHelper
    {
        public static void RephraseExceptionIfPossible(this AggregateException aex)
        {
            ExternalApp.Log("Exception Log:", aex);
            
            foreach (var ex in aex.InnerExceptions)
            {
                if (ex is System.ServiceModel.EndpointNotFoundException)
                {
                    throw new ApplicationException("Unable to connect to the Clarity Server? Check connectivity?");
                }
                else if ((ex is ApiException ex1) || (ex.InnerException != null && ex.InnerException is ApiException ex2))
                {
                    // Takes the inner exception if it is itself an ApiException, otherwise the one
                    // it wraps; only one level of nesting is searched.
                    ApiException aex1 = ex as ApiException; if (aex1 == null) aex1 = ex.InnerException as ApiException;
                    ExternalApp.Log("ApiException: " + aex1.StatusCode + " Content: " + aex1.Content);
                    // Only 403 and 404 are rephrased; any other status falls through and the loop
                    // moves on to the next inner exception.
                    switch (aex1.StatusCode)
                    {
                        case HttpStatusCode.Forbidden:
                            throw new ApplicationException("In talking with the Clarity Server, your account may not have access to Clarity or the configured project anymore?");
                        case HttpStatusCode.NotFound:
                            throw new ApplicationException("In talking with the Clarity Server, a required resource - such as the Clarity Project - was not found?");
                    }
                }
            }
        }
    }
}
