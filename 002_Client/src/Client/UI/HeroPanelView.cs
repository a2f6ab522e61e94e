using Log = Client.Utils.Log;
using Client.Battle;
using Client.Meta;
using Common.MetaGame;
using Shared.Meta;
using Shared.Common;

using Shared.Meta.Descriptions;
using Shared.Protocol;
using Shared;
using I2.Loc;
using UISystem;
using UnityEngine.UI;
using UnityEngine;
using Shared.Constants;
using TMPro;
using Core.Gameplay.Data;

namespace Client.UI
{
}
