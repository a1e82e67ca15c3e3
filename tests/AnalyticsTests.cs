/*
 * Checks that AnalyticsManager posts an event as Base64 encoded JSON and sends the same body again
 * when the first request times out. An HttpListener on a free local port records each body on a
 * background thread and answers only from the second request on. The test runs engine frames so
 * game time passes, then decodes the first body and checks its event name, properties and guid.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using SimplifiedAnalytics.Core;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AnalyticsTests
{
    private class TilePlayedEvent : AnalyticsEventBase
    {
        public override string EventName => "Tile_Played";
        /// <summary>
        /// A fixed event whose single property, Tile = 7, is read back from the decoded body.
        /// </summary>
        public override Dictionary<string, object> Data => new Dictionary<string, object> { { "Tile", 7 } };
    }

    [Fact]
    public void SendEvent_PostsBase64JsonAndRetriesAfterTimeout()
    {
        EnginePlayer.Install();
        EnginePlayer.Reset();
        var port = ServerStandIn.FreePort();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var bodies = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            try
            {
                // Runs until the listener is disposed at the end of the test; GetContext then
                // throws, and the catch ends the thread.
                while (true)
                {
                    var context = listener.GetContext();
                    bodies.Enqueue(new StreamReader(context.Request.InputStream).ReadToEnd());
                    // The first request is left unanswered, so the client times out and retries.
                    if (bodies.Count > 1) context.Response.Close(Encoding.ASCII.GetBytes("ok"), false);
                }
            }
            catch (Exception) { }
        }) { IsBackground = true }.Start();

        new AnalyticsManager(1f, 2, $"http://127.0.0.1:{port}/events").SendEvent(new TilePlayedEvent());
        // No game time passes until the first request has arrived, so it cannot time out unsent.
        for (var i = 0; i < 500 && bodies.Count < 1; i++)
            Thread.Sleep(10);
        for (var i = 0; i < 500 && bodies.Count < 2; i++)
        {
            Thread.Sleep(10);
            EnginePlayer.Frame();
        }
        // Sixty more frames after the second body arrives give a third send the chance to appear,
        // so the count of exactly 2 shows there was none.
        for (var i = 0; i < 60; i++)
        {
            Thread.Sleep(5);
            EnginePlayer.Frame();
        }

        Assert.Equal(2, bodies.Count);
        var bodyList = bodies.ToArray();
        // The resend carries the identical payload, guid included, not a newly built event.
        Assert.Equal(bodyList[0], bodyList[1]);
        var json = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(bodyList[0])));
        Assert.Equal("Tile_Played", (string)json["event"]);
        Assert.Equal(7, (int)json["properties"]["Tile"]);
        Assert.True(Guid.TryParse((string)json["guid"], out _));
    }
}
