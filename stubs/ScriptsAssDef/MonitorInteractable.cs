// Stand-in for the game's ScriptsAssDef (the game is a host not on these machines): the monitor
// class the plugin hooks, plain; the game's own ring logic is not rebuilt.
using System.Runtime.CompilerServices;
using UnityEngine;

public class MonitorInteractable : MonoBehaviour
{
    public AudioClip phoneRingClip;
    public float phoneRingVolume;

    // Not inlined, so that Harmony's patch runs.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayPhoneRing() { }
}
