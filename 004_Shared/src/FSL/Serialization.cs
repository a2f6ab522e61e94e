/*
 * Maps FSL types, values and runtime tokens to small integer ids and back, and writes or reads
 * compiled expressions as bytes. BaseFactory fills three registries from the Decl lists when its
 * single Instance is built. BinarySerializer writes an object as its registry id followed by
 * whatever the object's own Serialize writes; on reading it constructs a fresh object from the id
 * and lets the same Serialize call read the fields back. Because one Serialize method serves both
 * directions, reading only works if fields are visited in the same order they were written.
 */
using System;
using System.Collections.Generic;
using Shared;
using static FSL.Core;


namespace FSL
{
    public class Serialization
    {
        public static ISerializer NewWriter(IFactory factory)
        {
            return new BinarySerializer(factory);
        }

        public static ISerializer NewReader(IFactory factory, ByteArray data)
        {
            return new BinarySerializer(factory, data);
        }

        public class BaseFactory : IFactory
        {
            /// <summary>
            /// One registry: ids are indexes into mConstructors, and mMap gives the reverse lookup
            /// from runtime type to id.
            /// </summary>
            class SubFactory<IData> where IData : ISerializable
            {
                private List<Func<IData>> mConstructors= new List<Func<IData>>();
                private Dictionary<Type, int> mMap = new Dictionary<Type, int>();


                public bool AddType(Type type, Func<IData> ctor, out int typeId)
                {
                    DBG.Diagnostics.Assert(!mMap.ContainsKey(type));
                    // A duplicate type keeps its first id, which TryGetValue puts in typeId, and
                    // reports false; otherwise the id is the count before adding, so the first
                    // type registered gets 0, the next 1, and so on.
                    if (!mMap.TryGetValue(type, out typeId))
                    {
                        int id = mConstructors.Count;
                        mConstructors.Add(ctor);
                        mMap.Add(type, id);
                        typeId = id;
                        return true;
                    }
                    else return false;
                }
                /// <summary>
                /// Any id outside 0..Count-1, including the -1 used for unknown types, gives null,
                /// which the Construct methods pass on as a null object through ?.Invoke.
                /// </summary>
                public Func<IData> FindConstructor(int id)
                {
                    return ((id >= 0) && (id < mConstructors.Count)) ? mConstructors[id] : null;
                }

                public int FindTypeId(Type type)
                {
                    int result;
                    return mMap.TryGetValue(type, out result) ? result : -1;
                }

            }
            private SubFactory<IType> mTypes = new SubFactory<IType>();
            private SubFactory<IValue> mValues = new SubFactory<IValue>();
            private SubFactory<IRunTimeToken> mTokens = new SubFactory<IRunTimeToken>();

            /// <summary>
            /// Ids come from registration order, so reordering or inserting entries in the Decl
            /// lists shifts the ids and makes bytes written before the change read back as
            /// different types. The four token lists share one registry, so unary ops, binary ops,
            /// functions and special tokens draw from one continuous id range.
            /// </summary>
            protected BaseFactory()
            {
                foreach (IType type in Decl.ListTypes)
                    this.RegistrateType(type);

                foreach (ITypeProducer<IValue> tprod in Decl.ListValues)
                    this.RegistrateValue(tprod);

                foreach (Core.ITypeProducer<Core.IUnaryOp> tprod in Decl.ListUnaryOps)
                    this.RegistrateToken(tprod);

                foreach (Core.ITypeProducer<Core.IBinaryOp> tprod in Decl.ListBinaryOps)
                    this.RegistrateToken(tprod);

                foreach (Core.ITypeProducer<Core.IFunction> tprod in Decl.ListFunctions)
                    this.RegistrateToken(tprod);

                foreach (Core.ITypeProducer<IRunTimeToken> tprod in Decl.ListSpecialTokens)
                    this.RegistrateToken(tprod);

            }
            public static readonly IFactory Instance = new BaseFactory();


            IType IFactory.ConstructType(int id)
            {
                return mTypes.FindConstructor(id)?.Invoke();
            }

            IValue IFactory.ConstructValue(int id)
            {
                return mValues.FindConstructor(id)?.Invoke();
            }

            IRunTimeToken IFactory.ConstructToken(int id)
            {
                return mTokens.FindConstructor(id)?.Invoke();
            }

            int IFactory.FindTypeId(Type type)
            {
                return mTypes.FindTypeId(type);
            }
            int IFactory.FindValueId(Type type)
            {
                return mValues.FindTypeId(type);
            }
            int IFactory.FindTokenId(Type type)
            {
                return mTokens.FindTypeId(type);
            }


            public IExpression ExprDeserialize(ByteArray data)
            {
                Core.Expression expr = new Core.Expression(this, data);
                return expr;
            }


            /// <summary>
            /// Returns null for an expression that is not a Core.Expression, since writing goes
            /// through Core.Expression.Serialize.
            /// </summary>
            public ByteArray ExprSerialize(IExpression expr)
            {
                Core.Expression exprContainer = expr as Core.Expression;
                return exprContainer?.Serialize(this);
            }



            public int RegistrateType<TType>(TType typeInstance) where TType : class, IType
            {
                int result;
                // The constructor always returns the registered instance itself, so every
                // deserialized type is that same shared object rather than a new one.
                bool sucess=mTypes.AddType(typeInstance.GetType(), () => typeInstance, out result);
                DBG.Diagnostics.Assert(sucess, "Type redifinition");
                return result;
            }
            public int RegistrateValue(Core.ITypeProducer<IValue> valueProducer)
            {
                int result;
                bool sucess=mValues.AddType(valueProducer.Type, valueProducer.Ctor, out result);
                DBG.Diagnostics.Assert(sucess, "Value redifinition");
                return result;
            }
            public int RegistrateToken<TToken>(Core.ITypeProducer<TToken> tokenProducer) where TToken : IRunTimeToken
            {
                int result;
                // The lambda cast is needed because TToken is constrained only to an interface, so
                // Func<TToken> cannot be used covariantly as Func<IRunTimeToken>.
                bool sucess=mTokens.AddType(tokenProducer.Type, () => (IRunTimeToken)tokenProducer.Ctor(), out result);
                DBG.Diagnostics.Assert(sucess, "Token redifinition");
                return result;
            }

        }

        /// <summary>
        /// One class serves both directions: each Add call either writes the referenced value or
        /// replaces it with the value read, depending on which constructor built the instance.
        /// </summary>
        class BinarySerializer : ISerializer
        {
            private IFactory mFactory;
            private bool mWriteMode;
            Shared.BinarySerializer.IBinarySerializer mSerializer;



            public BinarySerializer(IFactory factory)
            {
                mFactory = factory;
                mWriteMode = true;
                mSerializer = Shared.Protocol.Writers.getWriter();
            }
            public BinarySerializer(IFactory factory, ByteArray data)
            {
                mFactory = factory;
                mWriteMode = false;
                mSerializer = Shared.Protocol.ProtocolReader.ThreadInstance(data);
            }
            /// <summary>
            /// Lets Serialize implementations tell whether their fields are being written or read.
            /// </summary>
            public bool IsWriter { get { return mWriteMode; } }


            public void Add(ref bool value)
            {
                mSerializer.Add(ref value);
            }
            public void Add(ref int value)
            {
                mSerializer.Add(ref value);
            }
            public void Add(ref double value)
            {
                mSerializer.Add(ref value);
            }
            public void Add(ref string value)
            {
                mSerializer.Add(ref value);
            }





            /// <summary>
            /// On write, the id of the object's runtime type is written, and that type must be
            /// registered or the assert fails. On read, the id selects a constructor and the
            /// referenced variable is replaced by what it builds, so its incoming value is ignored.
            /// AddValue and AddToken below follow the same pattern with their own registries.
            /// </summary>
            public void AddType<TType>(ref TType value) where TType : IType
            {
                if (this.mWriteMode)
                {
                    int typeId = mFactory.FindTypeId(value.GetType());
                    DBG.Diagnostics.Assert(typeId >= 0);
                    mSerializer.Add(ref typeId);
                }
                else
                {
                    // The -1 is overwritten by the read; it only gives the ref argument a definite
                    // value.
                    int typeId = -1;
                    mSerializer.Add(ref typeId);
                    DBG.Diagnostics.Assert(typeId >= 0);
                    value = (TType)(IType)mFactory.ConstructType(typeId);
                }
                // Called in both modes after the id, so an object's fields always follow its id in
                // the stream.
                value.Serialize(this);
            }
            public void AddValue<TValue>(ref TValue value) where TValue : IValue
            {
                if (this.mWriteMode)
                {
                    int typeId = mFactory.FindValueId(value.GetType());
                    DBG.Diagnostics.Assert(typeId >= 0);
                    mSerializer.Add(ref typeId);
                }
                else
                {
                    int typeId = -1;
                    mSerializer.Add(ref typeId);
                    DBG.Diagnostics.Assert(typeId >= 0);
                    value = (TValue)(IValue)mFactory.ConstructValue(typeId);
                }
                value.Serialize(this);
            }
            public void AddToken<TRTToken>(ref TRTToken value) where TRTToken : IRunTimeToken
            {
                if (this.mWriteMode)
                {
                    int typeId = mFactory.FindTokenId(value.GetType());
                    DBG.Diagnostics.Assert(typeId >= 0);
                    mSerializer.Add(ref typeId);
                }
                else
                {
                    int typeId = -1;
                    mSerializer.Add(ref typeId);
                    DBG.Diagnostics.Assert(typeId >= 0);
                    value = (TRTToken)(IRunTimeToken)mFactory.ConstructToken(typeId);
                }
                value.Serialize(this);
            }

            /// <summary>
            /// Only a writer has data to return; a reader fails the assert and yields null.
            /// </summary>
            public ByteArray Data { get {
                    if (!mWriteMode){ DBG.Diagnostics.Assert(false); return null; }
                    return (mSerializer as Shared.Protocol.ProtocolWriter).GetByteData();
                } }

        }



    }
}
