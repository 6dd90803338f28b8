/*
 * Groups the nine achievements kept in the save. Each is built with its goal count and
 * localization term, so a new save starts every achievement at 0 and not completed.
 */
using UnityEngine;

[System.Serializable]
public class PlayerAchievements {
    public Achievements WildCards;
    public Achievements Lightning;
    public Achievements Magnet;
    public Achievements Beans;
    public Achievements Lens;
    public Achievements ExtraCards;
    public Achievements Stars;
    public Achievements Cards;
    public Achievements Undo;

    public PlayerAchievements() {
        // Goals run from 5 for most boosters up to 500 for Cards. Reaching a goal shows the
        // translated term once.
        WildCards = new Achievements(20, "achievement1");
        Lightning = new Achievements(5, "achievement2");
        Magnet = new Achievements(5, "achievement3");
        Beans = new Achievements(5, "achievement4");
        Lens = new Achievements(5, "achievement5");
        ExtraCards = new Achievements(5, "achievement6");
        Stars = new Achievements(30, "achievement7");
        Cards = new Achievements(500, "achievement8");
        Undo = new Achievements(25, "achievement9");
    }

}
