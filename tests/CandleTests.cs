/*
 * These tests spawn candles through Engine.Spawn, each given its own fire particle system, and
 * drive them with OnTriggerEnter and OnTriggerExit messages. A lit candle is one whose fire is
 * playing and whose GameObject is active. One test checks that the shared all-lit particle starts
 * only when the fifth candle of a group is lit, and that it does so again for a fresh group after
 * Application.Quit. The other test checks that only the "light"-tagged collider lights a candle,
 * and that leaving puts out only a candle configured to go out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CandleTests : SceneTest
{
    private readonly Collider _lighter = Lighter();

    private static (GameObject candle, ParticleSystem fire) Candle(params (string, object)[] fields)
    {
        var fire = Engine.Spawn<ParticleSystem>("Fire");
        // The fire is always appended as the "fire" field, so callers pass only extra fields and
        // each candle gets its own particle system.
        var candle = Engine.Spawn<candle>("Candle", fields.Append(("fire", fire)).ToArray());
        return (candle.gameObject, fire);
    }

    private static bool Lit(ParticleSystem fire) => fire.isPlaying && fire.gameObject.activeSelf;

    // Five candles, the first holding the all-lit particle.
    private static (GameObject candle, ParticleSystem fire)[] Candles(ParticleSystem allLit) =>
        new[] { Candle(("allLitParticle", allLit)) }.Concat(Enumerable.Range(0, 4).Select(_ => Candle())).ToArray();

    [Fact]
    public void AllLitParticlePlaysOnceRequiredCandlesAreLitInEachLoadedScene()
    {
        var allLit = Engine.Spawn<ParticleSystem>("All lit");
        var candles = Candles(allLit);
        Assert.DoesNotContain(candles, c => c.fire.isPlaying || c.fire.gameObject.activeSelf);

        // Four of five lit must leave the all-lit particle stopped.
        foreach (var (candle, fire) in candles.Take(4))
        {
            candle.SendMessage("OnTriggerEnter", _lighter);
            Assert.True(Lit(fire));
        }
        Assert.False(allLit.isPlaying);

        candles[4].candle.SendMessage("OnTriggerEnter", _lighter);
        Assert.True(allLit.isPlaying);

        Application.Quit();
        // A new particle and five new candles must reach the all-lit state again, so lighting is
        // counted per loaded set.
        var reloaded = Engine.Spawn<ParticleSystem>("All lit");
        foreach (var (candle, _) in Candles(reloaded)) candle.SendMessage("OnTriggerEnter", _lighter);
        Assert.True(reloaded.isPlaying);
    }

    [Fact]
    public void OnlyTheLightLightsAndLeavingPutsOutWhenSet()
    {
        var (keeps, keepsFire) = Candle();
        var (goesOut, goesOutFire) = Candle(("extinguishWhenLightLeaves", true));

        // "Stick" has no "light" tag, so it must not light the candle.
        keeps.SendMessage("OnTriggerEnter", Engine.Spawn<Collider>("Stick"));
        Assert.False(Lit(keepsFire));

        foreach (var candle in new[] { keeps, goesOut })
        {
            candle.SendMessage("OnTriggerEnter", _lighter);
            // Both candles see enter then exit; only the one with extinguishWhenLightLeaves set
            // goes out.
            candle.SendMessage("OnTriggerExit", _lighter);
        }
        Assert.True(Lit(keepsFire));
        Assert.False(goesOutFire.isPlaying || goesOutFire.gameObject.activeSelf);
    }
}
