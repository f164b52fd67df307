// Stand-in for the Opencoding in-game console: DebugConsole keeps whether it is shown; the command handler namespace
// is only imported by the game.
using UnityEngine;

namespace Opencoding.CommandHandlerSystem
{
    internal static class CommandHandlerSystemNamespace { }
}

namespace Opencoding.Console
{
    public static class DebugConsole
    {
        static DebugConsole() { EngineLoop.ResetHooks += () => IsVisible = false; }
        public static bool IsVisible { get; set; }
    }
}
