/*
 * Carries one cheat command string, which validate limits to MAX_LENGTH characters after trimming.
 */
using Shared.BinarySerializer;


namespace Shared.Protocol
{
		public class CheatData : IDataStruct
		{
				public const int MAX_LENGTH = 64;
				public string command;


				public CheatData()
				{ }


				public CheatData(string command)
				{
						this.command = command;
				}


				public bool Serialize(IBinarySerializer dst)
				{
						dst.Add(ref command);
						return true;
				}


				/// <summary>
				/// Requires a trimmed length of 1 to 64, so a null or whitespace-only command
				/// fails; the stored command itself is left untrimmed.
				/// </summary>
				public bool validate()
				{
						if (command == null)
								return false;
						var str = command.Trim();
						return (str.Length > 0 && str.Length <= MAX_LENGTH);
				}
		}
}
