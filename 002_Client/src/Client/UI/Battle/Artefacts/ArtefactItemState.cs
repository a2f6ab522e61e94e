/*
 * Declares the states of an artefact item in the battle UI. No values are given, so the members
 * number 0 to 3 in the order written.
 */
using Client.Core;
using Client.Events;
using Client.Tables;
using Client.UI.Markers;
using Client.UI.Stats;
using Client.Utils;
using Cmd;
using Data;
using Shared.CommonData;
using Shared.Extensions;
using Shared.Locale;
using SharedCode.Battle.Base;
using SharedCode.Battle.Events;
using SharedCode.Cheats;
using SharedCode.EntityComponents;
using UnityEngine;
using UnityEngine.UI;
using Utils;


namespace Client.UI.Battle.Artefacts
{
	public enum ArtefactItemState
	{
		Unavailable,
		Available,
		Active,
		/// <summary>
		/// WrongType is last and equals 3, so inserting members earlier would change stored numeric
		/// values.
		/// </summary>
		WrongType
	}
}
