using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
    protected Host host;

    protected Play()
    {
        Launch();
    }

    protected void Launch()
    {
        PlayerPrefs.SetFile(prefs);
        Scene.Build();
        host = new Host();
    }

    protected string Do(params string[] lines)
    {
        return string.Join("\n", lines.Select(host.Execute));
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(prefs);
    }
}
