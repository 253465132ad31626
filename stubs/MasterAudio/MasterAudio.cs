// Stand-in for the MasterAudio sound library (the audio device): the MasterAudio object placed in each scene and
// its static calls. It keeps the state the game sets — bus mute, playlists muted — and plays nothing, so
// volumes, clips and fades change nothing. A sound asked for gives a result whose variation can be
// stopped or faded out. The scenes declare no playlists, so GrabPlaylist gives null.
// The buses are the scene's MasterAudio object's (a scene builder lists them with AddBus); with no MasterAudio
// in the scene the static calls do nothing, GrabBusByName gives null, and sounds still give a result.
using System.Collections.Generic;
using UnityEngine;

public class MasterAudio : MonoBehaviour
{
    /// <summary>The scene's MasterAudio object (the one last woken that is not destroyed).</summary>
    static MasterAudio current;

    List<GroupBus> groupBuses = new List<GroupBus>();
    bool playlistsMuted;

    void Awake() { current = this; }
    void OnDestroy() { if (ReferenceEquals(current, this)) current = null; }

    static MasterAudio Current => current != null ? current : null;

    /// <summary>For scene builders: declares a bus of this MasterAudio (not muted) and returns it.</summary>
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
        new PlaySoundResult { ActingVariation = new SoundGroupVariation() };

    // ---- Buses

    public static GroupBus GrabBusByName(string busName)
    {
        MasterAudio ma = Current;
        return ma == null ? null : ma.groupBuses.Find(b => b.busName == busName);
    }

    public static void MuteBus(string busName) { GroupBus bus = GrabBusByName(busName); if (bus != null) bus.isMuted = true; }
    public static void UnmuteBus(string busName) { GroupBus bus = GrabBusByName(busName); if (bus != null) bus.isMuted = false; }
    public static void SetBusVolumeByName(string busName, float newVolume) { }

    // ---- Playlists

    public static bool PlaylistsMuted
    {
        get { MasterAudio ma = Current; return ma != null && ma.playlistsMuted; }
        set { MasterAudio ma = Current; if (ma != null) ma.playlistsMuted = value; }
    }

    public static Playlist GrabPlaylist(string playlistName) => null;

    public static void TriggerPlaylistClip(string playlistControllerName, string clipName) { }

    public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime) { }

    [System.Serializable]
    public class Playlist
    {
        public List<MusicSetting> MusicSettings = new List<MusicSetting>();
    }
}

[System.Serializable]
public class GroupBus
{
    public string busName = "";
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

/// <summary>One playing sound. Nothing is heard, so stopping or fading it out changes nothing.</summary>
public class SoundGroupVariation
{
    public void Stop(bool flag = false) { }

    public void FadeOutNow(float fadeTime) { }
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

    void OnEnable() { if (!instances.Contains(this)) instances.Add(this); }
    void OnDisable() { instances.Remove(this); }
}
