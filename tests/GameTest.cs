using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does, on a fresh data folder that holds a copy of
/// Assets/Resources, and plays it through the console view.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string data = Directory.CreateTempSubdirectory("game-test").FullName;
    protected readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "Assets"))) root = Path.GetDirectoryName(root);
        Directory.CreateDirectory(Path.Combine(data, "Assets", "Resources"));
        foreach (string file in Directory.GetFiles(Path.Combine(root, "Assets", "Resources")))
            File.Copy(file, Path.Combine(data, "Assets", "Resources", Path.GetFileName(file)));
        Directory.SetCurrentDirectory(data);
        Console.SetOut(output);
        Restart();
    }

    /// <summary>A new run of the program on the same data folder.</summary>
    protected void Restart()
    {
        Engine.Reset();
        GameServer.Reset();
        Ngui.inst = null;
        Scenes.Boot(data);
    }

    public void Dispose()
    {
        ArnumServer.instance.paid = false;
        Console.SetOut(console);
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) ConsoleView.Run(line);
    }

    protected static Ui Ui { get { return Ngui.inst; } }

    protected static void EnterLand(string name = "My land")
    {
        Run("MenuPanel.GameClick", "CreateRoomPanel.Name = " + name, "CreateRoomPanel.Create");
    }

    /// <summary>Chooses an object of the inventory and taps the ground to place it; paid, it stays.</summary>
    protected static GameObject PlaceObject(string folder, int unit, string tap, bool paid = true)
    {
        ArnumServer.instance.paid = paid;
        Run("GamePanel.InventoryClick", "InventoryPanel.OpenFolder " + folder, "InventoryPanel.Units[" + unit + "].Use", tap);
        GameObject placed = MapObjectController.inst.editable;
        Run("EditObjectPanel.Apply");
        return placed;
    }

    protected static int Blocks()
    {
        int count = 0;
        for (int x = 0; x < 24; x++)
            for (int y = 0; y < 16; y++)
                for (int z = 0; z < 24; z++)
                    if (Map.instance.GetBlock(x, y, z) != null) count++;
        return count;
    }

    protected static GameObject Character(string owner)
    {
        PhotonView view = Engine.All<PhotonView>().FirstOrDefault(v => v.owner != null && v.owner.NickName == owner);
        return view == null ? null : view.gameObject;
    }
}
