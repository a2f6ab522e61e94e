/*
 * ProfileInfoProvider's requests: a section asked for and not cached is asked of the meta server
 * (command PROFILE); its answer is stored (SetSectionInfo, through the section's response handler),
 * a refusal stores null, which answers the waiting screen with null. Only the rates (Stats,
 * ProfileSubCommand.GetRates) are asked for; another section is answered null at once.
 */
namespace Client.UI
{
	using MetaGame;
	using Shared.Protocol;

	public partial class ProfileInfoProvider
	{
		private void RequestInfo(long playerID, PlayerProfileSectionType type)
		{
			var query = type == PlayerProfileSectionType.Stats
				? _contextHelper.Network.SendQuery((MetaCommand)Protocol.Command.PROFILE, (byte)ProfileSubCommand.GetRates, new ProfileRequest(playerID), this)
				: null;
			if (query == null)
			{
				SetNullSectionInfo(playerID, type);
				return;
			}
			query.ResponseHandler(message =>
			{
				if (message.IsOk)
				{
					HandleRatesResponse(playerID, message.ResponseData);
				}
				else
				{
					Log.w("Profile: the rates of {0} refused ({1})", playerID, message.ResponseState);
					SetNullSectionInfo(playerID, type);
				}
			});
		}
	}
}
