// The start: does the engine's part and no more. The engine would load the init scene, whose
// InitScene component starts the game; here a GameObject gets that component and the frame loop
// runs until the game quits (Application.Quit) or the process is stopped. The command line
// reaches the game through Environment.GetCommandLineArgs (so -debugConsole works).
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        new GameObject("InitScene").AddComponent<InitScene>();
        EngineLoop.Run(int.MaxValue);
    }
}
