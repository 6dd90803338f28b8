/*
 * Holds the player's save data as serializable classes. A player wraps save data, which keeps
 * per-chapter progress, each with per-level progress, plus boosters, power-ups, story flags and
 * achievements. Chapter and Level lookups create and append a missing entry instead of returning
 * null, so callers can ask for any number. NextLevel records the finished level's result in the
 * active entry and advances the active level and chapter.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using ArabicSupport;
using Newtonsoft.Json;
using System;
using DarkTonic.MasterAudio;
using TMPro;
using System.Linq;


//Arquivo de Save do jogador
[Serializable]
public class StoryDialogs
{
	public bool intro;
	public bool story1;
	public bool story3;
	public bool story5;
	public bool story7;
	public bool story9;
	public bool story11;
	public bool story13;
	public bool story16;
	public bool story20;
	public bool story23;
	public bool story25;
	public bool story28;
	public bool story32;
	public bool story34;
	public bool story37;
	public bool story40;
	public bool story44;
	public bool story48;
	public bool story53;
	public bool story56;
	public bool story59;

	public bool story63;
	public bool story68;
	public bool story72;	
	public bool story74;
	public bool story76;
	public bool story79;
	public bool story83;
	public bool story86;
	public bool story90;
	public bool story94;
	public bool story99;
	public bool story103;
	public bool story109;
	public bool story114;

	public bool tutorial1;
	public bool tutorial2;
	public bool tutorial3;
	public bool tutorial4;
	public bool tutorial5;
	public bool tutorial6;
	public bool tutorial7;
	public bool tutorialbooster;
	public bool Cutscene_Conflict;
	public bool Cutscene_Middle;
	public bool Cutscene_Ending;

	public bool GameCompleted = false;
}

[Serializable]
public class ChapterProgress
{
	public int Chapter;
	public bool Completed;
	public bool Unlocked;
	public List<LevelProgress> LevelProgress = new List<LevelProgress>();
	/// <summary>
	/// Newtonsoft leaves this field out of the JSON save, so only the data fields are written.
	/// </summary>
	[JsonIgnore]
	public ChapterButton ChapterButton;


	/// <summary>
	/// Linear search by level number. A missing level is created and appended, so the list grows
	/// with each new number asked for.
	/// </summary>
	public LevelProgress Level(int _levelNumber)
	{
		foreach (LevelProgress level in this.LevelProgress)
		{
			if (level.level == _levelNumber)
			{
				return level;
			}
		}
		LevelProgress newLevelProgress = new LevelProgress();
		newLevelProgress.level = _levelNumber;
		this.LevelProgress.Add(newLevelProgress);
		return newLevelProgress;

	}

	/// <summary>
	/// Counts three stars per stored level, so 4 entries give 12.
	/// </summary>
	public int TotalStarsNumber()
	{
		int totalMax = 0;
		foreach (LevelProgress level in this.LevelProgress)
		{
			totalMax += 3;
		}
		return totalMax;
	}

	public int TotalStarsAchievedNumber()
	{
		int totalStars = 0;
		foreach (LevelProgress level in this.LevelProgress)
		{
			totalStars += level.Stars;
		}
		return totalStars;
	}

	/// <summary>
	/// Combines both totals as text, so 7 stars over 4 levels gives "7/12".
	/// </summary>
	public string TotalStars()
	{
		int totalStars = 0;
		int totalMax = 0;
		foreach (LevelProgress level in this.LevelProgress)
		{
			totalMax += 3;
			totalStars += level.Stars;
		}
		return totalStars.ToString() + "/" + totalMax.ToString();
	}

	/// <summary>
	/// Returns true for a chapter with no stored levels.
	/// </summary>
	public bool AllLevelsPlayed()
	{
		foreach (LevelProgress level in this.LevelProgress)
		{
			if (!level.Completed)
			{
				return false;
			}
		}

		return true;
	}

	

}

[Serializable]
public class PlayerSaveData
{
	public string Name;
	public int Coin;
	public int ActiveLevelFileName;
	public int ActiveLevel = 1;
	public int ActiveChapter = 1;
	public float MapOffSet = 275;
	public PlayerBoosters Boosters = new PlayerBoosters();
	public List<ChapterProgress> Progress = new List<ChapterProgress>();
	public List<CardSave> PowerUps = new List<CardSave>();
	public StoryDialogs StoryDialogs = new StoryDialogs();
	public PlayerAchievements Achievements = new PlayerAchievements();
	

	/// <summary>
	/// Same lazy creation as Level. A newly created chapter 1 starts unlocked and any other starts
	/// locked.
	/// </summary>
	public ChapterProgress Chapter(int _ChapterNumber)
	{
		foreach (ChapterProgress chapter in this.Progress)
		{
			if (chapter.Chapter == _ChapterNumber)
			{
				return chapter;
			}
		}
		ChapterProgress newChapterProgress = new ChapterProgress();
		newChapterProgress.Chapter = _ChapterNumber;
        if (_ChapterNumber == 1)
        {
            newChapterProgress.Unlocked = true;
        }
		this.Progress.Add(newChapterProgress);
		return newChapterProgress;

	}
}

//Format da classe de save
[Serializable]
public class Player
{
	public PlayerSaveData SaveData = new PlayerSaveData();
    

	public Player(string _name)
	{
		SaveData.Name = _name;

		

	}

	public Player()
	{	

	}

	void Start()
    {
        ;
    }

    public void Update()
    {
        
    }

    

    /// <summary>
    /// Each call goes through both lookups, creating the chapter and level entries on first use and
    /// finding the same entries afterwards.
    /// </summary>
    public LevelProgress ActiveLevelProgress()
    {       
        return SaveData.Chapter(SaveData.ActiveChapter).Level(SaveData.ActiveLevel);
    }

    public void NextLevel()
    {
        ActiveLevelProgress().Completed = true;
		ActiveLevelProgress().Cards = CardBoard.instance.Mesa.Count;
		ActiveLevelProgress().Time = CardBoard.instance.PlayingTickCount;
		// Stars only rise here, so a worse replay keeps the earlier count.
		if (ActiveLevelProgress().Stars < Main.main.CartasToStars(CardBoard.instance.Mesa.Count))
			ActiveLevelProgress().Stars = Main.main.CartasToStars(CardBoard.instance.Mesa.Count);
        SaveData.ActiveLevel++;

        // The chapter's size is the count of stored level entries. With 5 entries, finishing level
        // 5 makes ActiveLevel 6, so play moves to level 1 of the next chapter.
        if (SaveData.ActiveLevel > SaveData.Chapter(SaveData.ActiveChapter).LevelProgress.Count)
        {
            SaveData.ActiveLevel = 1;
            SaveData.ActiveChapter++;
        }

        // Creates the next level's entry if needed and flags it for the unlock animation.
        SaveData.Chapter(SaveData.ActiveChapter).Level(SaveData.ActiveLevel).NeedShowUnlockedAnimation = true;
    }
}
