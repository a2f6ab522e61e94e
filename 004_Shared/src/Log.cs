/*
 * The project's log. Messages of four severities are formatted once and handed to every
 * registered consumer; with no consumer registered nothing is printed and IsActive is false, so
 * callers can skip building costly messages. wtf logs an exception as an error, its stack trace
 * passed to the consumers line by line.
 */
using System;
using System.Collections.Generic;

public static class Log
{
	public enum Severity
	{
		Debug,
		Info,
		Warning,
		Error,
	}

	public interface ILogConsumer
	{
		bool IsOptional { get; }
		void Message(string text, Severity severity, string[] stack);
		void AddRef();
		void Release();
	}

	private static readonly List<ILogConsumer> mConsumers = new List<ILogConsumer>();
	private static readonly string[] mNoStack = new string[0];

	public static bool IsActive
	{
		get { lock (mConsumers) return mConsumers.Count > 0; }
	}

	/// <summary>
	/// Registers a consumer; with addRef the log also takes a reference on it.
	/// </summary>
	public static void AddConsumer(ILogConsumer consumer, bool addRef)
	{
		if (addRef)
			consumer.AddRef();
		lock (mConsumers)
			mConsumers.Add(consumer);
	}

	public static void d(string format, params object[] args)
	{
		Write(Severity.Debug, format, args, mNoStack);
	}

	public static void i(string format, params object[] args)
	{
		Write(Severity.Info, format, args, mNoStack);
	}

	public static void w(string format, params object[] args)
	{
		Write(Severity.Warning, format, args, mNoStack);
	}

	public static void e(string format, params object[] args)
	{
		Write(Severity.Error, format, args, mNoStack);
	}

	public static void wtf(Exception exception)
	{
		wtf(exception.GetType().Name, exception);
	}

	public static void wtf(string message, Exception exception)
	{
		string stack = exception.StackTrace ?? string.Empty;
		Write(Severity.Error, "{0}: {1}", new object[] { message, exception.Message },
			stack.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
	}

	private static void Write(Severity severity, string format, object[] args, string[] stack)
	{
		ILogConsumer[] consumers;
		lock (mConsumers)
		{
			if (mConsumers.Count == 0)
				return;
			consumers = mConsumers.ToArray();
		}
		string text = args == null || args.Length == 0 ? format : string.Format(format, args);
		foreach (var consumer in consumers)
			consumer.Message(text, severity, stack);
	}
}
