using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.SkyScraperApiProxy
{
    class ExistingWebHooks
    {
        class WebHookDetails
        {
            public string Id { get; set; }
            public string Event { get; set; }
            public string Status { get; set; }
            public string CallbackUrl { get; set; }
        }

        IDictionary<string, List<WebHookDetails>> _webHooks = new Dictionary<string, List<WebHookDetails>>();

        internal void AddWebHook(string projectid, string folderUrn, string hookId, string eventType, string status, string callbackUrl)
        {
            // may not find a matching id
            var key = getKey(projectid, folderUrn);
            List<WebHookDetails> webHookDetailsList = null;

            WebHookDetails details = new WebHookDetails { Status = status, Event = eventType, CallbackUrl = callbackUrl, Id = hookId };

            // A hook for a key that already has an empty or null list is dropped, and a repeated
            // hook id is ignored.
            if (_webHooks.TryGetValue(key, out webHookDetailsList)) {
                if (webHookDetailsList != null && webHookDetailsList.Count > 0 && webHookDetailsList.FirstOrDefault(h => h.Id == hookId) == null) {
                    webHookDetailsList.Add(details);
                }
            }
            else {
                _webHooks.Add(key, new List<WebHookDetails> { details });
            }
        }

        /// <summary>
        /// A named event only matches hooks with that Event; an empty event is not compared
        /// and just checks the first hook's status.
        /// </summary>
        internal bool HasWebHook(string projectId, string folderUrn, string wkEvent = "")
        {
            var key = getKey(projectId, folderUrn);
            List<WebHookDetails> webHookDetailsList;

            if(_webHooks.TryGetValue(key, out webHookDetailsList)) {
                if (webHookDetailsList != null && webHookDetailsList.Count > 0) {

                    if (!string.IsNullOrEmpty(wkEvent)) {
                        var webHook = webHookDetailsList.FirstOrDefault(h => h.Event == wkEvent);
                        if (webHook != null && webHook.Status == "active") {
                            return true;
                        }
                    }
                    else {
                        // any item will do
                        // Note: can't do all for BIM360 as version wasn't added to webhook entry
                        var webHook = webHookDetailsList.First();
                        return webHook.Status == "active";
                    }
                }
            }
            return false;
        }

        private string getKey(string id, string urn)
        {
            // Triple underscore joins the parts, so "p1" and "f1" give "p1___f1".
            return string.Format("{0}___{1}", id, urn);
        }

        /// <summary>
        /// Has any webhooks at all, even if expired for this project
        /// </summary>
        /// <param name="projectToWatch"></param>
        /// <returns></returns>
        internal bool HasAnyWebHooks(SkyScraperApiProject projectToWatch)
        {
            foreach(var kv in _webHooks) {
                var key = kv.Key;
                // Prefix match on the key, so a project id that starts another id, like "p1" and
                // "p10", matches both.
                if (key.StartsWith(projectToWatch.Id)) {
                    var first = kv.Value.FirstOrDefault(h => h.CallbackUrl == "https://auth.webhooks.example/Updates/Index");
                    if(first != null) {
                        return true;
                    }
                }    
            }
            return false;
        }
    }
}
