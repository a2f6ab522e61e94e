/*
 * Checks by short id whether a hero, a hero's skin or an avatar is available; Update takes new
 * AvailableFeatures data.
 */
namespace Shared.Meta.FeaturesDescriptions
{
	public interface IAvailableFeatures
	{
		bool IsHeroAvailable(short heroDescId);

		bool IsSkinAvailable(short heroDescId, short skinDescId);

		bool IsAvatarAvailable(short avatarDescId);

		void Update( AvailableFeatures data );
	}
}
