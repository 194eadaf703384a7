/*
 * Tests a Harmony plugin that swaps the game's phone ring for its own clip. The static constructor
 * loads the plugin once with console output captured in a shared log, helpers build a desk with
 * audio sources and ring it, and each test checks the clip, loop and volume left on the sources or
 * the log text. Tests share the patches, the built clip and the log, so log checks either search
 * all of it or only what follows an offset taken first.
 */
using System;
using System.IO;
using System.Reflection;
using HarmonyLib;
using SwyfIndianRingtone;
using UnityEngine;
using Xunit;

public class PluginTests
{
    // Harmony's patches last for the whole run, so the loader adds the plugin once.
    private static readonly StringWriter log = new StringWriter();

    static PluginTests()
    {
        // Redirecting output before adding the plugin puts the hook messages written while loading
        // into the log that the first test reads.
        Console.SetOut(log);
        new GameObject("BepInEx_Manager").AddComponent<Plugin>();
    }

    /// <summary>
    /// Volume starts at 0.2 so a test can see the plugin raise it to 1, and inactive objects show
    /// which sources are left silent.
    /// </summary>
    private static AudioSource Source(bool active)
    {
        var go = new GameObject("Ring");
        go.SetActive(active);
        var source = go.AddComponent<AudioSource>();
        source.volume = 0.2f;
        return source;
    }

    private static void Ring(bool ringing, params AudioSource[] sources)
    {
        var desk = new GameObject("Desk").AddComponent<ScammerWorkspaceAudio>();
        // A null array leaves phoneRingAudio null and null entries become null GameObjects, giving
        // the patch empty input to tolerate.
        desk.phoneRingAudio = sources == null ? null : Array.ConvertAll(sources, s => s?.gameObject);
        desk.SetPhoneRinging(ringing);
    }

    [Fact]
    public void LoadingHooksBothMethods()
    {
        Assert.Contains("Hooked SetPhoneRinging", log.ToString());
        Assert.Contains("Hooked PlayPhoneRing", log.ToString());
        var source = Source(true);
        Ring(true, source);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void DeskRingSetsEverySourceAndStartsOnlyActiveOnes()
    {
        // Only output after this offset is searched for errors, so earlier tests' messages do not
        // count.
        var before = log.ToString().Length;
        Ring(true, null);
        AudioSource active = Source(true), inactive = Source(false), stopping = Source(true);
        Ring(true, null, active, inactive);
        Ring(false, stopping);
        Assert.DoesNotContain("[Error", log.ToString().Substring(before));
        foreach (var s in new[] { active, inactive, stopping })
        {
            Assert.Equal("IndianRingtone", s.clip.name);
            Assert.True(s.loop);
            Assert.Equal(1f, s.volume);
        }
        Assert.True(active.isPlaying);
        Assert.False(inactive.isPlaying);
        Assert.False(stopping.isPlaying);
    }

    [Fact]
    public void ClipIsBuiltOnceAndSwappedIntoAMonitorThatHasOne()
    {
        AudioSource first = Source(true), second = Source(true);
        Ring(true, first);
        Ring(true, second);
        var clip = first.clip;
        // One second of stereo: 44100 samples per channel, 2 channels, at 44100 Hz.
        Assert.Equal(new[] { 44100, 2, 44100 }, new[] { clip.samples, clip.channels, clip.frequency });
        Assert.Equal(HideFlags.HideAndDontSave, clip.hideFlags);
        Assert.Same(clip, second.clip);

        var monitor = new GameObject("Monitor").AddComponent<MonitorInteractable>();
        monitor.phoneRingClip = AudioClip.Create("GameRing", 1, 1, 22050, false);
        monitor.phoneRingVolume = 0.5f;
        monitor.PlayPhoneRing();
        Assert.Same(clip, monitor.phoneRingClip);
        Assert.Equal(1f, monitor.phoneRingVolume);

        // A monitor with no clip stays null, so the swap happens only where a clip already exists.
        var silent = new GameObject("Monitor").AddComponent<MonitorInteractable>();
        silent.PlayPhoneRing();
        Assert.Null(silent.phoneRingClip);
    }

    [Fact]
    public void MissingTypeOrMethodIsLoggedAndLoadingGoesOn()
    {
        var hook = typeof(Plugin).GetMethod("Hook", BindingFlags.NonPublic | BindingFlags.Static);
        var harmony = new Harmony("tests.missing");
        // A bad type and a bad method must each be logged by name instead of throwing.
        hook.Invoke(null, new object[] { harmony, "NoSuchType, Assembly-CSharp", "SetPhoneRinging", "BeforeDeskRing", null });
        hook.Invoke(null, new object[] { harmony, "MonitorInteractable, ScriptsAssDef", "NoSuchMethod", "BeforeMonitorRing", null });
        Assert.Contains("Could not hook SetPhoneRinging (game updated?)", log.ToString());
        Assert.Contains("Could not hook NoSuchMethod (game updated?)", log.ToString());
    }
}
