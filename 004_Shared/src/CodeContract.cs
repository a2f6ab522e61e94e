/*
 * Declares marker attributes with no members. Two abstract bases set where a contract may be
 * placed, and the concrete subclasses only tag code.
 */
using System;

/// <summary>
/// AttributeUsage is itself inherited, so each subclass keeps these targets. ThreadSafe and
/// ThreadFriendly can mark classes, constructors, methods, properties and interfaces, while the
/// UserMethodContract subclasses below are limited to methods, constructors and properties.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Interface,AllowMultiple=false,Inherited=true)]
public abstract class UserGenericContract: Attribute
{
	protected UserGenericContract() {}
}

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property,AllowMultiple=false,Inherited=true)]
public abstract class UserMethodContract: Attribute
{
	protected UserMethodContract() {}
}

public class NoUnity: UserMethodContract {
}
public class SwearNoUnity: UserMethodContract {
}
public class ThreadSafe: UserGenericContract {
}
public class ThreadFriendly: UserGenericContract {
}

public class PartiallyOverridable: UserMethodContract {
}
