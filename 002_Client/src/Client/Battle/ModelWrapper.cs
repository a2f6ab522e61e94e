/*
 * A constructor for the protocol's model factory (Shared.Protocol.ModelFactory.Extend) that makes
 * the client's type ToT, a box over the model FromT, where the model is read: reading a FromT
 * then yields a ToT holding it, and an existing FromT is boxed with Construct(src).
 */
using System;
using Shared.BinarySerializer;
using Shared.Protocol;

namespace Client.Battle
{
    public class ModelWrapper<FromT, ToT> : IModelConstructor
        where FromT : IDataStruct, new()
        where ToT : ModelBox<FromT>, new()
    {
        public ModelWrapper()
        {
        }

        Type IModelConstructor.FromType
        {
            get { return typeof(FromT); }
        }

        Type IModelConstructor.ToType
        {
            get { return typeof(ToT); }
        }

        object IModelConstructor.Construct()
        {
            return new ToT();
        }

        object IModelConstructor.Construct(object src)
        {
            var box = new ToT();
            box.Init((FromT)src);
            return box;
        }
    }
}
