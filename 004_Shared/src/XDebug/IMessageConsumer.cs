/*
 * Builds debug messages for a battle view and delivers them to consumers. Each message class holds
 * the data for one request and writes its fields to a binary serializer in a fixed order. The
 * requests are: show a prefab at a position for a time, remove it by GUID, set text at a label
 * path, or set or clear a named entity property. Messager passes each message, with a player role,
 * to every registered consumer in registration order and forwards flush calls the same way. Sender
 * builds one message per call.
 */
using System.Collections.Generic;
using Shared;
using Shared.BinarySerializer;
using Shared.Battle;
using Geom3d;

namespace XDebug 
{
	public class InstantiatePrefabMessage :  IDataStruct 
	{
		public string GUID;
		public string Path;
		public Vector3 Position;
		public float Duration;

		public InstantiatePrefabMessage()
		{}

		public InstantiatePrefabMessage(string GUID, string path, Vector3 pos , float duration)
		{
			this.GUID = GUID;
			this.Path = path;
			this.Position = pos;
			this.Duration = duration;
		}

		/// <summary>
		/// Fields are written in declaration order, with Position as three separate floats, so the
		/// reading side must take them in exactly that order; the result is always true.
		/// </summary>
		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref GUID);
			dst.Add(ref Path);
			dst.Add(ref Position.x);
			dst.Add(ref Position.y);
			dst.Add(ref Position.z);
			dst.Add(ref Duration);
			return true;
		}

	};

	public class DestroyInstance : IDataStruct
	{
		public string GUID;

		public DestroyInstance()
		{
		}

		public DestroyInstance(string ID)
		{
			GUID = ID;
		}

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref GUID);
			return true;
		}
	};


	public class SetTextMessage : IDataStruct
	{
		public string ID;
		public string TextPath;
		public string Text;

		public SetTextMessage()
		{
		}

		public SetTextMessage(string id, string textPath, string text)
		{
			ID = id;
			TextPath = textPath;
			Text = text;
		}

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref ID);
			dst.Add(ref TextPath);
			dst.Add(ref Text);
			return true;
		}
	};

	public class SetEntityProperty : IDataStruct
	{
		public ID<IEntity> ID;
		public string Property;
		public string Value;

		public SetEntityProperty()
		{
		}

		public SetEntityProperty(ID<IEntity> id, string property, string value)
		{
			ID = id;
			Property = property;
			Value = value;
		}

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref ID);
			dst.Add(ref Property);
			dst.Add(ref Value);
			return true;
		}
	};

	public class RemoveEntityProperty : IDataStruct
	{
		public ID<IEntity> ID;
		public string Property;

		public RemoveEntityProperty()
		{
		}

		public RemoveEntityProperty(ID<IEntity> id, string property)
		{
			ID = id;
			Property = property;
		}

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref ID);
			dst.Add(ref Property);
			return true;
		}
	};

	public class Messager<T>
	{
		/// <summary>
		/// This is a plain list, so a consumer added twice receives every message twice, and
		/// RemoveConsumer drops only the first match.
		/// </summary>
		List<IMessageConsumer<T>> consumers = new List<IMessageConsumer<T>>();

		public void AddConsumer(IMessageConsumer<T> consumer)
		{
			consumers.Add(consumer);
		}

		public void RemoveConsumer(IMessageConsumer<T> consumer)
		{
			consumers.Remove(consumer);
		}

		protected void SendMessage(BattleTopology.PlayerRole role, T message)
		{
			// Consumers must not add or remove consumers while handling a message, since changing
			// the list during this foreach throws InvalidOperationException.
			foreach (IMessageConsumer<T> consumer in consumers)
			{
				consumer.ProcessMessage(role, message);
			}
		}

		public void Flush(Shared.Battle.BattleTopology.PlayerRole role)
		{
			foreach (IMessageConsumer<T> consumer in consumers)
			{
				consumer.Flush(role);
			}
		}

		public void FlushAll()
		{
			foreach (IMessageConsumer<T> consumer in consumers)
			{
				consumer.FlushAll();
			}
		}
	};

	public  class Sender : Messager<IDataStruct>
	{
		public Sender()
		{}

		/// <summary>
		/// When no duration is given, -1 is sent unchanged; the consumer decides what a negative
		/// duration means.
		/// </summary>
		public void InstantiatePrefab(BattleTopology.PlayerRole role, string id, string path, Vector3 pos, float duration = -1)
		{
			SendMessage(role, new InstantiatePrefabMessage(id, path, pos, duration));
		}

		public void DestroyInstance(BattleTopology.PlayerRole role, string id)
		{
			SendMessage(role, new DestroyInstance(id));
		}

		public void SetText(BattleTopology.PlayerRole role, string id, string labelPath, string text)
		{
			SendMessage(role, new SetTextMessage(id, labelPath, text));
		}

		public void SetEntityProperty(BattleTopology.PlayerRole role, ID<IEntity> entityID, string property, string value)
		{
			SendMessage(role, new SetEntityProperty(entityID, property, value));
		}

		public void RemoveEntityProperty(BattleTopology.PlayerRole role, ID<IEntity> entityID, string property)
		{
			SendMessage(role, new RemoveEntityProperty(entityID, property));
		}

		public void RemoveAllEntitiesProperty(BattleTopology.PlayerRole role, string property)
		{
			// Sends ID<IEntity>.Invalid in place of a real entity id, which is all that sets this
			// apart from removing the property from one entity.
			SendMessage(role, new RemoveEntityProperty(ID<IEntity>.Invalid, property));
		}
	
	};
}
