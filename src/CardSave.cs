using System;
using UnityEngine;

/// <summary>
/// Saved state of one card, as it goes into level files, presets and the player's power-ups.
/// </summary>
[Serializable]
public class CardSave
{
    public CardType CardType;
    public int CardNumber;
    public Naipe CardNaipe;
    public bool Flipped;
    /// <summary>
    /// Empty means no obstacle; every caller compares with string.Empty.
    /// </summary>
    public string Obstacle = string.Empty;
    public bool FixedCard;
    public Vector3 Position;
    public Vector3 Rotation;
}
