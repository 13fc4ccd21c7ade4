// Stand-in for the game's master server: starts the in-memory server of Server.cs on 127.0.0.1.
// Settings (a flag wins over its environment setting):
//   --port N            MASTER_SERVER_PORT   the port it serves (default 8080)
//   --game-host HOST    GAME_SERVER_HOST     game server host that startMatch names (default 127.0.0.1)
//   --game-port N       GAME_SERVER_PORT     game server port that startMatch names (default 7777)
//   --game-secret S     GAME_SERVER_SECRET   game server secret that startMatch names (default random)
namespace MasterServer;

public static class Program
{
    public static void Main(string[] args)
    {
        string Setting(string flag, string env, string fallback)
        {
            int i = Array.IndexOf(args, flag);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(env) ?? fallback;
        }

        Server server = new Server(int.Parse(Setting("--port", "MASTER_SERVER_PORT", "8080")),
            Setting("--game-host", "GAME_SERVER_HOST", "127.0.0.1"),
            ushort.Parse(Setting("--game-port", "GAME_SERVER_PORT", "7777")),
            Setting("--game-secret", "GAME_SERVER_SECRET", Guid.NewGuid().ToString("N")));
        server.Start();
        Console.WriteLine(server.Url);
        Thread.Sleep(Timeout.Infinite);
    }
}
