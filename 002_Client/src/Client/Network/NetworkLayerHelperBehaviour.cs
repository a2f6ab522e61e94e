/*
 * Unity behaviour that forwards its FixedUpdate and OnDestroy callbacks to Owner, which must be
 * assigned beforehand.
 */
namespace Client.Network
{
	using System;
	using UnityEngine;
	using HttpClient;

	public class NetworkLayerHelperBehaviour : MonoBehaviour
	{
		[NonSerialized]
		public INetworkLayerHelperOwner Owner;

		private void FixedUpdate()
		{
			Owner.FixedUpdate();
		}

		private void OnDestroy()
		{
			Owner.OnDestroy();
		}
	}
}
