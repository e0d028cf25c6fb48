using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    [Fact]
    public void Dbg()
    {
        Load("Scene_GlacierPark");
        Wait(1f);
        foreach (var l in System.IO.File.ReadAllLines("/tmp/dbg/cmds.txt")) Commands.Run(l, System.IO.TextWriter.Null);
        var w = new System.IO.StringWriter();
        Commands.Show(w);
        System.IO.File.WriteAllText("/tmp/dbg/out.txt", string.Join("\n", EngineHost.Log) + "\n----\n" + w);
    }
}
