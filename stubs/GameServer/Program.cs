// Stands in for the game's server: registration, login and session refresh with tokens it
// generates, each user's data kept in memory (get-user-data, set-user-data), and the analytics
// collector, which decodes each event and prints its name and fields.
// Usage: GameServer PORT [SESSION_SECONDS] (a session lasts an hour unless SESSION_SECONDS says otherwise)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer;

internal static class Program
{
    private static TimeSpan SessionLifetime = TimeSpan.FromHours(1);

    private class User
    {
        public string Id;
        public JsonNode Data;
    }

    private class Session
    {
        public User User;
        public DateTime Expires;
    }

    private static readonly Dictionary<string, User> UsersByLoginToken = new();
    private static readonly Dictionary<string, Session> Sessions = new();
    private static readonly Dictionary<string, string> SessionByRefreshToken = new();

    public static void Main(string[] args)
    {
        var prefix = $"http://127.0.0.1:{int.Parse(args[0])}/";
        if (args.Length > 1)
            SessionLifetime = TimeSpan.FromSeconds(double.Parse(args[1]));
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Console.WriteLine($"GameServer listening on {prefix}");

        while (true)
        {
            var context = listener.GetContext();
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();

            int status;
            JsonNode answer;
            try
            {
                (status, answer) = Handle(context.Request.HttpMethod, context.Request.Url.AbsolutePath,
                    context.Request.QueryString["sessionToken"], body);
            }
            catch (Exception e) when (e is FormatException || e is System.Text.Json.JsonException ||
                                      e is InvalidOperationException || e is NullReferenceException)
            {
                (status, answer) = Error(400, "Malformed request: " + e.Message);
            }

            var bytes = Encoding.UTF8.GetBytes(answer?.ToJsonString() ?? "");
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    private static (int, JsonNode) Handle(string method, string path, string sessionToken, string body)
    {
        Console.WriteLine($"{method} {path}");
        switch (method + " " + path)
        {
            case "POST /auth/register":
                return Register(JsonNode.Parse(body));
            case "POST /auth/login":
                return Login((string)JsonNode.Parse(body)["loginToken"]);
            case "POST /auth/refresh":
                return Refresh((string)JsonNode.Parse(body)["refreshToken"]);
            case "GET /user/get-user-data":
            {
                var user = SessionUser(sessionToken);
                if (user == null)
                    return Error(401, "Invalid or expired session");
                return (200, new JsonObject { ["userData"] = user.Data?.DeepClone() });
            }
            case "POST /user/set-user-data":
            {
                var user = SessionUser(sessionToken);
                if (user == null)
                    return Error(401, "Invalid or expired session");
                var userData = JsonNode.Parse(body)["userData"];
                if (userData == null)
                    return Error(400, "userData missing");
                user.Data = userData.DeepClone();
                Console.WriteLine($"  user {user.Id} data saved, CachedId {userData["CachedId"]}");
                return (200, new JsonObject { ["cachedId"] = userData["CachedId"]?.DeepClone() });
            }
            case "POST /analytics":
                PrintEvent(body);
                return (200, null);
            default:
                return Error(404, "No such RPC: " + method + " " + path);
        }
    }

    private static (int, JsonNode) Register(JsonNode request)
    {
        var user = new User { Id = NewToken(8) };
        var loginToken = NewToken(24);
        UsersByLoginToken[loginToken] = user;
        Console.WriteLine($"  registered user {user.Id} (device {request["deviceId"]}, serial {request["serialNumber"]}, " +
                          $"advertising id {request["advertisingId"]}, platform {request["platform"]})");
        return (200, new JsonObject { ["userId"] = user.Id, ["loginToken"] = loginToken });
    }

    private static (int, JsonNode) Login(string loginToken)
    {
        if (loginToken == null || !UsersByLoginToken.TryGetValue(loginToken, out var user))
            return Error(401, "Unknown login token");

        var sessionToken = NewToken(24);
        var refreshToken = NewToken(24);
        Sessions[sessionToken] = new Session { User = user, Expires = DateTime.UtcNow + SessionLifetime };
        SessionByRefreshToken[refreshToken] = sessionToken;
        Console.WriteLine($"  user {user.Id} logged in");
        return (200, new JsonObject
        {
            ["userId"] = user.Id, ["sessionToken"] = sessionToken, ["refreshToken"] = refreshToken
        });
    }

    /// <summary>
    /// Prolongs the session the refresh token belongs to (its token stays the same) and hands out a
    /// new refresh token; the used one is spent.
    /// </summary>
    private static (int, JsonNode) Refresh(string refreshToken)
    {
        if (refreshToken == null || !SessionByRefreshToken.Remove(refreshToken, out var sessionToken) ||
            !Sessions.TryGetValue(sessionToken, out var session))
            return Error(401, "Unknown refresh token");

        session.Expires = DateTime.UtcNow + SessionLifetime;
        var newRefreshToken = NewToken(24);
        SessionByRefreshToken[newRefreshToken] = sessionToken;
        Console.WriteLine($"  user {session.User.Id} session refreshed");
        return (200, new JsonObject
        {
            ["userId"] = session.User.Id, ["sessionToken"] = sessionToken, ["refreshToken"] = newRefreshToken
        });
    }

    private static User SessionUser(string sessionToken)
    {
        // An expired session stays, so its refresh token can still prolong it.
        if (sessionToken == null || !Sessions.TryGetValue(sessionToken, out var session) || session.Expires < DateTime.UtcNow)
            return null;
        return session.User;
    }

    /// <summary>
    /// The body is the Base64 of the UTF-8 JSON {guid, event, properties}.
    /// </summary>
    private static void PrintEvent(string body)
    {
        var json = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(body.Trim())));
        Console.WriteLine($"  analytics event {json["event"]} ({json["guid"]})");
        if (json["properties"] is JsonObject properties)
            foreach (var property in properties)
                Console.WriteLine($"    {property.Key}: {property.Value?.ToJsonString() ?? "null"}");
    }

    private static (int, JsonNode) Error(int code, string message)
    {
        Console.WriteLine($"  error {code}: {message}");
        return (code, new JsonObject { ["errorCode"] = code, ["errorMessage"] = message });
    }

    private static string NewToken(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
}
