// The start: plays Unity's player. It registers the scene builders, then runs game time on the commands read from standard input.
using System;
using System.Globalization;
using System.IO;
using StandIn;

static class Program
{
    static void Main()
    {
        Host.Echo = false;
        Host.DataFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        var data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        Host.PersistentDataPath = string.IsNullOrEmpty(data)
            ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game") : data;
        Scenes.Register();
        Scenes.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            switch (words[0])
            {
                case "quit":
                    Host.Quit();
                    Print();
                    return;
                case "wait":
                    Host.Run(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f);
                    break;
                case "look":
                    Console.WriteLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                    Console.WriteLine("popups: " + string.Join(", ", Host.OpenPopups()));
                    Console.WriteLine("buttons: " + string.Join(", ", Host.Buttons()));
                    Console.WriteLine("texts: " + string.Join(" | ", Host.Texts()));
                    foreach (var shown in Scenes.Board())
                        Console.WriteLine(shown);
                    Host.Run(3f);
                    break;
                case "press" when words.Length > 1:
                    Console.WriteLine(Host.Press(words[1]) ?? "pressed " + words[1]);
                    Host.Run(3f);
                    break;
                case "tap" when words.Length > 2 && int.TryParse(words[1], out var col) && int.TryParse(words[2], out var row):
                    Console.WriteLine(Scenes.Tap(col, row) ?? "tapped " + col + " " + row);
                    Host.Run(3f);
                    break;
                default:
                    Console.WriteLine("commands: look, press <button>, tap <col> <row>, wait <seconds>, quit");
                    continue;
            }
            Print();
            if (Host.QuitRequested)
                return;
        }
    }

    // Prints what the game logged since the last command, then the game time.
    static void Print()
    {
        foreach (var logged in Host.TakeLog())
            Console.WriteLine(logged);
        Console.WriteLine("[" + UnityEngine.Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s]");
    }
}
