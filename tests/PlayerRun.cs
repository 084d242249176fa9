using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Data.Sqlite;

// Runs the player as its user does: a command script on standard input and a HOME of the run's own.
public sealed class PlayerRun : IDisposable
{
	public readonly string Home = Path.Combine(Path.GetTempPath(), "gamehome-" + Guid.NewGuid().ToString("N"));
	public string Output = "";

	public PlayerRun() { Directory.CreateDirectory(Home); }

	public string Play(string script, params (string, string)[] env)
	{
		var psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "player.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		psi.Environment["HOME"] = Home;
		foreach (var (k, v) in env)
			psi.Environment[k] = v;
		using var p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		var outp = p.StandardOutput.ReadToEndAsync();
		p.StandardInput.Write(script);
		p.StandardInput.Close();
		if (!p.WaitForExit(120000))
			p.Kill(true);
		Output = outp.Result + err.Result;
		return Output;
	}

	// One value of the save the run left (HOME/.../hero/savedata.db).
	public object Save(string sql)
	{
		string db = Directory.GetFiles(Home, "savedata.db", SearchOption.AllDirectories)[0];
		using var c = new SqliteConnection("Data Source=" + db + ";Mode=ReadOnly;Pooling=False");
		c.Open();
		using var cmd = c.CreateCommand();
		cmd.CommandText = sql;
		return cmd.ExecuteScalar();
	}

	public void Dispose() { try { Directory.Delete(Home, true); } catch (IOException) { } }
}
