/*
 * Adapts a Unity AsyncOperation to the polled operation model: each Update marks this finished
 * once the wrapped operation is done.
 */
using WELRITEC.Operations;
using UnityEngine;

namespace Utils
 {
	public class AsyncOperationWrapper : WELRITEC.Operations.Operation
	{
		private AsyncOperation asyncOperation;

		public AsyncOperationWrapper(AsyncOperation op) {
			asyncOperation = op;
		}

		override public void Update()
		{		
			if(asyncOperation.isDone) {
				State = OperationState.Finished;
			}
		}
	}
}
