/*
 * Enumerates outcomes of a rune set update; None is first and so is the enum's default value.
 */
using System.Numerics;
using I2.Loc;
using Client;
using Client.UI;
using Shared;
using Shared.Battle;
using Shared.Battle.TgaUI;
using Shared.Battle.View;
using Shared.BinarySerializer;
using Shared.Meta;
using Shared.Protocol;

public enum RuneSetUpdateResult
{
    None,
    Save,
    Discard,
    Cancel
}
