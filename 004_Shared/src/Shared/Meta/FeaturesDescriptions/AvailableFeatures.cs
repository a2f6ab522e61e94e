/*
 * Holds the lists of unlocked heroes, skins and avatars and answers lookups by id. An empty skin
 * or avatar list means every skin or avatar is treated as available. SetupAvailability must run
 * whenever the arrays change so that the flags match them. Serialize writes only the three arrays.
 */
using Shared.BinarySerializer;

namespace Shared.Meta.FeaturesDescriptions
{
	public sealed class AvailableFeatures : IDataStruct, IAvailableFeatures
	{
		HeroDesc[] mAvailableHeroes;
		SkinDesc[] mAvailableSkins;
		AvatarDesc[] mAvailableAvatars;
		
		/// <summary>
		/// Each flag is true when its array is null or empty; otherwise only listed ids pass.
		/// </summary>
		bool allSkinsAvailable;
		bool allAvatarsAvailable;
		
		/// <summary>
		/// Chains to the default constructor first, then replaces its empty arrays and recomputes
		/// the flags.
		/// </summary>
		public AvailableFeatures(HeroDesc[] availableHeroes, SkinDesc[] availableSkins, AvatarDesc[] availableAvatars)
			: this()
		{
			mAvailableHeroes = availableHeroes;
			mAvailableSkins = availableSkins;
			mAvailableAvatars = availableAvatars;

			SetupAvailability();
		}
		
		/// <summary>
		/// The default instance has no entries and reports every skin and avatar as available.
		/// </summary>
		public AvailableFeatures()
		{
			mAvailableHeroes = new HeroDesc[0];
			mAvailableSkins = new SkinDesc[0];
			mAvailableAvatars = new AvatarDesc[0];

			allSkinsAvailable = true;
			allAvatarsAvailable = true;
		}
		
		public HeroDesc[] Heroes
		{
			get { return mAvailableHeroes; }
		}

		public SkinDesc[] Skins
		{
			get { return mAvailableSkins; }
		}

		public AvatarDesc[] Avatars
		{
			get { return mAvailableAvatars; }
		}

		public bool IsHeroAvailable(short heroDescId)
		{
			// Linear scan that skips null entries; an id matches on HeroDescId alone.
			for(int i = 0; i < mAvailableHeroes.Length; ++i)
			{
				var hero = mAvailableHeroes[i];
				if(hero != null && hero.HeroDescId == heroDescId)
					return true;
			}
			
			return false;
		}

		public bool IsSkinAvailable(short heroDescId, short skinDescId)
		{
			for(int i = 0; i < mAvailableSkins.Length; ++i)
			{
				var skin = mAvailableSkins[i];
				// A skin matches only when both its hero id and its skin id match.
				if(skin != null && skin.HeroDescId == heroDescId && skin.SkinDescId == skinDescId)
					return true;
			}
			
			return allSkinsAvailable;
		}
		
		public bool IsAvatarAvailable(short avatarDescId)
		{
			for(int i = 0; i < mAvailableAvatars.Length; ++i)
			{
				var avatar = mAvailableAvatars[i];
				if(avatar != null && avatar.AvatarDescId == avatarDescId)
					return true;
			}
			
			return allAvatarsAvailable;
		}

		/// <summary>
		/// Takes the other instance's array references, so both instances share the same arrays
		/// afterwards.
		/// </summary>
		public void Update(AvailableFeatures data)
		{
			mAvailableHeroes = data.Heroes;
			mAvailableSkins = data.mAvailableSkins;
			mAvailableAvatars = data.Avatars;
			
			SetupAvailability();
		}
		
		void SetupAvailability()
		{
			allSkinsAvailable = true;
			if(mAvailableSkins != null)
				allSkinsAvailable = mAvailableSkins.Length == 0;
			
			allAvatarsAvailable = true;
			if(mAvailableAvatars != null)
				allAvatarsAvailable = mAvailableAvatars.Length == 0;
		}
		
		/// <summary>
		/// Writes heroes, then skins, then avatars; the reading side must use this same order.
		/// </summary>
		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref mAvailableHeroes);
			dst.Add(ref mAvailableSkins);
			dst.Add(ref mAvailableAvatars);
			
			return true;
		}
	}

	/// <summary>
	/// One unlocked avatar, identified by its id.
	/// </summary>
	public sealed class AvatarDesc : IDataStruct
	{
		public short AvatarDescId;

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref AvatarDescId);
			
			return true;
		}
	}
}
