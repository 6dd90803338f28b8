// Stand-in for 2D Toolkit (tk2d): sprites that keep only their sprite name, colour and sizes, and
// the sprite animator. Art is blank.
using System;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] string spriteName = "";
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;

    /// <summary>
    /// Only stores the name, so any name is accepted. tk2d looks the name up in the sprite
    /// collection.
    /// </summary>
    public void SetSprite(string name) { spriteName = name; }
    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions = new Vector2(100, 100);
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dRadialSprite : tk2dBaseSprite
{
    public float Value;
    public void SetValue(float v) { Value = v; }
}

[Serializable]
public class tk2dSpriteAnimationClip
{
    public string name;
    public float length = 0.5f;
}

/// <summary>Plays one of its clips, showing the clip's name, then calls AnimationCompleted.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    tk2dSpriteAnimationClip playing;
    float playTime;

    public void Play(string clip)
    {
        playing = Array.Find(clips, c => c.name == clip);
        if (playing == null) { Debug.LogWarning("Unable to find clip named '" + clip + "'"); return; }
        playTime = 0;
        var sprite = GetComponent<tk2dBaseSprite>();
        if (sprite != null) sprite.SetSprite(clip);
    }

    public bool Playing { get { return playing != null; } }

    /// <summary>
    /// Every clip ends after its length and then calls AnimationCompleted once. tk2d steps through
    /// the clip's frames, and a looping clip never completes.
    /// </summary>
    void Update()
    {
        if (playing == null) return;
        playTime += Time.deltaTime;
        if (playTime < playing.length) return;
        var clip = playing;
        playing = null;
        if (AnimationCompleted != null) AnimationCompleted(this, clip);
    }
}
