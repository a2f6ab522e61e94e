/*
 * Describes a computer-controlled player by id, name, level and side flag, together with its
 * heroes, each of which has a level plus rune and equipment-level byte arrays.
 */
using System.Collections.Generic;
using System.Linq;

namespace Shared.Bots
{
  public class BotPlayer
  {
    public readonly byte botId;
    public readonly string name;
    public readonly int level;
    public readonly List<Hero> heroes;
    public readonly bool friend;

    public BotPlayer(byte botId, string name, int level, List<Hero> heroes, bool friend)
    {
      this.botId = botId;
      this.name = name;
      this.level = level;
      // Keeps the caller's list itself, so later changes to that list show up here.
      this.heroes = heroes;
      this.friend = friend;
    }

    public Hero findHero(short descId)
    {
      // Returns the first hero with the given descriptor id, or null when none matches, since Hero
      // is a class.
      return heroes.FirstOrDefault(x => x.descId == descId);
    }

    public class Hero
    {
      public readonly short descId;
      public readonly int level;
      public readonly byte[] runes;
      public readonly byte[] equipLevels;

      public Hero(short descId, int level, byte[] runes, byte[] equipLevels)
      {
        this.descId = descId;
        this.level = level;
        this.runes = runes;
        this.equipLevels = equipLevels;
      }
    }
  }
}
