/*
 * Holds one player's id, score, bot flag and speed, and round-trips them through a space-separated
 * text form. Description writes "id score isBot speed", and the string constructor reads those
 * four fields back in the same order.
 */
using UnityEngine;
using System;
using System.Text;

namespace Fillwords.Models
{
  public class PlayerInfo 
  {
    public string id;
    public int score;
    public bool isBot;
    public int speed = 100;

    private const char Delimiter = ' ';

    public PlayerInfo() { }
    /// <summary>
    /// Any failure, such as fewer than four fields or a non-numeric score, is logged and leaves id
    /// null, which callers check to drop the entry. Fields parsed before the failure keep their
    /// values.
    /// </summary>
    public PlayerInfo(string description)
    {
      try
      {
        var playerData = description.Split(Delimiter);
        this.id = playerData[0];
        this.score = Int32.Parse(playerData[1]);
        this.isBot = Boolean.Parse(playerData[2]);
        this.speed = Int32.Parse(playerData[3]);
      }
      catch (Exception e)
      {
        this.id = null;
        Debug.LogError("Failed to parse PlayerInfo: " + description + ". Exception: " + e);
      }
    }
    public PlayerInfo(string id, int score, bool isBot, int speed = 100)
    {
      this.id = id;
      this.score = score;
      this.isBot = isBot;
      this.speed = speed;
    }

    public string Description()
    {
      return new StringBuilder().Append(id)
        .Append(Delimiter)
        .Append(score)
        .Append(Delimiter)
        .Append(isBot)
        .Append(Delimiter)
        .Append(speed).ToString();
    }
  }
}
