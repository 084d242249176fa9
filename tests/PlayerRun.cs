using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

// Runs the player as its user does: a command script on standard input and a HOME of the run's own.
public sealed class PlayerRun : IDisposable
{
	public readonly string Home = Path.Combine(Path.GetTempPath(), "gamehome-" + Guid.NewGuid().ToString("N"));
	public string Output = "";

	public PlayerRun() { Directory.CreateDirectory(Home); }

	// A player past his first start, the name screen and the guides; sql then changes his save.
	public static PlayerRun Seasoned(string sql = "")
	{
		var run = new PlayerRun();
		run.Play("key Return\nwait 8\n");
		run.Save("UPDATE Account SET NickName='Tester', Lead='3,1,1';" + sql);
		return run;
	}

	// The player's output; the game raised no exception on the way.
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
		Assert.DoesNotContain("Exception", Output);
		return Output;
	}

	// Reads a value of the run's save (HOME/.../hero/savedata.db) or changes it; $v in sql is v.
	public object Save(string sql, object v = null)
	{
		string db = Directory.GetFiles(Home, "savedata.db", SearchOption.AllDirectories)[0];
		using var c = new SqliteConnection("Data Source=" + db + ";Pooling=False");
		c.Open();
		using var cmd = c.CreateCommand();
		cmd.CommandText = sql;
		cmd.Parameters.AddWithValue("$v", v ?? DBNull.Value);
		return cmd.ExecuteScalar();
	}

	// The game's singleton, loaded once for the in-process tests (its save in a folder of its own).
	public static GameManager Game
	{
		get
		{
			lock (typeof(GameManager))
			{
				if (GameManager.persistentdatapath == string.Empty)
					GameManager.persistentdatapath = Directory.CreateTempSubdirectory("gamedata").FullName;
				GameManager.GetInstance().Init();
				return GameManager.GetInstance();
			}
		}
	}

	public void Dispose() { try { Directory.Delete(Home, true); } catch (IOException) { } }
}

// The tests that run the game in-process share its static singletons: one at a time, never beside each other.
[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }
