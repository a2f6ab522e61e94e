#define PG_MODE


using UnityEngine;

using HttpClient;
using Facebook.MiniJSON;
using Meta.Client.Network;
using System.Collections.Generic;
using System.Collections;

public class HttpTest : MonoBehaviour, INetworkResponseListener
{
    private string sesionId = string.Empty;
    private int pid;

    private void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 150, 30), "Create guest"))
        {
            string url = RequestBase.concatUrl(GameConfig.GetInstance().authServerAddress.Data, "create_guest");
            HttpClient.HttpClient.Instance.sendGET(url, null, delegate (IResponse resp)
            {
                if (string.IsNullOrEmpty(resp.getError()))
                {
                    string json = resp.getContent();
                    Log.i(json);
                    string field = "sessionId\":\"";
                    int pos = json.IndexOf(field);
                    this.sesionId = json.Substring(pos + field.Length, 32);

                    field = "playerId\":";
                    pos = json.IndexOf(field);
                    string tmp = json.Substring(pos + field.Length);
                    this.pid = int.Parse(tmp.Substring(0, tmp.IndexOf(',')));

                    Log.i("pid: {0}", this.pid);
                }
                else
                {
                    Log.i(resp.getError());
                    if (resp.getContent() != null)
                    {
                        Log.i(resp.getContent());

                    }
                }
            });
        }

        if (GUI.Button(new Rect(10, 50, 150, 30), "Login"))
        {
            string loginData = @"{""sessionId"":""" + sesionId + @""",""protocol"":""fe2f5cf036ff8a3454f35ba94bd34ded"",""resource"":""194b5b0b0d422566e8ab386e5cbbf843"",""client"":""0.0.1""}";
            string url = RequestBase.concatUrl(GameConfig.GetInstance().authServerAddress.Data, "login");
            HttpClient.HttpClient.Instance.sendPOSTJson(url, loginData, delegate (IResponse resp)
            {
                if (string.IsNullOrEmpty(resp.getError()))
                {
                    string json = resp.getContent();
                    Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
                    object hort = dict["host"];
                    object port = dict["port"];
                    object srv = dict["srv"];
                    object key = dict["key"];

#if PG_MODE
                    Log.i("srv: {0}", srv);
#endif
                    Log.i(json);

                    IMetaNetwork network = Client.Network.NetworkLayer.Instance.CreateMetaNetwork(pid);
#if PG_MODE
                    bool isConnecting = network.connectToFrontServer("photon|127.0.0.1:4530|MetaServer.No1|tcp", (string)key);
#endif
                    network.onConnect = () =>
                    {
                        Log.i("++++ connect");
                    };
                }
                else
                {
                    Log.i(resp.getError());
                    if (resp.getContent() != null)
                    {
                        Log.i(resp.getContent());

                    }
                }
            });
        }
        
        if (GUI.Button(new Rect(10, 90, 150, 30), "Join Battle"))
        {
            Shared.Protocol.JoinBattleRequest req = new Shared.Protocol.JoinBattleRequest();
            req.locationId = Shared.Battle.BattleScriptType.Demo;

            Client.Network.NetworkLayer.Instance.MetaNetwork.enqueueToSend(MetaGame.MetaCommand.Matchmaker
                                                                           , (byte)MetaGame.MatchmakerSubCommand.JoinBattle, req, this)
                                                                           .ResponseHandler((ClientMessage msg) => {
                Log.i("Response {0}", msg.ResponseState);
            });

            Log.i("send Join Battle");
        }

        if (GUI.Button(new Rect(10, 130, 150, 30), "Set Hero"))
        {
            Client.Network.NetworkLayer.Instance.MetaNetwork.enqueueToSend(MetaGame.MetaCommand.Matchmaker
                                                                       , (byte)MetaGame.MatchmakerSubCommand.SelectHero, null, this)
                                                            .ResponseHandler((ClientMessage msg) => {
                Log.i("Response {0}", msg.ResponseState);
            });
            
            Log.i("send Set Hero");
        }

        if (GUI.Button(new Rect(10, 170, 150, 30), "Leave Battle"))
        {
            Client.Network.NetworkLayer.Instance.MetaNetwork.enqueueToSend(MetaGame.MetaCommand.Matchmaker
                                                                       , (byte)MetaGame.MatchmakerSubCommand.Leave, null, this)
                                                            .ResponseHandler((ClientMessage msg) => {
                Log.i("Response {0}", msg.ResponseState);
            });
            Log.i("send Leave Battle");
        }

        if (GUI.Button(new Rect(10, 210, 150, 30), "Force Start Battle"))
        {
            Shared.Protocol.JoinBattleRequest req = new Shared.Protocol.JoinBattleRequest();
            req.locationId = Shared.Battle.BattleScriptType.Demo;
            req.matchNow = true;

            Client.Network.NetworkLayer.Instance.MetaNetwork.enqueueToSend(MetaGame.MetaCommand.Matchmaker
                                                                           , (byte)MetaGame.MatchmakerSubCommand.JoinBattle, req, this)
                                                                           .ResponseHandler((ClientMessage msg) => {
                Log.i("Response {0}",  msg.RequestData);
                StartCoroutine(waitMakeTeam());
            });

            Log.i("send Force Start Battle");
        }

        if (GUI.Button(new Rect(10, 250, 150, 30), "Get Statistic"))
        {
            Shared.Protocol.MatcheMakerStatisticsRequest req = new Shared.Protocol.MatcheMakerStatisticsRequest(Shared.Protocol.MatchMakerBasketType.Pvp, Shared.Battle.BattleScriptType.Demo);
            Client.Network.NetworkLayer.Instance.MetaNetwork.enqueueToSend(MetaGame.MetaCommand.Statistic
                                                                            , (byte)MetaGame.StatisticSubCommand.MatchMakerStatistics, req, this)
                                                            .ResponseHandler((ClientMessage msg) =>
            {
                Shared.Meta.MatchmakerStatData.MatchmakerHoarder data = msg.ResponseData as Shared.Meta.MatchmakerStatData.MatchmakerHoarder;
                if (data == null)
                {
                    Log.i("Response {0}", msg.ResponseState);
                    return;
                }
                Log.i("Response - m:{0} t:{1}", data.PlayersCount, data.AvgTime);
            });
            Log.i("send Get Statistic");
        }

        if (GUI.Button(new Rect(10, 290, 150, 30), "Check battle"))
        {
        }

        if (GUI.Button(new Rect(10, 330, 150, 30), "Check hero"))
        {
        }

        if (GUI.Button(new Rect(10, 370, 150, 30), "View hero"))
        {
            Shared.Protocol.ViewHeroRequest req = new Shared.Protocol.ViewHeroRequest(3);
            Client.Network.NetworkLayer.Instance.MetaNetwork.enqueueToSend(MetaGame.MetaCommand.Matchmaker
                                                                                   , (byte)MetaGame.StatisticSubCommand.ViewHero, req, this)
                                                                    .ResponseHandler((ClientMessage msg) => {
                Log.i("response ViewHero");
            });
            Log.i("send View hero");
        }

        if (GUI.Button(new Rect(10, 450, 150, 30), "Find player by name"))
        {
            Shared.Protocol.PlayerNameRequest req = new Shared.Protocol.PlayerNameRequest() { playerName = "Guest 60"};
            Client.Network.NetworkLayer.Instance.MetaNetwork.enqueueToSend(MetaGame.MetaCommand.ProfileCommands
                                                                        , (byte)MetaGame.ProfileCommandsSubCommand.FindLoginByName, req, this)
                                                            .ResponseHandler((ClientMessage msg) => {
                Log.i("response FindPlayerByName");
            });
            Log.i("send FindPlayerByName");
        }
    }

    IEnumerator waitMakeTeam()
    {
        yield return new WaitForSeconds(3);
        Log.i("send AcceptTeam");
        Client.Network.NetworkLayer.Instance.MetaNetwork.enqueueToSend(MetaGame.MetaCommand.Matchmaker
                                                                       , (byte)MetaGame.MatchmakerSubCommand.AcceptTeam, null, this)
                                                                       .ResponseHandler((ClientMessage msg) => {
            Log.i("send SelectHero");
        });
    }
}
