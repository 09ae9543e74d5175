using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The scene's sound: the pooled sound-effect prefabs, the SoundController with its mixer and
/// effects, and the music with its tempo layers. Clips are blank (a name and a length).
/// </summary>
public static class SceneAudio
{
    /// <summary>The sound-effect prefabs the pools are made from (CreatePulls loads this path).</summary>
    public static void RegisterPrefabs()
    {
        foreach (var name in new[] { "SoundFX", "SoundFXIgnoreTime" })
        {
            var prefab = Engine.CreatePrefab(name);
            prefab.AddComponent<AudioSource>();
            prefab.AddComponent<SoundFX>();
            Engine.RegisterPrefab("Prefabs/Pulls/Sounds", prefab);
        }
    }

    public static void Build()
    {
        var mixer = new AudioMixer { name = "Mixer" };
        foreach (var param in new[] { "masterVol", "masterMusicVol", "masterSfxVol" })
        {
            mixer.SetFloat(param, 0f);
        }
        mixer.SetFloat("sfxPitch", 1f);
        mixer.SetFloat("musicPitch", 1f);

        var sound = Scene.Root("Sound").AddComponent<SoundController>();
        sound.m_audioMixer = mixer;
        // The effects SoundController plays by name ("punch-hit" is also the body's ImpactSoundFX).
        sound.m_fxInfoList = new[] { "coin", "powerup", "punch-hit", "spring", "fire" }
            .Select(n => new SoundController.FXInfo { m_fxName = n, m_clips = new[] { Clip(n, 0.5f) }, m_defaultPitch = 1f })
            .ToArray();

        var music = Scene.Root("Music");
        var controller = music.AddComponent<MusicController>();
        // Menu and game music each get their own object: MusicController tweens and stops
        // a source's fades through its GameObject.
        controller.m_menuSource = Source(Scene.Child(music, "Menu"), Clip("menu-music", 40f));
        controller.m_gameSource = Source(Scene.Child(music, "Game"), Clip("game-music", 60f));
        controller.m_menuSource.loop = controller.m_gameSource.loop = true;
        controller.m_screachSource = Source(music, null);
        controller.m_screachClips = new[] { Clip("screech", 1f) };

        var tempo = music.AddComponent<MusicTempController>();
        tempo.m_bigTubes = new[] { Source(music, Clip("big-tube", 1f)) };
        tempo.m_drums = new[] { Source(music, Clip("drum", 0.5f)) };
        tempo.m_smallTube = new AudioSource[0];
        tempo.m_ends = new[] { Source(music, Clip("end", 3f)) };
    }

    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static AudioSource Source(GameObject go, AudioClip clip)
    {
        var source = go.AddComponent<AudioSource>();
        source.clip = clip;
        return source;
    }
}
