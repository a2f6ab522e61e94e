/*
 * Runs one client's side of a battle connection with no battle logic of its own: it answers the
 * server's protocol steps automatically and reports how the connection ended. Incoming calls are
 * only queued by ProcessRCall. Each Service call first sends queued outgoing messages, then
 * services the network, then decodes and handles the queued incoming ones. The expected order is
 * construction, setting OnEndNestDelegate, Connect, then Service called repeatedly. The two queues
 * and the flags are plain fields with no locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Network;
using Network.Core;
using Shared.BinarySerializer;
using Shared.Protocol;

namespace Client.Battle
{
    public class VoidSyncBattleNest : IRCallProcessor
    {
        readonly BattleProtocol.Deserializer mProtocolDeserializer;
        readonly BattleProtocol.Serializer mProtocolSerializer;

        IBaseNetwork mNetwork;

        long mBattleId;
        long mPlayerId;
        /// <summary>
        /// Set once FinishBattle has been handled. It is passed to OnEndNestDelegate to tell a
        /// finished battle from an early disconnect.
        /// </summary>
        bool mOkFinished = false;
        /// <summary>
        /// Guards ProcessDisconnect so OnEndNestDelegate runs at most once.
        /// </summary>
        bool mDisconnected = false;

        readonly Queue<MessageData> mClientToServer = new Queue<MessageData>();
        readonly Queue<MessageData> mServerToClient = new Queue<MessageData>();

        Shared.Battle.BattleTopology.PlayerRole mRole = Shared.Battle.BattleTopology.PlayerRole.InvalidRole;


        public VoidSyncBattleNest(long playerId, int networkDisconnectTimeout, int networkConnectTimeout)
        {
            mPlayerId = playerId;
            mProtocolDeserializer = new BattleProtocol.Deserializer(true);
            mProtocolSerializer = new BattleProtocol.Serializer(false);

            mNetwork = new ClientNetwork(playerId, new Network.Photon.PhotonEndPointFactory(
                new EndPointSettings
                {
                    disconnectTimeout = networkDisconnectTimeout,
                    connectTimeout = networkConnectTimeout
                }), this);

            mNetwork.OnConnect = ProcessConnect;
            mNetwork.OnDisconnect = ProcessDisconnect;
        }


        void IRCallProcessor.ProcessRCall(IEndPoint endPoint, MessageData messageData)
        {
            mServerToClient.Enqueue(messageData);
        }


        public EndNestDelegate OnEndNestDelegate { get; set; }

        void ProcessConnect()
        {
            Log.i("[PID:{0}] - Battle Connection established", mPlayerId);

        }

        /// <summary>
        /// Disconnects after the first are ignored. The delegate receives mOkFinished as it stands
        /// at that moment, together with the disconnect data.
        /// </summary>
        void ProcessDisconnect(DisconnectExtraData data)
        {
            if (!mDisconnected)
            {
                Log.w("[PID:{0}] Got disconnect in battle network {1}", mPlayerId, data);
                if (OnEndNestDelegate != null)
                {
                    OnEndNestDelegate(mOkFinished, data);
                }
                mDisconnected = true;
            }
        }

        void SendMessage(Shared.Protocol.MessageType messageType, IDataStruct data)
        {
            var wrapper = new MessageWrapper(messageType, data);
            using (var res = mProtocolSerializer.ToArray(wrapper))
            {
                // The bytes are taken inside the using block, before res is disposed.
                mClientToServer.Enqueue(new MessageData(res.DataCopy()));
            }
        }


        public void Service()
        {
            // Once ProcessData has cleared mNetwork, queued sends are kept and not sent.
            while (mNetwork != null && mClientToServer.Count > 0)
            {
                mNetwork.Send(mClientToServer.Dequeue());
            }

            if (mNetwork != null)
                mNetwork.Service();

            // Replies queued while processing go into mClientToServer after the send loop has
            // already run, so they leave on the next Service call.
            while (mServerToClient.Count > 0)
            {
                ProcessData(mServerToClient.Dequeue());
            }
        }

        void ProcessData(MessageData data)
        {
            var wrapper = mProtocolDeserializer.FromArray<MessageWrapper>(data.GetData(25));
            if (wrapper == null)
            {
                Log.e("[PID:{0}] Empty message wraper", mPlayerId);
                // An undecodable message stops and drops the network, and later Service calls then
                // skip sending and servicing.
                mNetwork.Stop();
                mNetwork = null;
                return;
            }

            switch (wrapper.Type)
            {
                case Shared.Protocol.MessageType.PrepareForBattle:
                    ProcessPrepareForBattle(wrapper.Data as BattleDescription);
                    break;
                case Shared.Protocol.MessageType.InformClientAboutClientPreparingProgress:
                    ProcessTotalProgressRefresh(wrapper.Data as BattleLoadingProgress);
                    break;
                case Shared.Protocol.MessageType.StartBattle:
                    ProcessStartBattle();
                    break;
                // Server logic data is accepted and ignored.
                case Shared.Protocol.MessageType.ServerLogicData:
                    break;

                case Shared.Protocol.MessageType.FinishBattle:
                    ProcessFinishBattle();
                    break;
                default:
                    Log.e("uncovered {0}", wrapper.Type);
                    break;
            }
        }

        /// <summary>
        /// Records the role and battle id, then queues loading progress of 100 and ReadyForBattle
        /// straight away.
        /// </summary>
        void ProcessPrepareForBattle(BattleDescription battleDesc)
        {
            mRole = battleDesc.Role;
            mBattleId = battleDesc.BattleId;

            SendMessage(Shared.Protocol.MessageType.InformServerAboutClientPreparingProgress, 
                new BattleLoadingProgress(mRole, 100));
            SendMessage(Shared.Protocol.MessageType.ReadyForBattle, null);

        }

        void ProcessTotalProgressRefresh(BattleLoadingProgress progress)
        {
        }

        void ProcessStartBattle()
        {
            Log.i("[PID:{0}] Started battle {1}", mPlayerId, mBattleId);
        }


        /// <summary>
        /// Acknowledges the finish. The flag makes the later disconnect report a normal end.
        /// </summary>
        void ProcessFinishBattle()
        {
            SendMessage(Shared.Protocol.MessageType.FinishBattleReceived, null);
            mOkFinished = true;
        }

        public bool Connect(ServerInfo info, out string error)
        {
            return mNetwork.ConnectToFrontServer(info, out error);
        }
    }
}
