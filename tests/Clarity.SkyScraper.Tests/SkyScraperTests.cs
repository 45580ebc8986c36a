/*
 * Checks the cloud API helpers against a local CloudDocsHost and the model objects built from
 * document-management JSON. The publish and webhook tests each start their own host in a using
 * block, so it is stopped when the test ends. The publish test wires one HTTPClientRequest and one
 * token function into both BIM360Api and BIM360Publish. The webhook test points the static
 * WebHookConsts.ClientSiteHost at its host. The parser test needs no server and works on inline
 * JSON.
 */
using System;
using System.Linq;
using Clarity.SkyScraperApiProxy;
using Clarity.Tests.PathMigration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using Xunit;

namespace Clarity.Tests.SkyScraper
{
    /// <summary>
    /// The cloud API helpers against the CloudDocs stand-in, and models built from the API's JSON.
    /// </summary>
    public class SkyScraperTests
    {
        /// <summary>
        /// Lineage URN of the tower item, used both to build the model to publish and to read the
        /// item's tip back.
        /// </summary>
        const string TowerUrn = "urn:adsk.wipprod:dm.lineage:alpha-tower";

        [Fact]
        public void PublishModel_PublishesSyncedModelOnce_WrongTokenThrows()
        {
            using (var cloud = new CloudDocsHost())
            {
                var http = new HTTPClientRequest { BaseUrl = cloud.BaseUrl };
                // CloudDocsHost.Token is the token the host accepts; the same function goes to the
                // API and the publisher.
                Func<string> token = () => CloudDocsHost.Token;
                var api = new BIM360Api(http, token);
                var publish = new BIM360Publish(token, http, api);
                var model = BIM360ModelBuilder.GetBuilder("b.proj-alpha", TowerUrn, "alpha-tower", "Tower.rvt").GetBIM360Model();
                // A sync time of now makes the model newer than the stored tip, so the first
                // publish has something to send.
                model.LastUpdated = DateTime.UtcNow.ToString("o");

                Assert.True(publish.PublishModel(model));
                // After the first publish the tip reads version 4.
                Assert.Equal("4", (string)api.GetItemTip("b.proj-alpha", TowerUrn).SelectToken("attributes.versionNumber"));

                // The new version is newer than the sync, so there is nothing left to publish.
                Assert.True(publish.PublishModel(model));
                // The second call still returns true but leaves the tip at 4, so no version was
                // added.
                Assert.Equal("4", (string)api.GetItemTip("b.proj-alpha", TowerUrn).SelectToken("attributes.versionNumber"));

                // Both the publisher and its API get the "expired" token, so every call the
                // publisher makes is refused and surfaces as ForgeApiException.
                var denied = new BIM360Publish(() => "expired", http, new BIM360Api(http, () => "expired"));
                Assert.Throws<ForgeApiException>(() => denied.PublishModel(model));
            }
        }

        [Fact]
        public void WebHooks_CreateThenList_UpdatesFilteredByDayBeforeLastScan()
        {
            using (var cloud = new CloudDocsHost())
            {
                // ClientSiteHost is static, so every later webhook request in the process also
                // goes to this host.
                WebHookConsts.ClientSiteHost = cloud.BaseUrl;
                var hooks = new WebHookReqResults(true);
                // Passed by ref to each call and replaced by the latest response, so it is read
                // right after each call.
                IRestResponse response = null;

                Assert.True(hooks.GetWebHookResults("{\"projectId\":\"b.proj-alpha\",\"folderUrn\":\"urn:folder:alpha-arch\",\"event\":\"" + WebHookConsts.SyncEvent + "\"}",
                    WebHookConsts.clientSiteCreateSyncHookReq, null, ref response));
                // Lists the project's hooks: exactly one, active, with the model.sync event.
                Assert.True(hooks.GetWebHookResults("b.proj-alpha", WebHookConsts.ClientSiteModelReq, null, ref response));
                var listed = JArray.Parse(response.Content);
                Assert.Single(listed);
                Assert.Equal("model.sync", (string)listed[0]["event"]);
                Assert.Equal("active", (string)listed[0]["status"]);

                // The tower was last changed on 30 November: a scan on 1 December still sees it, one on 2 December not.
                Assert.True(hooks.GetWebHookResults("b.proj-alpha,b.proj-beta", WebHookConsts.ClientSiteReq, new DateTime(2026, 12, 1), ref response));
                // Only alpha's tower is reported; beta contributes nothing.
                Assert.Equal("b.proj-alpha", (string)JArray.Parse(response.Content).Single()["projectId"]);
                Assert.True(hooks.GetWebHookResults("b.proj-alpha,b.proj-beta", WebHookConsts.ClientSiteReq, new DateTime(2026, 12, 2), ref response));
                Assert.Empty(JArray.Parse(response.Content));
            }
        }

        [Fact]
        public void ItemJSONParser_BuildsModelFromTipVersion_FoldersGiveNoModel()
        {
            // DateParseHandling.None keeps the times as strings, so LastUpdated can be compared
            // with the exact seven-digit text; Json.NET would otherwise parse them to DateTime.
            var contents = JsonConvert.DeserializeObject<JObject>(@"{
  ""data"": [
    { ""type"": ""folders"", ""id"": ""urn:folder:a"", ""attributes"": { ""name"": ""group-123"", ""displayName"": ""Architecture"" } },
    { ""type"": ""items"", ""id"": ""urn:adsk.wipprod:dm.lineage:up"", ""attributes"": { ""displayName"": ""Site.rvt"" },
      ""relationships"": { ""tip"": { ""data"": { ""type"": ""versions"", ""id"": ""urn:adsk.wipprod:fs.file:up?version=2"" } } } }
  ],
  ""included"": [
    { ""type"": ""versions"", ""id"": ""urn:adsk.wipprod:fs.file:other?version=1"", ""attributes"": { ""name"": ""Other.rvt"" } },
    { ""type"": ""versions"", ""id"": ""urn:adsk.wipprod:fs.file:up?version=2"",
      ""attributes"": { ""name"": ""Site v2.rvt"", ""versionNumber"": 2, ""storageSize"": 1048576,
        ""createTime"": ""2026-11-01T08:00:00.0000000Z"", ""lastModifiedTime"": ""2026-11-02T08:00:00.0000000Z"",
        ""extension"": { ""type"": ""versions:autodesk.bim360:File"" } },
      ""relationships"": { ""storage"": { ""meta"": { ""link"": { ""href"": ""https://developer.api.autodesk.com/oss/v2/buckets/wip/objects/up.rvt"" } } } } }
  ]
}", new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            var included = (JArray)contents["included"];

            // The version at the item's position is another item's, so the tip is found by id.
            var item = new ItemJSONParserCreator(ItemJSONParserBuilder.GetBuilder((JObject)contents["data"][1], true)
                .SetFolderId("urn:folder:a").SetVersionDetails(included, 0).SetUseDetailsForModelName(true)).GetParser();
            var model = item.GetModel("b.proj-alpha");
            Assert.Equal("Site v2.rvt", model.Name);
            Assert.Equal("urn:adsk.wipprod:dm.lineage:up", model.Urn);
            // Version and Size are the versionNumber 2 and storageSize 1048576 turned into text.
            Assert.Equal("2", model.Version);
            Assert.Equal("1048576", model.Size);
            Assert.Equal("application/vnd.autodesk.revit", model.MimeType);
            // Only the path of the storage href is kept; scheme and host are dropped.
            Assert.Equal("/oss/v2/buckets/wip/objects/up.rvt", model.StorageLocation);
            Assert.Equal("2026-11-02T08:00:00.0000000Z", model.LastUpdated);

            var folder = ItemJSONParserBuilder.GetBuilder((JObject)contents["data"][0], true).SetVersionDetails(null, 0).GetParser();
            Assert.True(folder.IsFolder);
            // A folder's Name is its displayName "Architecture", not the attribute name
            // "group-123".
            Assert.Equal("Architecture", folder.Name);
            Assert.Null(folder.GetModel("b.proj-alpha"));
            // Built from the item entry without the second argument, SetVersionDetails(null, 0)
            // throws ArgumentException, while the folder built with true accepted the same call.
            Assert.Throws<ArgumentException>(() => ItemJSONParserBuilder.GetBuilder((JObject)contents["data"][1]).SetVersionDetails(null, 0));
        }
    }
}
