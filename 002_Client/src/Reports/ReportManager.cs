/*
 * Sends a report against another player for a given battle and hands only the reply's response
 * state back to the caller.
 */
using System;
using Meta;
using Shared.BinarySerializer;
using Meta.Client.Network;
using Shared;
using MetaGame;
using Shared.Meta;
using static Shared.Meta.Common;
using Shared.Meta.Karma;
using Shared.Protocol;

namespace Reports {
  public class ReportManager : Meta.MetaContext.MetaService, INetworkResponseListener {
    public ReportManager() {}

    public void SendReport(IDLong<IPlayer> receiverPlayerId, long battleId, ReportReason reason, Action<Error> onResponse) {
      _metaNetwork.SendQuery((MetaGame.MetaCommand)Protocol.Command.PLAYER_CONTEXT, (byte)Protocol.cToD.SEND_REPORT, new SendReportRequest(reason, receiverPlayerId, battleId), (INetworkResponseListener)this)
        .ResponseHandler(delegate(ClientMessage r) {
          // Logs the request arguments together with the server's response state, whether or not
          // the report succeeded.
          Log.d("ReportManager.SendReport(receiverPlayerId={0}, battleId={1}, reason={2}, onResponse={3}) ResponseState={4}", receiverPlayerId, battleId, reason, onResponse, r.ResponseState);
          // The callback is optional; without it the reply is only logged.
          if (onResponse != null) {
            onResponse(r.ResponseState);
          }
        });
    }
  }
}
