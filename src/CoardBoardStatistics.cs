/*
 * Tracks a board's running combo and coin bonus; reaching the combo threshold sets the level's
 * additive multiplier.
 */
using System;
using UnityEngine;

[Serializable]
public class CoardBoardStatistics
{
    [SerializeField]
    private int _cardsCombo;
    public float CoinBonusMultiplier;

    public CoardBoardStatistics() {
    }

    public int CardsCombo {
        get{
            return _cardsCombo;
        }
        set{
            _cardsCombo = value;
            // Adds 0.1 per card from the threshold on: with threshold 6, a combo of 8 gives 0.3.
            // Lower values leave the multiplier untouched.
            if (_cardsCombo >= CardBoard.instance.ComboStartsWith()){
                Level.instance.ComboMultiplierAdditive = (_cardsCombo - CardBoard.instance.ComboStartsWith() + 1) * 0.1f;
            }
        }
    }
}
