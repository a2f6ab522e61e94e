/*
 * The party invitation window (GUIPartyMatchmakingInvitationScreenView): while it listens (the
 * main menu's time) it hears the meta server's party invitations (Player.FriendGroupInvite
 * pushes: the inviter's FriendGroupInviteData) and shows the inviter. Accept confirms the
 * invitation (FriendGroupConfirmInvite), reject declines it (FriendGroupRejectInvite), each naming
 * the inviter; the buttons stay locked until the server answers, then the window hides. A refused
 * answer is logged.
 */
using Client.CoreLoop;
using Meta.Client.Network;
using MetaGame;
using Shared.BinarySerializer;
using Shared.Protocol;
using UISystem;

public class GUIPartyMatchmakingInvitationScreenController : BaseWindowController, INetworkResponseListener
{
    private readonly IMetaNetwork _network;
    private FriendGroupInviteData _invite;

    public GUIPartyMatchmakingInvitationScreenController(IMetaNetwork network)
        : base(null, Constants.WindowType.PartyInvitation)
    {
        _network = network;
    }

    private GUIPartyMatchmakingInvitationScreenView LocalView
    {
        get { return View as GUIPartyMatchmakingInvitationScreenView; }
    }

    public void Listen()
    {
        _network.CommandHandler.RegisterLocalCommandHandler(MetaCommand.Player, (byte)PlayerSubCommand.FriendGroupInvite, this, OnInvite);
    }

    public void Stop()
    {
        _network.CommandHandler.RemoveLocalCommandHandlers(this, MetaCommand.Player, (byte)PlayerSubCommand.FriendGroupInvite);
        if (IsActive())
            WindowsPool.Instance.HideWindow(this);
    }

    private void OnInvite(Error code, IDataStruct response)
    {
        var invite = response as FriendGroupInviteData;
        if (invite == null || IsActive())
            return;
        _invite = invite;
        WindowsPool.Instance.ShowWindow(this, Constants.WindowsLayer.High);
    }

    public override void OnWindowWillShow()
    {
        base.OnWindowWillShow();
        LocalView.SetInviterText(_invite.name, default(Shared.CommonData.AccountType), string.Empty);
        LocalView.SetShowOtherServerWarning(false);
    }

    public override void OnWindowDidShow()
    {
        base.OnWindowDidShow();
        // The view drops its listeners on every hide, so they are added at each show.
        LocalView.AddAcceptListener(() => Answer(PlayerSubCommand.FriendGroupConfirmInvite));
        LocalView.AddRejectListener(() => Answer(PlayerSubCommand.FriendGroupRejectInvite));
    }

    private void Answer(PlayerSubCommand command)
    {
        LocalView.LockButtons();
        FriendGroupInviteData invite = _invite;
        var query = _network.SendQuery(MetaCommand.Player, (byte)command, new ObjectValueLong(invite.playerId), this);
        if (query == null)
        {
            WindowsPool.Instance.HideWindow(this);
            return;
        }
        query.ResponseHandler(message =>
        {
            if (message.IsOk)
                Log.i("Party: {0} from {1}", command, invite.name);
            else
                Log.w("Party: {0} from {1} refused ({2})", command, invite.name, message.ResponseState);
            if (IsActive())
                WindowsPool.Instance.HideWindow(this);
        });
    }
}
