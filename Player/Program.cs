// dotnet run --project Player [-- --data DIR] [--save firebase]: starts the game and reads the typed commands that
// stand in for the touch screen and the device: click <name or path>[#N], set <name or path> <value>, back,
// pause <seconds>, wait <seconds>, screen, quit (or end of input).
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
    const float AfterCommand = 0.5f;

    public static int Main(string[] args)
    {
        string data = "PlayerData";
        var save = DataSaveType.LOCAL;
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--data") data = args[i + 1];
            if (args[i] == "--save") save = Enum.Parse<DataSaveType>(args[i + 1], true);
        }
        GamePlayer.Boot(data, save);
        EngineLoop.Run(AfterCommand);
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "") continue;
            string cmd = line.Split(' ')[0], arg = line.Substring(cmd.Length).Trim();
            switch (cmd)
            {
                case "quit": Application.Quit(); break;
                case "wait":
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float waitSeconds)) EngineLoop.Run(waitSeconds);
                    else Console.WriteLine("Usage: wait <seconds>");
                    break;
                case "screen": Console.Write(GamePlayer.Screen()); break;
                case "click":
                    if (!GamePlayer.Click(arg)) Console.WriteLine($"No active button '{arg}' on screen");
                    EngineLoop.Run(AfterCommand);
                    break;
                case "set":
                    int space = arg.LastIndexOf(' ');
                    if (space < 0 || !float.TryParse(arg.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                        Console.WriteLine("Usage: set <name or path> <value>");
                    else if (!GamePlayer.Set(arg.Substring(0, space), value))
                        Console.WriteLine($"No active slider '{arg}' on screen");
                    EngineLoop.Run(AfterCommand);
                    break;
                case "back": Input.PressBack(); EngineLoop.Run(AfterCommand); break;
                case "pause":
                    if (!double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out double pauseSeconds))
                    {
                        Console.WriteLine("Usage: pause <seconds>");
                        break;
                    }
                    Application.SendPause(true);
                    Thread.Sleep(TimeSpan.FromSeconds(pauseSeconds));
                    Application.SendPause(false);
                    EngineLoop.Run(AfterCommand);
                    break;
                default: Console.WriteLine("Commands: click <name or path>[#N] | set <name or path> <value> | back | pause <seconds> | wait <seconds> | screen | quit"); break;
            }
        }
        Application.Quit();
        return 0;
    }
}
