/*
 * Runs queued tasks one at a time in insertion order. Each Process call starts and updates the
 * head task, moving on only once it reports done.
 */
using Client.CoreLoop;
using System.Collections.Generic;

public class SheduledTaskQueue 
{
	List<SheduledTask> tasks = new List<SheduledTask>();
	
	public SheduledTaskQueue()
	{
	}

	public void AddTask(SheduledTask task)
	{
		tasks.Add(task);
	}

	public void Process(CoreLoopStateMachine sm)
	{
		var count = tasks.Count;
		if (count == 0)
			return;
		
		while (tasks.Count > 0)
		{
			var task = tasks[0];
			if (!task.IsStarted)
				task.Start(sm);
			if (task.IsStarted)
				task.Update();
			// A finished task is removed, and the next one starts within the same call.
			if (task.IsDone)
				tasks.RemoveAt(0);
			else
				break;
		}
	}
}
