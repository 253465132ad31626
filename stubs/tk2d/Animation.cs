// Replacement of 2D Toolkit (tk2d): sprite animation. A library holds clips, a clip holds frames, and the
// animator plays a clip frame by frame with game time in its Update, setting its sprite, firing
// AnimationEventTriggered on event frames and AnimationCompleted at the end of a Once clip. There is no art:
// a clip asked for by name that the library lacks is made as a blank one-frame clip of that name. No rendering.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class tk2dSpriteAnimationFrame
{
    /// <summary>The collection of spriteId; none: the animated sprite's own collection.</summary>
    public tk2dSpriteCollectionData spriteCollection;
    /// <summary>The sprite shown on this frame; -1 leaves the sprite as it is (blank art).</summary>
    public int spriteId = -1;
    public bool triggerEvent;
    public string eventInfo = "";
    public int eventInt;
    public float eventFloat;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, PingPong, Once }

    public string name = "";
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;

    public tk2dSpriteAnimationFrame GetFrame(int frame) =>
        frames.Length == 0 ? new tk2dSpriteAnimationFrame() : frames[Mathf.Clamp(frame, 0, frames.Length - 1)];

    /// <summary>A clip with no art: one blank frame shown for half a second, once.</summary>
    internal static tk2dSpriteAnimationClip Blank(string name) => new tk2dSpriteAnimationClip
    {
        name = name ?? "", frames = new[] { new tk2dSpriteAnimationFrame() }, fps = 2f, wrapMode = WrapMode.Once
    };
}

/// <summary>A library of clips, shared by the animators that use it. A scene builder makes one with
/// <c>new tk2dSpriteAnimation()</c> and adds clips to <c>clips</c>.</summary>
public class tk2dSpriteAnimation : Object
{
    public List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>();

    /// <summary>The clip of that name; one the library lacks is added as a blank clip.</summary>
    public tk2dSpriteAnimationClip GetClipByName(string clipName)
    {
        foreach (tk2dSpriteAnimationClip c in clips)
            if (c != null && c.name == clipName) return c;
        tk2dSpriteAnimationClip blank = tk2dSpriteAnimationClip.Blank(clipName);
        clips.Add(blank);
        return blank;
    }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    [SerializeField] tk2dSpriteAnimation library;
    [SerializeField] int defaultClipId;
    /// <summary>Plays the default clip in Start.</summary>
    public bool playAutomatically;
    /// <summary>Seconds of game time between starting a clip and showing its first frame.</summary>
    public float initialDelay;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dSpriteAnimationClip current;
    bool playing;
    float clipTime, delayLeft;
    int step;       // frames entered since the clip's frame 0 (runs on past the end for Loop and PingPong)
    int playCount;  // changes at every start and stop, so a delegate that restarts the animator ends the old run

    /// <summary>The clips; an animator given no library gets an empty one of its own.</summary>
    public tk2dSpriteAnimation Library
    {
        get { if (library == null) library = new tk2dSpriteAnimation(); return library; }
        set => library = value;
    }
    /// <summary>The library's default clip; an empty library gets a blank clip named "default".</summary>
    public tk2dSpriteAnimationClip DefaultClip
    {
        get
        {
            List<tk2dSpriteAnimationClip> clips = Library.clips;
            if (clips.Count == 0) return Library.GetClipByName("default");
            return clips[Mathf.Clamp(defaultClipId, 0, clips.Count - 1)];
        }
    }
    public bool Playing => playing;
    public bool IsPlaying(string clipName) => playing && current != null && current.name == clipName;

    /// <summary>Plays the current clip (the default one at first); a clip already playing goes on.</summary>
    public void Play() => Play(current ?? DefaultClip);
    public void Play(tk2dSpriteAnimationClip clip)
    {
        if (playing && clip == current) return;
        PlayFromFrame(clip, 0);
    }
    public void PlayFromFrame(int frame) => PlayFromFrame(current ?? DefaultClip, frame);
    public void PlayFromFrame(string clipName, int frame) => PlayFromFrame(Library.GetClipByName(clipName), frame);
    public void PlayFromFrame(tk2dSpriteAnimationClip clip, int frame)
    {
        if (clip == null) return;
        current = clip;
        playing = true;
        playCount++;
        step = Mathf.Clamp(frame, 0, Math.Max(0, clip.frames.Length - 1));
        clipTime = step / Fps;
        delayLeft = initialDelay;
        if (delayLeft <= 0f) EnterStep();
    }

    public void Stop()
    {
        playing = false;
        playCount++;
    }
    /// <summary>Stops and shows the clip's first frame again.</summary>
    public void StopAndResetFrame()
    {
        Stop();
        if (current == null) return;
        step = 0;
        clipTime = 0f;
        ShowFrame(0);
    }

    void Start()
    {
        if (playAutomatically && !playing) Play(DefaultClip);
    }

    void Update()
    {
        if (!playing) return;
        int run = playCount;
        float dt = Time.deltaTime;
        if (delayLeft > 0f)
        {
            delayLeft -= dt;
            if (delayLeft > 0f) return;
            dt = -delayLeft;
            delayLeft = 0f;
            EnterStep();
            if (run != playCount) return;
        }
        clipTime += dt;
        int target = Mathf.FloorToInt(clipTime * Fps + 1e-4f);
        int count = Math.Max(1, current.frames.Length);
        while (step < target)
        {
            if (current.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && step + 1 >= count)
            {
                tk2dSpriteAnimationClip done = current;
                Stop();
                AnimationCompleted?.Invoke(this, done);
                return;
            }
            step++;
            EnterStep();
            if (run != playCount) return;
        }
    }

    float Fps => current != null && current.fps > 0f ? current.fps : 30f;

    /// <summary>The clip's frame for the current step, by its wrap mode.</summary>
    int FrameOfStep()
    {
        int count = current.frames.Length;
        if (count <= 1) return 0;
        switch (current.wrapMode)
        {
            case tk2dSpriteAnimationClip.WrapMode.Loop: return step % count;
            case tk2dSpriteAnimationClip.WrapMode.PingPong:
                int k = step % (2 * count - 2);
                return k < count ? k : 2 * count - 2 - k;
            default: return Math.Min(step, count - 1);
        }
    }

    void EnterStep()
    {
        int frame = FrameOfStep();
        ShowFrame(frame);
        if (current.GetFrame(frame).triggerEvent) AnimationEventTriggered?.Invoke(this, current, frame);
    }

    void ShowFrame(int frame)
    {
        tk2dSpriteAnimationFrame f = current.GetFrame(frame);
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (f.spriteId < 0 || sprite == null) return;
        if (f.spriteCollection != null) sprite.Collection = f.spriteCollection;
        sprite.spriteId = f.spriteId;
    }
}
