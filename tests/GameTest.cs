using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Per test: a fresh data folder, a fixed seed, the scene as the host builds it, and the game's printed log.
public abstract class GameTest : IDisposable
{
    readonly TextWriter stdout = Console.Out;
    readonly StringWriter log = new StringWriter();
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "arena-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Application.persistentDataPath = dir;
        Console.SetOut(log);
        UnityEngine.Random.InitState(12345);
        Relaunch();
    }

    protected string Log { get { return log.ToString(); } }
    protected static MainMenu Menu { get { return MainMenu.instance; } }
    protected static InGame Hud { get { return InGame.instance; } }
    protected static ScreenType Current { get { return UIScreenController.instance.CurrentScreenType; } }
    protected static Transform Characters { get { return AIManager.instance.AiParent; } }
    protected static AI Bot(int i) { return Characters.GetChild(i).GetComponent<AI>(); }

    protected void Relaunch()
    {
        Engine.Reset();
        SceneBuilder.Build();
        Engine.Step(Host.Dt);
    }

    protected static void Run(params string[] commands)
    {
        foreach (var c in commands) Host.Run(c);
    }

    // A bot's bullet laid on the target, as a shot lands; the next frame's triggers do the rest.
    protected static Bullet Hit(Component target, Scores from, float damage)
    {
        var b = UnityEngine.Object.Instantiate(AIManager.instance.aiPrefab.GetComponent<AI>().bulletPrefab).GetComponent<Bullet>();
        b.gonderen = from;
        b.damage = damage;
        b.transform.position = target.transform.position;
        Engine.Step(Host.Dt);
        return b;
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(stdout);
        try { Directory.Delete(dir, true); } catch (IOException) { }
        Assert.DoesNotContain("[exception]", Log);
    }
}
