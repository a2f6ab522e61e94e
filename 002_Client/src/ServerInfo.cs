/*
 * Value type grouping a server's address (host and its TCP and UDP ports), name, key and numeric
 * ID; being a struct, it is copied on assignment, so changing a copy leaves the original untouched.
 */
using Network;
using Shared;

public struct ServerInfo
{
	public string ServerAddress;
	public string ServerHost;
	public ushort TcpPort;
	public ushort UdpPort;
	public string ServerName;
	public string ServerKey;//encrypting key
    public long ID;
}
