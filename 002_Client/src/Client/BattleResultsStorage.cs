/*
 * Keeps a queue of finished battle results in a binary file so they can be uploaded to the meta
 * server later. AddResultAndSave goes through Sender.Stop, so the read-add-write runs at once when
 * no upload is active, or else after the active upload has written its unsent items back. SendAll
 * loads the file and sends the first item. It waits for the reply, removes the item on success or
 * bad request, and repeats. Any other outcome writes the remaining list back to the file. The file
 * and the Sender's in-memory list are the shared state, and a non-null Sender.results marks an
 * upload in progress.
 */
using System;
using System.IO;
using Shared.BinarySerializer;
using Shared.Protocol;
namespace Client
{
	public class BattleResultsStorage
	{
		/// <summary>
		/// Uploads the stored results and reads and writes the file through this storage.
		/// </summary>
		private readonly Sender sender;

		private readonly string pathToStorage;

		private readonly Services.Statistic.IPlayerInfoProvider _playerInfoProvider;

		/// <summary>
		/// Default file, used by the single-argument constructor.
		/// </summary>
		private static string PATH_TO_STORAGE = Path.Combine(PersistentDataPath.persistentDataPath, "BattleResults.bytes");

		public BattleResultsStorage(Services.Statistic.IPlayerInfoProvider playerInfoProvider) : this(PATH_TO_STORAGE, playerInfoProvider)
		{
		}

		public BattleResultsStorage(string path, Services.Statistic.IPlayerInfoProvider playerInfoProvider)
		{
			pathToStorage = path;
			sender = new Sender(this);
			_playerInfoProvider = playerInfoProvider;
		}

		/// <summary>
		/// The delegate may run later, from Sender.stopSend after the in-flight reply, and then it
		/// is outside this try block. It re-reads the file inside the delegate, so the items the
		/// upload left unsent are kept alongside the new one.
		/// </summary>
		public void AddResultAndSave(Shared.Meta.BattlePlayerResult[] onlyPlayerResults, Shared.Meta.BattleType battleType, string actId, string missionId, bool completed, int stars, long duration)
		{
			try
			{
				sender.Stop(delegate
				{
					var battleResults = read();
                    // Caps the queue at 5000 items; at or past the cap the new result is dropped,
                    // only logged, and the file is still rewritten.
                    if (battleResults.Count < 5000) 
					{
						battleResults.AddResult(new BattleResults.BattleResultItem(_playerInfoProvider.PlayerID, onlyPlayerResults, battleType, actId, missionId, completed, stars, duration));
					} else {
                        Log.e("Upload of battle results is broken for a long time");
                    }
					write(battleResults);
				});
			}
			catch (Exception e)
			{
				Log.e("Can't save battle results :( {0}", e);
			}
		}

		/// <summary>
		/// A missing file gives an empty list; a parse failure is logged and returns whatever items
		/// were read before it.
		/// </summary>
		private BattleResults read()
		{
			var battleResults = new BattleResults();
			try
			{
				if (File.Exists(pathToStorage))
				{
					var data = File.ReadAllBytes(pathToStorage);
					var dataReader = ProtocolReader.ThreadInstance(Shared.ByteArray.AssumeControl(data), 0);
					battleResults.Serialize(dataReader);
				}
			}
			catch (Exception e)
			{
				Log.e("{0}", e);
			}
			return battleResults;
		}

		/// <summary>
		/// Overwrites the whole file with the current list; unlike read, exceptions from here reach
		/// the caller.
		/// </summary>
		private void write(BattleResults battleResults)
		{
			var dataWriter = Writers.getWriter();
			battleResults.Serialize(dataWriter);
            using (var data = dataWriter.GetByteData()) {
                File.WriteAllBytes(pathToStorage, data.DataCopy());
            }
		}

		/// <summary>
		/// A null network does nothing; otherwise any running upload is stopped and a new one
		/// starts from the file.
		/// </summary>
		public void SendBattleResults(Meta.Client.Network.IMetaNetwork meta)
		{
			if (meta != null)
			{
				sender.SendAll(_playerInfoProvider.PlayerID, meta);
			}
		}

		/// <summary>
		/// Only flags a cancel; it takes effect at the next sendIteration, after any in-flight
		/// reply arrives.
		/// </summary>
		public void StopSend()
		{
			sender.Stop(null);
		}

		/// <summary>
		/// List of pending results whose file layout is defined once in Serialize, used both for
		/// reading and writing.
		/// </summary>
		public class BattleResults: IDataStruct
		{
			public struct BattleResultItem
			{
				public Shared.Meta.BattlePlayerResult[] PlayerResults;
				public Shared.Meta.BattleType BattleType;
				public string ActId;
				public string MissionId;
				public bool Completed;
				public int Stars;
				public long PlayerId;
				public long Duration;

				public BattleResultItem(long playerId, Shared.Meta.BattlePlayerResult[] playerResults, Shared.Meta.BattleType battleType, string actId, string missionId, bool completed, int stars, long duration)
				{
					PlayerId = playerId;
					PlayerResults = playerResults;
					BattleType = battleType;
					ActId = actId;
					MissionId = missionId;
					Completed = completed;
					Stars = stars;
					Duration = duration;
				}
			}

			/// <summary>
			/// Stays null until the first AddResult or a read with a nonzero count; Count reports 0
			/// for null.
			/// </summary>
			private System.Collections.Generic.List<BattleResultItem> battles;

			public int Count
			{
				get
				{
					return battles == null ? 0 : battles.Count;
				}
			}

			public BattleResultItem BattleResult(int i)
			{
				return battles[i];
			}

			public void AddResult(BattleResultItem battleResult)
			{
				if (battles == null)
				{
					battles = new System.Collections.Generic.List<BattleResultItem>();
				}
				battles.Add(battleResult);
			}

			public void RemoveResult(int i)
			{
				battles.RemoveAt(i);
			}

			/// <summary>
			/// Record layout is count, then per item: player results, battle type as int, player
			/// id, act id, mission id, completed, stars, duration. Reader and writer must keep the
			/// same order or stored files stop parsing. A read count of 0 leaves the list as it
			/// was.
			/// </summary>
			public bool Serialize(IBinarySerializer dst)
			{
				if (dst.isReader())
				{
					var resultsCount = 0;
					dst.Add(ref resultsCount);
					if (resultsCount > 0)
					{
						battles = new System.Collections.Generic.List<BattleResultItem>(resultsCount);
						for(var i = 0; i < resultsCount; ++i)
						{
							Shared.Meta.BattlePlayerResult[] playerResults = null;
							dst.Add(ref playerResults);

							var testInt = 0;
							dst.Add(ref testInt);

							var testPlayerId = -1L;
							dst.Add(ref testPlayerId);

							string actId = null;
							dst.Add(ref actId);

							string missionId = null;
							dst.Add(ref missionId);

							bool isCompleted = false;
							dst.Add(ref isCompleted);

							int stars = 0;
							dst.Add(ref stars);

							long duration = 0;
							dst.Add(ref duration);

							battles.Add(new BattleResultItem(testPlayerId, playerResults, (Shared.Meta.BattleType)testInt, actId, missionId, isCompleted, stars, duration));
						}
					}
				}
				else
				{
					int count = battles == null ? 0 : battles.Count;
					dst.Add(ref count);
					if (battles != null)
					{
						for (int i = 0; i < count; ++i)
						{
							var battlesItem = battles[i];

							var arr = battlesItem.PlayerResults;
							dst.Add(ref arr);

							// The enum is widened to int so it matches the int the reader reads
							// back and casts.
							var type = (int)battlesItem.BattleType;
							dst.Add(ref type);
							dst.Add(ref battlesItem.PlayerId);
							dst.Add(ref battlesItem.ActId);
							dst.Add(ref battlesItem.MissionId);
							dst.Add(ref battlesItem.Completed);
							dst.Add(ref battlesItem.Stars);
							dst.Add(ref battlesItem.Duration);
						}
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Drives one upload run at a time; results is non-null only while a run is active, and
		/// postCancelAction collects work to run once it ends.
		/// </summary>
		private class Sender: Meta.Client.Network.INetworkResponseListener
		{
			private BattleResultsStorage storage;
			private BattleResults results;
			private Meta.Client.Network.IMetaNetwork meta;
			private long playerId;

			private bool shouldCancel;
			private System.Action postCancelAction;

			public Sender(BattleResultsStorage s)
			{
				storage = s;
			}

			/// <summary>
			/// A second call first ends the current run, which writes its list to the file, then
			/// reloads that file, so no item is lost between runs.
			/// </summary>
			public void SendAll(long playerId, Meta.Client.Network.IMetaNetwork meta)
			{
				if (results != null)
				{
					stopSend();
				}
				shouldCancel = false;
				this.meta = meta;
				this.playerId = playerId;
				results = storage.read();
				sendIteration();
			}

			public void Stop(System.Action postAction)
			{
				if (results != null)
				{
					shouldCancel = true;
					// Actions are combined, so several results added during one upload all run, in
					// the order they were queued.
					postCancelAction += postAction;
				}
				else if (postAction != null)
				{
					postAction();
				}
			}

			/// <summary>
			/// Writes before clearing and running the queued actions, so those actions read a file
			/// that already holds the unsent items.
			/// </summary>
			private void stopSend()
			{
				storage.write(results);
				results = null;
				if (postCancelAction != null)
				{
					postCancelAction();
					postCancelAction = null;
				}
			}

			/// <summary>
			/// Always sends item 0 and sends the next only after its reply, so at most one query
			/// per run is in flight.
			/// </summary>
			private void sendIteration()
			{
				if (!shouldCancel && results.Count > 0)
				{
					var m = results.BattleResult(0);
					Shared.BinarySerializer.IDataStruct query;
					MetaGame.BattleSubCommand commandType;
					switch (m.BattleType)
					{
						case Shared.Meta.BattleType.AsyncPVE:
							query = new SaveAsyncPveBattleResultRequest(m.BattleType, m.PlayerResults, m.Duration, m.ActId, m.MissionId, m.Completed, m.Stars, false);
							commandType = MetaGame.BattleSubCommand.SaveAsyncPveBattleResult;
							break;
						case Shared.Meta.BattleType.AsyncPVP:
							query = new SaveAsyncBattleResultRequest(m.BattleType, m.PlayerResults, m.Duration);
							commandType = MetaGame.BattleSubCommand.SaveAsyncPvpBattleResult;
							break;
						default:
							Log.e("Wrong battle type in unsended async results");
							stopSend();
							return;
					}

					var sent = results;
					var msg = meta.SendQuery(MetaGame.MetaCommand.Battle, (byte)commandType, query, this, false, 0);
					if (msg != null)
					{
						msg.ResponseHandler((Meta.Client.Network.ClientMessage message) =>
						{
							// The answer to a send that a later SendAll replaced leaves that send's list alone.
							if (results != sent)
							{
								return;
							}
							switch (message.ResponseState)
							{
								case MetaGame.Error.Success:
									results.RemoveResult(0);
									sendIteration();
									break;
								// A rejected item is removed like a sent one, so it is not sent
								// again.
								case MetaGame.Error.BadRequest:
									Log.e("Send Battle Result Bad Request");
									results.RemoveResult(0);
									sendIteration();
									break;
								// Other errors keep the item at the head and end the run; the next
								// SendAll retries it first.
								default:
									Log.e("Send Battle Result {0}", message.ResponseState);
									stopSend();
									break;
							}
						});
					}
					else
					{
						stopSend();
					}
				}
				else
				{
					// Reached on cancel or when the list is empty; an empty list is written back
					// as a count of 0.
					stopSend();
				}
			}
		}
	}
}
