/*
 * A value that tells its listeners when it changes: Set (or Data) stores a new value and raises
 * TypedValueChanged with it; setting an equal value raises nothing unless forced (a list changed in
 * place). IReadOnlyBindType is the view of it handed to those who may only read and listen.
 */
using System;
using System.Collections.Generic;

public interface IReadOnlyBindType<T>
{
	T Data { get; }

	event Action<T> TypedValueChanged;

	T Get();

	/// <summary>
	/// Adds the handler to TypedValueChanged; with bindPastEvents it is also called with the current value.
	/// </summary>
	void Bind(Action<T> handler, bool bindPastEvents = false);

	void Detach(Action<T> handler);
}

public class BindType<T> : IReadOnlyBindType<T>
{
	private T mData;

	public event Action<T> TypedValueChanged;

	public BindType()
	{
	}

	public BindType(T value)
	{
		mData = value;
	}

	public T Data
	{
		get { return mData; }
		set { Set(value); }
	}

	public T Get()
	{
		return mData;
	}

	public void Set(T value)
	{
		Set(value, false);
	}

	public void Set(T value, bool force)
	{
		if (!force && EqualityComparer<T>.Default.Equals(mData, value))
			return;
		mData = value;
		if (TypedValueChanged != null)
			TypedValueChanged(value);
	}

	public void Bind(Action<T> handler, bool bindPastEvents = false)
	{
		TypedValueChanged += handler;
		if (bindPastEvents)
			handler(mData);
	}

	public void Detach(Action<T> handler)
	{
		TypedValueChanged -= handler;
	}

	public static explicit operator T(BindType<T> value)
	{
		return value.mData;
	}
}
