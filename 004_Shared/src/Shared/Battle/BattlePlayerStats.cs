/*
 * Holds one player's battle results plus the artefacts they used, and moves them through a single
 * Serialize that both writes and reads. The base stats go first, then the name, the account type
 * and the artefact list. A reader must take the fields in the same order the writer sent them.
 */
using Shared.CommonData;
using Shared.BinarySerializer;
using System.Collections.Generic;


namespace Shared.Battle
{
  public class BattlePlayerStats : BattleStats
  {
    public string Name;

    public AccountType AccountType;

    public readonly List<UsedArtefact> UsedArtefacts = new List<UsedArtefact>();

    public BattlePlayerStats() { }

    public void AddUsedArtefact(short descId, byte level)
    {
      UsedArtefacts.Add(new UsedArtefact(descId, level));
    }

    /// <summary>
    /// Scans the list by descriptor id only. The level is ignored, and duplicates added by
    /// AddUsedArtefact still count as one match.
    /// </summary>
    public bool ContainsUsedArtefact(short descId)
    {
      for (int i = UsedArtefacts.Count, upper = 0; upper < i; ++upper)
      {
        if (UsedArtefacts[upper].DescId == descId)
          return true;
      }
      return false;
    }


    public override bool Serialize(IBinarySerializer dst)
    {
      if (!base.Serialize(dst))
        return false;

      dst.Add(ref Name);

      // The enum travels as one byte, and on a reader the byte read back is cast into AccountType.
      byte acc = (byte)AccountType;
      dst.Add(ref acc);
      if (dst.isReader())
        AccountType = (AccountType)acc;

      SerializeUsedArtefacts(dst);
      return true;
    }

    private void SerializeUsedArtefacts(IBinarySerializer dst)
    {
      if (dst.isReader())
        ReadUsedArtefacts(dst);
      else
        WriteUsedArtefacts(dst);
    }

    private void ReadUsedArtefacts(IBinarySerializer dst)
    {
      // Clearing first means reading into a reused instance replaces the list rather than
      // appending to it.
      UsedArtefacts.Clear();

      byte size = 0;
      dst.Add(ref size);
      for (int i = 0; i < size; ++i)
      {
        UsedArtefact useArt = new UsedArtefact();
        useArt.Serialize(dst);
        UsedArtefacts.Add(useArt);
      }
    }

    private void WriteUsedArtefacts(IBinarySerializer dst)
    {
      // The count is sent as a single byte, and the reader loops exactly that many times.
      byte size = (byte)UsedArtefacts.Count;
      dst.Add(ref size);
      for (int i = 0; i < size; ++i)
        UsedArtefacts[i].Serialize(dst);
    }

    public struct UsedArtefact
    {
      public short DescId;

      public byte Level;

      public UsedArtefact(short descId, byte level)
      {
        DescId = descId;
        Level = level;
      }

      public void Serialize(IBinarySerializer dst)
      {
        dst.Add(ref DescId);
        dst.Add(ref Level);
      }
    }
  }
}
