using System;
using UnityEngine;
using Xunit;

// There is one scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test builds its own objects and quits play afterwards, which empties the scene.</summary>
public abstract class SceneTest : IDisposable
{
    protected static Collider Lighter()
    {
        var lighter = Engine.Spawn<Collider>("Lighter");
        lighter.gameObject.tag = "light";
        return lighter;
    }

    public void Dispose() => Application.Quit();
}
