/*
 * A mutable record of one friend that the UI fills either by copying another FriendData or from a
 * server FriendInfo. The CreateFrom factories wrap the matching UpdateFrom.
 */
using UnityEngine;
using Shared;
using Shared.Protocol;
using Shared.CommonData;

namespace Client.UI
{
	public class FriendData
	{
		public long Id;
		public string Name;
		public short AvatarID;
		public int Level;
		public double Rating;
		public bool IsRecentPlayed;
		public FriendOnlineStatus OnlineStatus;
		public FriendRequestStatus Relationship;
		public AccountType AccountType;

		public FriendData() {}

		/// <summary>
		/// Copies all nine fields, so afterwards this instance equals the source field by field.
		/// </summary>
		public void UpdateFrom(FriendData from)
		{
			Id = from.Id;
			Name = from.Name;
			AvatarID = from.AvatarID;
			Level = from.Level;
			Rating = from.Rating;
			IsRecentPlayed = from.IsRecentPlayed;
			OnlineStatus = from.OnlineStatus;
			Relationship = from.Relationship;
			AccountType = from.AccountType;
		}

		/// <summary>
		/// Takes server fields; IsRecentPlayed, AvatarID, Rating and AccountType are left unchanged
		/// because FriendInfo does not supply them.
		/// </summary>
		public void UpdateFrom(FriendInfo info)
		{
			Id = info.playerId;
			Name = info.name;
			Level = info.level;
			OnlineStatus = info.onlineStatus;
			Relationship = info.relationship;
		}

		public static FriendData CreateFrom(FriendData from)
		{
			FriendData data = new FriendData();
			data.UpdateFrom(from);
			return data;
		}

		/// <summary>
		/// Fields that FriendInfo lacks keep their defaults on the new object: AvatarID 0, Rating
		/// 0, IsRecentPlayed false and the default AccountType.
		/// </summary>
		public static FriendData CreateFrom(FriendInfo info)
		{
			FriendData data = new FriendData();
			data.UpdateFrom(info);
			return data;
		}
	}
}
