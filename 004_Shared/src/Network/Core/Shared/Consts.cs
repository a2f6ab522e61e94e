/*
 * Core networking contracts. An endpoint reports its state, remote host and statistics, and can
 * send MessageData or close. A processor handles remote calls arriving on an endpoint. Consts
 * holds -1 as the invalid client id and a response-waiter timeout.
 */
using System.Net.Sockets;

namespace Network.Core.Shared
{
	public delegate void ThreadTask();
}

namespace Network.Core
{
	public interface IEndPoint
	{
		EndPointState State { get; }
		string RemoteHost { get; }
		EndpointStatistic Statistics { get; }

		void SendData(MessageData data);
		void CloseConnection();
	}

	public interface IRCallProcessor
	{
		void ProcessRCall(IEndPoint endPoint, MessageData data);
	}

	public static class Consts
	{
		public const int INVALID_CLIENT_ID = -1;
		public const double RESPONSE_WAITER_TIMEOUT = 10 * 60.0; // 10 min = 600 sec
	}
}
