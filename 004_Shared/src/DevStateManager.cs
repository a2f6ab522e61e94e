/*
 * Holds a registry of named string properties and named string queries, shared through the static
 * Instance. A property is created on first access with a null value. SetProp logs and fires the
 * property's change handlers only when the value actually differs. A query maps a name to a
 * function over a string array. The constructor registers "proplist" and "querylist", which list
 * the current keys.
 */
using System;
using System.Collections.Generic;

/**
 * Dev-state this is common properties which relative to customization of game process
 */
public class DevStateManager
{
	private class PropInfo
	{
		public string								value;
		public Action<string, string>				onChange;
		
		public PropInfo(string value)
		{
			this.value = value;
			this.onChange = null;
		}
	}

	private class QueryInfo
	{
		public Func<string[], string>				query;
		
		public QueryInfo()
		{	
		}
	}

	public DevStateManager() {
		// Instance field initializers run before the constructor body, so both dictionaries
		// already exist here. The lambdas read them at call time, not at registration.
		AddQuery ("proplist", paramList => {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach(var prop in mPropList) {
				sb.AppendLine(prop.Key);
			}
			return sb.ToString();
		});
		AddQuery ("querylist", paramList => {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach(var query in mQueryList) {
				sb.AppendLine(query.Key);
			}
			return sb.ToString();
		});
	}

	public static DevStateManager Instance = new DevStateManager();

	Dictionary<string, PropInfo> mPropList = new Dictionary<string, PropInfo>();
	Dictionary<string, QueryInfo> mQueryList = new Dictionary<string, QueryInfo>();

	/// <summary>
	/// Any lookup creates a missing entry, including GetProp and RemoveOnPropChangeEvent. Such
	/// names then appear in "proplist" with a null value.
	/// </summary>
	private PropInfo GetPropInfo(string name) {
		PropInfo info = null;
		if (!mPropList.TryGetValue (name, out info)) {
			info = new PropInfo (null);
			mPropList.Add (name, info);
		}
		return info;
	}

	public void SetProp(string name, string value)
	{
		var info = GetPropInfo (name);
		// String != compares contents. Setting the same value, or null over null, neither logs nor
		// fires handlers.
		if (info.value != value) {			
			Log.d("Set property[" + name + "]. New value = '" + (value != null ? value : "null") + "'");
			info.value = value;
			if (info.onChange != null) {
				info.onChange(name, value);
			}
		}
	}

	public string GetProp(string name) {
		var info = GetPropInfo (name);		
		return info.value;
	}

	public void AddOnPropChangeEvent(string name, Action<string, string> action) {
		var info = GetPropInfo (name);
		if(info.onChange == null)
		{
			info.onChange = action;
		}
		else
		{
			info.onChange += action;
		}	
	}

	public void RemoveOnPropChangeEvent(string name, Action<string, string> action) {
		var info = GetPropInfo (name);
		if (info.onChange != null) {
			// Removing a handler that was never added leaves the delegate unchanged. Removing the
			// last one leaves onChange null.
			info.onChange -= action;		
		}	
	}

	private QueryInfo GetQueryInfo(string name) {
		QueryInfo info = null;
		if(!mQueryList.TryGetValue(name, out info)) {
			info = new QueryInfo();
			mQueryList.Add(name, info);
		}
		return info;
	}
	public string InvokeQuery(string name, string[] sParams) {
		QueryInfo info = null;
		// Uses TryGetValue directly, so unknown names are not added. They return an "Unknow query"
		// message instead of throwing.
		mQueryList.TryGetValue (name, out info);
		string result;
		if (info != null && info.query != null) {
			result = info.query (sParams);
		} else {
			result = "Unknow query '" + name + "'";
		}
		return result;
	}

	/// <summary>
	/// Registering an existing name replaces its function.
	/// </summary>
	public void AddQuery(string name, Func<string[], string> query) {
		var info = GetQueryInfo (name);
		info.query = query;
	}
}
