/*
 * Plays named sound clips through one shared AudioSource and spawns particle prefabs. A sound is
 * looked up by name in sounds, and lastPlayTimes, keyed by the same name, throttles repeats.
 * Volume and pitch are written onto the shared source before each PlayOneShot, so each call sets
 * them afresh. SummonParticle picks the first prefab in particles that carries a component of type
 * T and instantiates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundPlaySettings
{
    public float volume = 1f;
    public float pitch = 1f;
}

public class EffectsManager : SinglentonMonoBehaviour<EffectsManager>
{
    [Serializable]
    public class SoundUnit
    {
        public string name;
        public AudioClip clip;
    }

    public AudioSource audioSource;
    public List<SoundUnit> sounds = new List<SoundUnit>();
    public string[] playerImpactSounds;
    public string[] playerScreamSounds;
    // Particle prefabs, each found by the particle component on it.
    public List<Transform> particles = new List<Transform>();

    /// <summary>
    /// The last unscaled play time for each sound name. It is written only when a clip was found
    /// and played, so unknown names never enter it.
    /// </summary>
    Dictionary<string, float> lastPlayTimes = new Dictionary<string, float>();

    /// <summary>
    /// Skips the sound when the same name played less than minRepeatInterval real seconds ago, so
    /// rapid repeats (shots, restarts) do not stack up.
    /// </summary>
    public void PlaySoundOnce(string soundName, SoundPlaySettings settings, float minRepeatInterval = 0f)
    {
        // With minRepeatInterval 0.5 and a last play at 10.0, a call at 10.3 is skipped and a call
        // at 10.5 plays. With the default of 0, the test is never true, so nothing is skipped.
        if (lastPlayTimes.TryGetValue(soundName, out float lastTime) && Time.unscaledTime < lastTime + minRepeatInterval)
        {
            return;
        }
        // The first entry whose name matches wins, and a name with no entry plays nothing.
        var sound = sounds.Find(s => s.name == soundName);
        if (sound == null)
        {
            return;
        }
        lastPlayTimes[soundName] = Time.unscaledTime;
        audioSource.volume = settings.volume;
        audioSource.pitch = settings.pitch;
        audioSource.PlayOneShot(sound.clip);
    }

    public string GetPlayerRandomImpactSoundName()
    {
        // Integer Random.Range leaves out its upper bound, so every index from 0 to Length − 1 can
        // be picked.
        return playerImpactSounds[UnityEngine.Random.Range(0, playerImpactSounds.Length)];
    }

    public string GetPlayerRandomScreamSoundName()
    {
        return playerScreamSounds[UnityEngine.Random.Range(0, playerScreamSounds.Length)];
    }

    public void SummonParticle<T>(Vector3 position, Quaternion rotation)
    {
        // The prefab is matched by component type, not by name, and the first one in list order
        // wins.
        var prefab = particles.Find(p => p.GetComponent<T>() != null);
        Instantiate(prefab, position, rotation);
    }
}
