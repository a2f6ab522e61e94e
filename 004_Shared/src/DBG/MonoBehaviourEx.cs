/*
 * MonoBehaviour subclass with an empty constructor and finalizer, adding no behaviour.
 */
using UnityEngine;

namespace DBG
{
	public class MonoBehaviourEx : MonoBehaviour
	{
		public MonoBehaviourEx()
		{
		}

		~MonoBehaviourEx()
		{
		}
	}
}
