/*
 * Runs ApiAccessLayer against a local HttpListener that records each request and answers every one
 * with the same JSON body. TestClient exposes the protected SendRequest, so the test can send a
 * JSON POST, a GET with query parameters and a GET that the server answers with 404, then check
 * what arrived and what each reply wrapper holds.
 */
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;
using Shared.AccessLayers;
using Shared.Models;
using Shared.Models.DTO;
using Xunit;

namespace Tests;

public class ApiAccessLayerTests
{
    private class TestClient(string apiBaseUrl) : ApiAccessLayer(apiBaseUrl)
    {
        public Task<HttpResponseWrapper<T>> Send<T>(string endpoint, HttpMethod method,
            Dictionary<string, string> queryParams = null, object data = null) =>
            SendRequest<T>(endpoint, method, queryParams, data);
    }

    [Fact]
    public async Task SendsJsonAndEncodedQuery_TypesTheReply_AndGivesDefaultOnFailure()
    {
        // Binding to port 0 lets the system pick a free port, and the probe is stopped so that
        // HttpListener can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var received = new List<(string Url, string ContentType, string Body)>();
        var server = Task.Run(async () =>
        {
            // Exactly three requests are served, one for each Send below; a missing Send would
            // leave await server waiting forever.
            for (var n = 0; n < 3; n++)
            {
                var context = await listener.GetContextAsync();
                using var reader = new StreamReader(context.Request.InputStream);
                received.Add((context.Request.RawUrl, context.Request.ContentType, await reader.ReadToEndAsync()));
                // The 404 reply still carries a body, so the test shows that ResponseObject stays
                // default on failure even when JSON is present.
                context.Response.StatusCode = context.Request.RawUrl!.EndsWith("missing") ? 404 : 200;
                await context.Response.OutputStream.WriteAsync("{\"NovelUrl\":\"https://novels.test/moon\"}"u8.ToArray());
                context.Response.Close();
            }
        });
        // The trailing slash keeps "api/" in the base, so "scrape" resolves to /api/scrape.
        var client = new TestClient($"http://127.0.0.1:{port}/api/");

        await client.Send<object>("scrape", HttpMethod.Post, data: new ScrapeNovelRequest { NovelUrl = "https://novels.test/moon" });
        var found = await client.Send<ScrapeNovelRequest>("novels", HttpMethod.Get,
            new Dictionary<string, string> { ["title"] = "Moon Gate", ["tag"] = "a&b" });
        var missing = await client.Send<ScrapeNovelRequest>("missing", HttpMethod.Get);
        // Awaiting the server ensures all three entries are in received before the asserts read
        // them.
        await server;

        Assert.Equal("/api/scrape", received[0].Url);
        Assert.StartsWith("application/json", received[0].ContentType);
        Assert.Equal("https://novels.test/moon", JsonConvert.DeserializeObject<ScrapeNovelRequest>(received[0].Body)!.NovelUrl);
        // The space becomes %20 and the ampersand %26, so "a&b" stays one value.
        Assert.Equal("/api/novels?title=Moon%20Gate&tag=a%26b", received[1].Url);
        Assert.Equal("", received[1].Body);
        Assert.Equal("https://novels.test/moon", found.ResponseObject.NovelUrl);
        Assert.Equal(HttpStatusCode.NotFound, missing.HttpResponseMessage.StatusCode);
        Assert.Null(missing.ResponseObject);
    }
}
