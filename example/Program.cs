// The start: plays the host's part (the game's scene, the loader adding the plugin, the phone and
// monitor ringing) with the stand-ins in stubs/, then prints what the plugin made of it.
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        var desk = new GameObject("Desk").AddComponent<ScammerWorkspaceAudio>();
        desk.phoneRingAudio = new[] { new GameObject("Active"), new GameObject("Inactive") };
        desk.phoneRingAudio[1].SetActive(false);
        var sources = Array.ConvertAll(desk.phoneRingAudio, go => go.AddComponent<AudioSource>());
        var monitor = new GameObject("Monitor").AddComponent<MonitorInteractable>();
        monitor.phoneRingClip = AudioClip.Create("GameRing", 100, 1, 22050, false);
        monitor.phoneRingVolume = 0.5f;

        new GameObject("BepInEx_Manager").AddComponent<SwyfIndianRingtone.Plugin>();
        desk.SetPhoneRinging(true);
        monitor.PlayPhoneRing();

        foreach (var s in sources)
            Console.WriteLine("{0}: {1} ({2} samples, {3} ch, {4} Hz), loop {5}, volume {6}, playing {7}", s.gameObject.name,
                s.clip.name, s.clip.samples, s.clip.channels, s.clip.frequency, s.loop, s.volume, s.isPlaying);
        Console.WriteLine("Monitor: {0}, volume {1}", monitor.phoneRingClip.name, monitor.phoneRingVolume);
    }
}
