/*
 * Supplies a Type through a parameterless GetType method.
 */
using System;

namespace Shared.Protocol
{
	public interface ITypeProvider
	{
		Type GetType();
	}
}
