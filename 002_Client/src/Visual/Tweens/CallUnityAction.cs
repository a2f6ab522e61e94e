/*
 * Invokes the UnityEvent configured on this component when Call is made; a null event is skipped.
 */
using System;
using UnityEngine;

namespace Visual.Tweens
{
	using System;
	using UnityEngine.Events;
	using UnityEngine;

	public class CallUnityAction : MonoBehaviour
	{
		public UnityEvent Action;
		public void Call()
		{
			if (Action != null)
			{
				Action.Invoke();
			}
		}
	}
}
