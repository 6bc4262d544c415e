using System.Linq;
using UnityEngine;
using Xunit;

public class CandleTests : SceneTest
{
    private readonly Collider _lighter = Lighter();

    private static (GameObject candle, ParticleSystem fire) Candle(params (string, object)[] fields)
    {
        var fire = Engine.Spawn<ParticleSystem>("Fire");
        var candle = Engine.Spawn<candle>("Candle", fields.Append(("fire", fire)).ToArray());
        return (candle.gameObject, fire);
    }

    private static bool Lit(ParticleSystem fire) => fire.isPlaying && fire.gameObject.activeSelf;

    [Fact]
    public void AllLitParticlePlaysOnceRequiredCandlesAreLit()
    {
        var allLit = Engine.Spawn<ParticleSystem>("All lit");
        var candles = new[] { Candle(("allLitParticle", allLit)) }.Concat(Enumerable.Range(0, 4).Select(_ => Candle())).ToArray();
        Assert.DoesNotContain(candles, c => c.fire.isPlaying || c.fire.gameObject.activeSelf);

        foreach (var (candle, fire) in candles.Take(4))
        {
            candle.SendMessage("OnTriggerEnter", _lighter);
            Assert.True(Lit(fire));
        }
        Assert.False(allLit.isPlaying);

        candles[4].candle.SendMessage("OnTriggerEnter", _lighter);
        Assert.True(allLit.isPlaying);
    }

    [Fact]
    public void OnlyTheLightLightsAndLeavingPutsOutWhenSet()
    {
        var (keeps, keepsFire) = Candle();
        var (goesOut, goesOutFire) = Candle(("extinguishWhenLightLeaves", true));

        keeps.SendMessage("OnTriggerEnter", Engine.Spawn<Collider>("Stick"));
        Assert.False(Lit(keepsFire));

        foreach (var candle in new[] { keeps, goesOut })
        {
            candle.SendMessage("OnTriggerEnter", _lighter);
            candle.SendMessage("OnTriggerExit", _lighter);
        }
        Assert.True(Lit(keepsFire));
        Assert.False(goesOutFire.isPlaying || goesOutFire.gameObject.activeSelf);
    }
}
