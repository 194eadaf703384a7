/*
 * Replaces the phone ring sound with a looping clip built from an embedded PCM resource, by
 * patching two game methods through Harmony. Awake installs the patches by type and method name,
 * and a missing target is logged without stopping the other patch. The clip is built lazily on the
 * first prefix call and cached in static fields, together with the reflected audio types that the
 * later hooks need. The desk path prepares every audio source before the ring state changes, then
 * starts any idle active sources once ringing is turned on.
 */
using System;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

namespace SwyfIndianRingtone
{
    [BepInPlugin("be.torlavan.swyf.indianringtone", "Indian Ringtone", "0.2.0")]
    public sealed class Plugin : BaseUnityPlugin
    {
        private static ManualLogSource log;
        private static UnityEngine.Object clip;
        /// <summary>
        /// These are set only by Clip(), so they stay null until a prefix has run once.
        /// </summary>
        private static Type clipType, sourceType;

        private void Awake()
        {
            log = Logger;
            var harmony = new Harmony("be.torlavan.swyf.indianringtone");
            // The desk method gets both a prefix and a postfix. The postfix reads the method's
            // first argument as the ringing flag.
            Hook(harmony, "ScammerWorkspaceAudio, Assembly-CSharp", "SetPhoneRinging", "BeforeDeskRing", "AfterDeskRing");
            Hook(harmony, "MonitorInteractable, ScriptsAssDef", "PlayPhoneRing", "BeforeMonitorRing", null);
        }

        private static void Hook(Harmony harmony, string typeName, string method,
                                 string prefix, string postfix)
        {
            try
            {
                // Passing true makes an unknown type throw, so the failure reaches the catch below
                // and is logged instead of leaving a null target.
                var target = Type.GetType(typeName, true);
                harmony.Patch(AccessTools.Method(target, method),
                    prefix: prefix == null ? null : new HarmonyMethod(typeof(Plugin), prefix),
                    postfix: postfix == null ? null : new HarmonyMethod(typeof(Plugin), postfix));
                log.LogInfo("Hooked " + method);
            }
            catch (Exception e)
            {
                // A game update may have renamed the method - say so instead
                // of failing silently.
                log.LogError("Could not hook " + method + " (game updated?): " + e);
            }
        }

        // Builds the replacement clip once from the embedded 16-bit stereo
        // 44.1 kHz PCM resource.
        private static UnityEngine.Object Clip()
        {
            // Later calls return the cached clip, so the resource is decoded once per session.
            if (clip != null) return clip;
            clipType = Type.GetType("UnityEngine.AudioClip, UnityEngine.AudioModule", true);
            sourceType = Type.GetType("UnityEngine.AudioSource, UnityEngine.AudioModule", true);
            byte[] bytes;
            // If the resource is absent, s is null and CopyTo throws; the calling hook catches and
            // logs that.
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("ringtone.pcm"))
            using (var m = new MemoryStream()) { s.CopyTo(m); bytes = m.ToArray(); }
            // Each sample takes two bytes, so an odd trailing byte is dropped.
            var pcm = new float[bytes.Length / 2];
            for (int i = 0; i < pcm.Length; i++)
                pcm[i] = (short)(bytes[i * 2] | bytes[i * 2 + 1] << 8) / 32768f;
            var create = clipType.GetMethod("Create", new[] { typeof(string), typeof(int), typeof(int), typeof(int), typeof(bool) });
            // Samples are interleaved stereo, so the length in frames is half the sample count.
            // For example, 88200 floats make 44100 frames, which is one second at 44100 Hz.
            clip = (UnityEngine.Object)create.Invoke(null, new object[] { "IndianRingtone", pcm.Length / 2, 2, 44100, false });
            clipType.GetMethod("SetData", new[] { typeof(float[]), typeof(int) })
                    .Invoke(clip, new object[] { pcm, 0 });
            // This keeps Unity from saving the clip with a scene or unloading it as unused.
            clip.hideFlags = HideFlags.HideAndDontSave;
            return clip;
        }

        // Every source under the ringing objects gets the new clip, looping
        // at full volume.
        private static void BeforeDeskRing(object __instance)
        {
            try
            {
                var ring = Clip();
                // A field that is missing or of another type throws here, and the catch logs it.
                var sources = (GameObject[])AccessTools.Field(__instance.GetType(), "phoneRingAudio")
                    .GetValue(__instance);
                if (sources == null) return;
                foreach (var go in sources)
                {
                    if (go == null) continue;
                    // Inactive children are included, so sources that are enabled later already
                    // hold the new clip.
                    foreach (var src in go.GetComponentsInChildren(sourceType, true))
                    {
                        var clipProp = sourceType.GetProperty("clip");
                        // The clip is reassigned only when it differs, so a source that already
                        // holds it is left as is.
                        if ((UnityEngine.Object)clipProp.GetValue(src, null) != ring)
                            clipProp.SetValue(src, ring, null);
                        sourceType.GetProperty("loop").SetValue(src, true, null);
                        sourceType.GetProperty("volume").SetValue(src, 1f, null);
                    }
                }
            }
            catch (Exception e) { log.LogError(e); }
        }

        // Once the phone starts ringing, play every active source that is
        // not playing yet.
        private static void AfterDeskRing(object __instance, bool __0)
        {
            // A false first argument means ringing is being turned off. A null sourceType means no
            // clip has been built yet, so there is nothing to start.
            if (!__0 || sourceType == null) return;
            try
            {
                var sources = (GameObject[])AccessTools.Field(__instance.GetType(), "phoneRingAudio")
                    .GetValue(__instance);
                if (sources == null) return;
                foreach (var go in sources)
                {
                    // Unlike the prefix, this path skips inactive objects and their inactive
                    // children, so only sources that can actually sound are started.
                    if (go == null || !go.activeInHierarchy) continue;
                    foreach (var src in go.GetComponentsInChildren(sourceType))
                        if (!(bool)sourceType.GetProperty("isPlaying").GetValue(src, null))
                            sourceType.GetMethod("Play", Type.EmptyTypes).Invoke(src, null);
                }
            }
            catch (Exception e) { log.LogError(e); }
        }

        // The monitor plays its ring from its own clip; swap it and raise
        // its volume to full.
        private static void BeforeMonitorRing(object __instance)
        {
            try
            {
                var clipField = AccessTools.Field(__instance.GetType(), "phoneRingClip");
                // The clip is swapped only when one is already set, so a monitor configured
                // without a ring clip stays silent.
                if ((UnityEngine.Object)clipField.GetValue(__instance) != null) clipField.SetValue(__instance, Clip());
                AccessTools.Field(__instance.GetType(), "phoneRingVolume")
                    .SetValue(__instance, 1f);
            }
            catch (Exception e) { log.LogError(e); }
        }
    }
}
