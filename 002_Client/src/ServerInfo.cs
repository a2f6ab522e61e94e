/*
 * Value type grouping a server's address, name, key and numeric ID; being a struct, it is copied
 * on assignment, so changing a copy leaves the original untouched.
 */
using Client.UI;
using Client.Utils;
using Core.GameLoop;
using Network;
using Services.Debug;
using Services.DeviceInfoSender;
using Services.FileLocator;
using Services.Notification;
using Services.Sharing;
using Services.SocialNetwork;
using Services.Statistic;
using Services.Web;
using Services.Web.LeaderBoard;
using Shared;
using Shared.Profile;
using Client.Constants;

public struct ServerInfo
{
	public string ServerAddress;
	public string ServerName;
	public string ServerKey;//encrypting key
    public long ID;
}
