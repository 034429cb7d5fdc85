/*
 * Checks client rules that need no gateway: how the request timeout is chosen, what a refused
 * connection reports, how OpenWaResponse classifies answers, and the collection helpers. The
 * network tests use loopback listeners on a free port. One listener accepts connections but never
 * answers; the other is stopped before use, so the connection is refused.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using OpenWa.Models;
using Xunit;

namespace OpenWa.Tests;

public class RuleTests
{
    [Fact]
    public async Task TimeoutsComeFromMethodsTimeoutThenRequestTimeout()
    {
        var silent = new TcpListener(IPAddress.Loopback, 0);
        // A started listener lets the OS complete connections into its backlog without
        // AcceptTcpClient, so the request is sent and waits for a reply that never comes.
        silent.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}";
        // In the first configuration, the 300 ms entry for isConnected must override the 60000 ms
        // RequestTimeout; the second has no entry, so its RequestTimeout of 300 ms applies. The
        // 5000 ms bound fails the test if the 60 s value was used.
        var configurations = new[]
        {
            new OpenWaClientConfiguration { RequestTimeout = 60000, MethodsTimeout = new Dictionary<string, int> { ["isConnected"] = 300 } },
            new OpenWaClientConfiguration { RequestTimeout = 300 },
        };
        try
        {
            foreach (var configuration in configurations)
            {
                var watch = Stopwatch.StartNew();
                var error = await Assert.ThrowsAsync<ApiException>(() => OpenWaClientFactory.Instance.Create(url, null, configuration).IsConnectedAsync());
                Assert.Equal(WebExceptionStatus.Timeout, error.Status);
                Assert.True(watch.ElapsedMilliseconds < 5000, $"{watch.ElapsedMilliseconds} ms");
            }
        }
        finally
        {
            silent.Stop();
        }
    }

    [Fact]
    public async Task RefusedConnectionHasNoStatus()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        // Stopping frees the port, so the client's connection is refused, and the test expects no
        // Status such as Timeout on the exception.
        listener.Stop();

        var error = await Assert.ThrowsAsync<ApiException>(() => OpenWaClientFactory.Instance.Create(url, null, null, true).IsConnectedAsync());
        Assert.Null(error.Status);
    }

    [Fact]
    public void SuccessAndNoWhatsappOfFailureAnswers()
    {
        // Success with "false" or with an error counts as failure; NoWhatsapp holds only when
        // Success is false and the response is "404" or "No WhatsApp".
        Assert.True(new OpenWaResponse { Success = true, Response = "true_1@c.us_1" }.IsSuccess);
        Assert.False(new OpenWaResponse { Success = true, Response = "false" }.IsSuccess);
        Assert.False(new OpenWaResponse { Success = true, Error = new OpenWaError { Message = "failed" } }.IsSuccess);
        Assert.True(new OpenWaResponse { Success = false, Response = "404" }.NoWhatsapp);
        Assert.True(new OpenWaResponse { Success = false, Response = "No WhatsApp" }.NoWhatsapp);
        Assert.False(new OpenWaResponse { Success = true, Response = "404" }.NoWhatsapp);
    }

    [Fact]
    public void CollectionExtensions()
    {
        var items = new List<int>();

        // AddIfNotContains returns whether it added the item and skips duplicates; a null list
        // throws, while IsNullOrEmpty treats null as empty.
        Assert.True(items.AddIfNotContains(1));
        Assert.False(items.AddIfNotContains(1));
        Assert.Single(items);
        Assert.Throws<ArgumentNullException>(() => ((List<int>)null).AddIfNotContains(1));
        Assert.True(((List<int>)null).IsNullOrEmpty());
        Assert.False(items.IsNullOrEmpty());
    }
}
