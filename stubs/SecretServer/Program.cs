// Stand-in for Secret Server's REST API, for tss's tests and trials; it is not Secret Server.
// SDK client rules and secrets come from a JSON file (--data FILE, else data.json beside the program);
// client accounts and access tokens live in memory only.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var dataPath = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
var data = JsonSerializer.Deserialize<StandInData>(File.ReadAllText(dataPath), new JsonSerializerOptions(JsonSerializerDefaults.Web));
var accounts = new ConcurrentDictionary<string, string>();
var tokens = new ConcurrentDictionary<string, string>();

app.MapPost("/api/v1/sdk-client-accounts", (SdkClientAccountArgs account) =>
{
    var rule = data.Rules.FirstOrDefault(r => r.Name == account.RuleName);

    if (rule == null)
    {
        return Results.BadRequest(new { message = $"SDK client rule '{account.RuleName}' does not exist." });
    }

    if ((rule.OnboardingKey ?? string.Empty) != (account.OnboardingKey ?? string.Empty))
    {
        return Results.BadRequest(new { message = "The onboarding key is not valid for this rule." });
    }

    var clientSecret = NewRandom();
    accounts["sdk-client-" + account.ClientId] = clientSecret;

    return Results.Ok(new { clientId = account.ClientId, clientSecret });
});

app.MapPost("/oauth2/token", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();

    if (form["grant_type"] != "client_credentials" || !accounts.TryGetValue(form["client_id"].ToString(), out var clientSecret) || clientSecret != form["client_secret"])
    {
        return Results.BadRequest(new { error = "invalid_client" });
    }

    var token = NewRandom();
    tokens[token] = form["client_id"];

    return Results.Ok(new { access_token = token, token_type = "bearer", expires_in = 1200 });
});

app.MapGet("/api/v1/secrets/{id:int}", (int id, HttpRequest request) => GetSecret(id, null, request));

app.MapPost("/api/v1/secrets/{id:int}/restricted", (int id, RestrictedArgs restricted, HttpRequest request) => GetSecret(id, restricted.Comment, request));

app.Run();

IResult GetSecret(int id, string comment, HttpRequest request)
{
    var authorization = request.Headers.Authorization.ToString();

    if (!authorization.StartsWith("Bearer ") || !tokens.ContainsKey(authorization.Substring("Bearer ".Length)))
    {
        return Results.Unauthorized();
    }

    var secret = data.Secrets.FirstOrDefault(s => s.Id == id);

    if (secret == null)
    {
        return Results.NotFound();
    }

    if (secret.RequiresComment && string.IsNullOrWhiteSpace(comment))
    {
        return Results.BadRequest(new { message = $"Secret {id} requires a comment to be viewed." });
    }

    return Results.Ok(secret);
}

static string NewRandom()
{
    return Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
}

record SdkClientRule(string Name, string OnboardingKey);

record SecretItem(string FieldName, string Slug, string ItemValue);

record Secret(int Id, string Name, bool RequiresComment, SecretItem[] Items);

record StandInData(SdkClientRule[] Rules, Secret[] Secrets);

record SdkClientAccountArgs(Guid ClientId, string Name, string Description, string RuleName, string OnboardingKey);

record RestrictedArgs(string Comment);
