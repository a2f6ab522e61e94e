/*
 * Input field that runs an optional callback each frame after its own LateUpdate, and reports
 * whether its touch keyboard has finished.
 */
using Client;
using UnityEngine.UI;
using System;

namespace UnityEngine.Extended
{
	public class InputFieldExtended : InputField
	{
		private Action lateUpdated;

		public Action LateUpdated
		{ 
			get
			{
				return lateUpdated;
			}
			set
			{
				lateUpdated = value;
			} 
		}

		public bool Done
		{
			get
			{
				// Also true when no touch keyboard was ever opened.
				return m_Keyboard == null || m_Keyboard.done;
			}
		}

		protected override void LateUpdate()
		{
		    base.LateUpdate();

            if (LateUpdated != null)
		    {
		        LateUpdated();
		    }
        }
	}
}
