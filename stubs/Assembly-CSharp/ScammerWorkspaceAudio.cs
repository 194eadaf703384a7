// Stand-in for the game's Assembly-CSharp (the game is a host not on these machines): the desk
// audio class the plugin hooks, plain; the game's own ring logic is not rebuilt.
using System.Runtime.CompilerServices;
using UnityEngine;

public class ScammerWorkspaceAudio : MonoBehaviour
{
    public GameObject[] phoneRingAudio;

    // Not inlined, so that Harmony's patch runs.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPhoneRinging(bool ringing) { }
}
