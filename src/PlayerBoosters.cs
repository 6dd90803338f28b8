/*
 * Holds the save's count of each booster kind; all counts start at 0.
 */
using UnityEngine;

[System.Serializable]
public class PlayerBoosters { 
    public int Shovel;
    public int Magnet;
    public int MagicBean;
    public int Lens;
    public int ExtraCards;

    public PlayerBoosters() {
    }
}
