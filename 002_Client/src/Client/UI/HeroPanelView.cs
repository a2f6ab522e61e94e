using Client.Battle;
using Shared.Meta;

using Shared.Protocol;
using Shared;
using I2.Loc;
using UISystem;
using UnityEngine.UI;
using UnityEngine;
using Shared.Constants;
using TMPro;

namespace Client.UI
{
}
