/*
 * Reports a source type and a target type, and constructs objects with or without a source.
 */
using System;

namespace Shared.Protocol
{
    public interface IModelConstructor
    {
        Type FromType { get; }
        Type ToType { get; }
        object Construct();
        object Construct(object src);
    }
}
