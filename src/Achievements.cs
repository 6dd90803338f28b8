/*
 * Counts progress toward one goal. Setting Qtde to a value above 0 that reaches QtdeToComplete
 * marks the achievement completed once and shows its translated LocID term through
 * Main.main.Achievements.
 */
using UnityEngine;

[System.Serializable]
public class Achievements {
    private int _Qtde;
    public int QtdeToComplete;
    public bool Completed;
    public string LocID;

    public Achievements() {
    }

    public Achievements(int _QtdeToComplete, string _LocID) {
        Qtde = 0;
        QtdeToComplete = _QtdeToComplete;
        Completed = false;
        LocID = _LocID;
    }

    public int Qtde {
        set { 
            this._Qtde = value;
            // A goal of 0 never completes, because Qtde must also be above 0. For the same reason
            // the constructor's Qtde = 0 never reaches Main.main.
            if (Qtde > 0 && Qtde >= QtdeToComplete && !Completed) {
                Completed = true;

                Main.main.Achievements.Show(I2.Loc.LocalizationManager.GetTermTranslation(this.LocID));
            }
        }
        get { return this._Qtde; }
    }
}
