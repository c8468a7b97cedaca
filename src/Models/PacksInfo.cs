/*
 * Singleton holding per-pack settings arrays that converts between a flat score and a (pack,
 * level) pair. The flat score counts all levels across packs. Packs are ordered, so a score is the
 * level counts of all earlier packs plus the level index within the current pack. For in-range
 * values, ScoreToLevelInfo and LevelInfoToScore undo each other.
 */
using UnityEngine;
using Fillwords.Utils.Localization;
using Fillwords.Utils;

namespace Fillwords.Models
{
  public class PacksInfo : Singleton<PacksInfo> 
  {
    public int[] packLevelsCount;
    public Sprite[] packIconSprites;

    public Color[] packColors;

    public int dailyLevelsCount;

    public int PacksCount
    {
      get
      {
        return packLevelsCount.Length;
      }
    }
    public string PackTitle(int packId)
    {
      return LocalizedStringHelper.Instance.LocalizedString(string.Format("Pack{0}.Title", packId), string.Empty);
    }
    /// <summary>
    /// Cached total, where -1 means not yet computed, so changes to packLevelsCount after the first
    /// call are not picked up.
    /// </summary>
    int _totalScore = -1;
    public int TotalScore() // all levels count
    {
      if (_totalScore >= 0)
      {
        return _totalScore;
      }

      _totalScore = 0;
      for (int i = 0; i < packLevelsCount.Length; i++)
      {
        _totalScore += packLevelsCount[i];
      }

      return _totalScore;
    }
    /// <summary>
    /// Subtracts each pack's count while the remainder is at least that count, e.g. counts {10, 20}
    /// and score 15 give (1, 5). A score at or past the total leaves x at -1, e.g. 30 gives (-1,
    /// 0).
    /// </summary>
    public IntVector2 ScoreToLevelInfo(int score)
    {
      IntVector2 levelInfo = new IntVector2(-1, score);
      for (int packIndex = 0; packIndex < packLevelsCount.Length; packIndex++)
      {
        if (packLevelsCount[packIndex] > levelInfo.y)
        {
          levelInfo.x = packIndex;
          break;
        }
        else
        {
          levelInfo.y -= packLevelsCount[packIndex];
        }
      }

      return levelInfo;
    }
    /// <summary>
    /// Adds the counts of all packs before levelInfo.x to the level, e.g. (1, 5) with {10, 20}
    /// gives 15.
    /// </summary>
    public int LevelInfoToScore(IntVector2 levelInfo)
    {
      int score = levelInfo.y;

      for (int packIndex = 0; packIndex < levelInfo.x; packIndex++)
      {
        score += packLevelsCount[packIndex];
      }

      return score;
    }
  }
}
