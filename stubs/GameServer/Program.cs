// Stand-in for the game's account and gift-code server (testHttp, GiftCodePanel): accounts by uid and a small table of
// gift codes, each good once per account, kept in memory. Listens on 127.0.0.1 only, on the port given as its argument.
using System.Collections.Generic;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var accounts = new Dictionary<string, string>();                  // uid -> AccountID
var used = new HashSet<string>();                                  // AccountID + "/" + code
var codes = new Dictionary<string, int> { ["DIAMOND100"] = 100, ["COIN20000"] = 20000 };  // below 10000 diamonds, else coins

var plain = new JsonSerializerOptions();                          // names as written (the web default would camel-case them)
var app = WebApplication.Create();
app.Urls.Add("http://127.0.0.1:" + (args.Length > 0 ? args[0] : "5080"));

app.MapGet("/api/getsave", (string uid) =>
{
	lock (accounts)
		return Results.Json(new { staut = 1, AccountID = accounts.TryGetValue(uid ?? "", out string id) ? id : "-1" }, plain);
});

app.MapGet("/api/createcharacter", (string uid) =>
{
	lock (accounts)
	{
		if (!accounts.TryGetValue(uid ?? "", out string id))
			accounts[uid ?? ""] = id = (accounts.Count + 1).ToString();
		return Results.Json(new { staut = 1, AccountID = id }, plain);
	}
});

app.MapGet("/api/activecode", (string id, string code) =>
{
	lock (accounts)
	{
		bool ok = accounts.ContainsValue(id ?? "") && code != null && codes.ContainsKey(code) && used.Add(id + "/" + code);
		return Results.Json(new { status = ok, data = ok ? codes[code] : 0 }, plain);
	}
});

app.Run();
