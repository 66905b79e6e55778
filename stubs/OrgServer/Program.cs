// stubs/OrgServer: stand-in for the platform's web server: the directory at the app's address (/api/search) and each
// organisation's site under /org/CODE (settings, member login and logout, lists, pages, files). Its data are the JSON
// files in data/ beside it, one an organisation; "{site}" in them stands for the organisation's address on this server.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

OrgServer.Create(args).Run();

public static class OrgServer
{
    public static WebApplication Create(string[] args)
    {
        var data = Path.Combine(AppContext.BaseDirectory, "data");
        var orgs = Directory.GetFiles(data, "*.json").Select(file => JsonNode.Parse(File.ReadAllText(file)))
            .ToDictionary(org => (string)org["code"], StringComparer.OrdinalIgnoreCase);
        var sessions = new ConcurrentDictionary<string, string>();
        var app = WebApplication.Create(args);

        string site(HttpRequest request, string code) => $"{request.Scheme}://{request.Host}/org/{code}";
        bool contains(JsonNode text, string words) => ((string)text).Contains(words, StringComparison.OrdinalIgnoreCase);
        bool loggedIn(HttpRequest request, string code) =>
            sessions.TryGetValue(request.Cookies["session"] ?? "", out var org) && org == (string)orgs[code]["code"];

        // The directory: by name, keyword or code, whatever the case.
        app.MapGet("/api/search", (string q, HttpRequest request) => orgs.Values
            .Where(org => contains(org["name"], q) || org["keywords"].AsArray().Any(word => contains(word, q)) || string.Equals((string)org["code"], q, StringComparison.OrdinalIgnoreCase))
            .Select(org => new { ItemName = (string)org["name"], ItemCode = (string)org["code"], ItemDescription = (string)org["description"], ItemUrl = site(request, (string)org["code"]) }));

        app.MapGet("/org/{code}/api/settings", (string code, HttpRequest request) => orgs.ContainsKey(code)
            ? Results.Content(orgs[code]["settings"].ToJsonString().Replace("{site}", site(request, code)), "application/json")
            : Results.NotFound());

        app.MapPost("/org/{code}/api/login", async (string code, HttpContext context) =>
        {
            var form = await context.Request.ReadFormAsync();
            var member = orgs.GetValueOrDefault(code)?["members"].AsArray()
                .FirstOrDefault(m => (string)m["username"] == form["username"] && (string)m["password"] == form["password"]);
            if (member == null)
            {
                return Results.Unauthorized();
            }
            var session = Guid.NewGuid().ToString("N");
            sessions[session] = (string)orgs[code]["code"];
            context.Response.Cookies.Append("session", session, new CookieOptions { Path = "/org/" + code, HttpOnly = true });
            return Results.Ok(new { ItemName = (string)member["ItemName"] });
        });

        app.MapGet("/org/{code}/logout", (string code, HttpContext context) =>
        {
            sessions.TryRemove(context.Request.Cookies["session"] ?? "", out _);
            context.Response.Cookies.Delete("session", new CookieOptions { Path = "/org/" + code });
            return Results.Text("You are logged out.");
        });

        // members, events or news; a restricted organisation's members only to a logged-in member.
        app.MapGet("/org/{code}/api/{list:regex(^(members|events|news)$)}", (string code, string list, HttpRequest request) =>
        {
            if (!orgs.ContainsKey(code))
            {
                return Results.NotFound();
            }
            if (list == "members" && (string)orgs[code]["settings"]["orgInfo"]["ItemAccess"]["Access"] == "restricted" && !loggedIn(request, code))
            {
                return Results.Unauthorized();
            }
            var items = orgs[code][list].DeepClone().AsArray();
            foreach (var item in items)
            {
                item.AsObject().Remove("username");
                item.AsObject().Remove("password");
            }
            return Results.Content(items.ToJsonString(), "application/json");
        });

        app.MapGet("/org/{code}/files/{name}", (string code, string name) =>
            File.Exists(Path.Combine(data, "files", Path.GetFileName(name))) ? Results.File(Path.Combine(data, "files", Path.GetFileName(name))) : Results.NotFound());

        app.MapGet("/org/{code}/{*page}", (string code, string page) => orgs.GetValueOrDefault(code)?["pages"][page] is JsonNode text
            ? Results.Content($"<html><head><title>{orgs[code]["name"]}</title></head><body>{text}</body></html>", "text/html")
            : Results.NotFound());
        return app;
    }
}
