// Stand-in for the MasterAudio sound library (the audio device): the MasterAudio object placed in each scene and
// its static calls. It keeps the state the game sets — bus mute and volume, playlists muted, each playlist
// controller's clip and volume — and plays nothing. A sound asked for gives a result whose variation can be
// stopped or faded out.
// The buses are the scene's MasterAudio object's (a scene builder lists them with AddBus); with no MasterAudio
// in the scene the static calls do nothing, GrabBusByName and GrabPlaylist give null, and sounds still give a result.
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
    /// <summary>The scene's MasterAudio object (the one last woken that is not destroyed).</summary>
    static MasterAudio current;

    public List<GroupBus> groupBuses = new List<GroupBus>();
    public List<Playlist> musicPlaylists = new List<Playlist>();
    public bool playlistsMuted;

    void Awake() { current = this; }
    void OnDestroy() { if (ReferenceEquals(current, this)) current = null; }

    static MasterAudio Current => current != null ? current : null;

    /// <summary>For scene builders: declares a bus of this MasterAudio (volume 1, not muted) and returns it.</summary>
    public GroupBus AddBus(string busName)
    {
        GroupBus bus = groupBuses.Find(b => b.busName == busName);
        if (bus == null) { bus = new GroupBus { busName = busName }; groupBuses.Add(bus); }
        return bus;
    }

    // ---- Sounds: nothing is heard; each call gives a playing variation of the sound group asked for.

    public static PlaySoundResult PlaySound3DAtTransform(string soundGroupName, Transform sourceTrans, float volumePercentage = 1f) => Play(soundGroupName);
    public static PlaySoundResult PlaySound3DFollowTransform(string soundGroupName, Transform sourceTrans, float volumePercentage = 1f) => Play(soundGroupName);
    public static void PlaySound3DAtTransformAndForget(string soundGroupName, Transform sourceTrans, float volumePercentage = 1f) => Play(soundGroupName);
    public static void PlaySound3DFollowTransformAndForget(string soundGroupName, Transform sourceTrans, float volumePercentage = 1f) => Play(soundGroupName);

    static PlaySoundResult Play(string soundGroupName) =>
        new PlaySoundResult { ActingVariation = new SoundGroupVariation(soundGroupName) };

    // ---- Buses

    public static GroupBus GrabBusByName(string busName)
    {
        MasterAudio ma = Current;
        return ma == null ? null : ma.groupBuses.Find(b => b.busName == busName);
    }

    public static void MuteBus(string busName) { GroupBus bus = GrabBusByName(busName); if (bus != null) bus.isMuted = true; }
    public static void UnmuteBus(string busName) { GroupBus bus = GrabBusByName(busName); if (bus != null) bus.isMuted = false; }
    public static void SetBusVolumeByName(string busName, float newVolume) { GroupBus bus = GrabBusByName(busName); if (bus != null) bus.volume = Mathf.Clamp01(newVolume); }

    // ---- Playlists

    public static bool PlaylistsMuted
    {
        get { MasterAudio ma = Current; return ma != null && ma.playlistsMuted; }
        set { MasterAudio ma = Current; if (ma != null) ma.playlistsMuted = value; }
    }

    public static Playlist GrabPlaylist(string playlistName)
    {
        MasterAudio ma = Current;
        return ma == null ? null : ma.musicPlaylists.Find(p => p.playlistName == playlistName);
    }

    /// <summary>The playlist controller of that object name switches to the clip (its current clip is recorded).</summary>
    public static void TriggerPlaylistClip(string playlistControllerName, string clipName)
    {
        foreach (PlaylistController c in PlaylistController.Instances)
            if (c != null && c.name == playlistControllerName) c.currentClipName = clipName;
    }

    /// <summary>Every playlist controller goes to that volume (at once: nothing is heard fading).</summary>
    public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime)
    {
        foreach (PlaylistController c in PlaylistController.Instances)
            if (c != null) c.playlistVolume = Mathf.Clamp01(targetVolume);
    }

    [System.Serializable]
    public class Playlist
    {
        public string playlistName = "";
        public List<MusicSetting> MusicSettings = new List<MusicSetting>();
    }
}

[System.Serializable]
public class GroupBus
{
    public string busName = "";
    public float volume = 1f;
    public bool isMuted;
}

[System.Serializable]
public class MusicSetting
{
    public bool isLoop = true;
}

/// <summary>What a sound call gives back: the variation that is playing.</summary>
public class PlaySoundResult
{
    public SoundGroupVariation ActingVariation;
}

/// <summary>One playing sound. Nothing is heard; it records whether it is still playing.</summary>
public class SoundGroupVariation
{
    public SoundGroupVariation(string soundGroupName) { SoundGroupName = soundGroupName; IsPlaying = true; }

    public string SoundGroupName { get; }
    public bool IsPlaying { get; private set; }

    /// <summary>Stops the sound. src passes false or nothing; the flag changes nothing here.</summary>
    public void Stop(bool flag = false) { IsPlaying = false; }

    /// <summary>Fades the sound out; with nothing heard it simply stops.</summary>
    public void FadeOutNow(float fadeTime) { IsPlaying = false; }
}

/// <summary>A music player object in the scene; the enabled ones are listed in Instances.</summary>
public class PlaylistController : MonoBehaviour
{
    static readonly List<PlaylistController> instances = new List<PlaylistController>();
    public static List<PlaylistController> Instances
    {
        get { instances.RemoveAll(c => c == null); return instances; }
    }

    public bool isAutoAdvance;
    public string currentClipName = "";
    public float playlistVolume = 1f;

    void OnEnable() { if (!instances.Contains(this)) instances.Add(this); }
    void OnDisable() { instances.Remove(this); }
}
