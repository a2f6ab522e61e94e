/*
 * Runs a small typed expression language whose compiled form is a list of tokens in postfix order.
 * Expression either reads that list from bytes or is handed it directly. Setup binds tokens that
 * name outside variables or functions to callbacks from a context. Evaluate then runs each token
 * against a value stack and pushes each result; operators and functions pop their operands, cast
 * them to a declared overload or parameter type, and push a new value. The type classes define the
 * primitive values, the casts between them, and the string members reached through the dot
 * operator. Decl lists the built-in types, values, tokens, operators and functions, each with a
 * name and a factory.
 */
using System.Collections.Generic;
using Shared;
using System;

namespace FSL
{
    public partial class Core
    {
        /// <summary>
        /// Implemented here by BaseFunction. There ArgsNumber is the length of ArgumentTypes, and
        /// each type is used to cast the matching argument popped from the stack.
        /// </summary>
        public interface IFunction : IToken, ISerializable, IRunTimeToken
        {
            int ArgsNumber { get; }
            IType[] ArgumentTypes { get; }
        }

        /// <summary>
        /// Priority is not read during evaluation in this file, because tokens already arrive in
        /// postfix order.
        /// </summary>
        public interface IBinaryOp : IToken, ISerializable, IRunTimeToken
        {
            Priority Priority { get; }
        }

        /// <summary>
        /// Marks tokens whose behaviour comes from outside. Expression.Setup asks the context for
        /// the callback named by EntryPointId and hands it to Init. Variable and ExtFunction
        /// implement it, and until Init runs they evaluate to Values.NaV.
        /// </summary>
        protected interface IEntryPoint
        {
            string EntryPointId { get; }
            void Init(Func<IValue[], IValue> entryPoint);
        }

        /// <summary>
        /// Lets a builder give a finished token list to an Expression made with the parameterless
        /// constructor. Expression implements it explicitly, so the call needs a cast to this
        /// interface.
        /// </summary>
        public interface IExpressionSetup
        {
            void Setup(List<IRunTimeToken> tokens);
        }

        /// <summary>
        /// Describes one registered entry of Decl: a name, the concrete System.Type, and a factory
        /// that makes a fresh instance. The type parameter is named IType and hides the IType
        /// interface inside this declaration, so here it stands for the produced kind, such as
        /// IValue or IBinaryOp.
        /// </summary>
        public interface ITypeProducer<IType>
        {
            string Name { get; }
            System.Type Type { get; }
            Func<IType> Ctor { get; }
        }

        #region Expression
        /// <summary>
        /// Holds an expression as tokens in postfix order and evaluates it with a private stack.
        /// Typical use is to construct it from bytes or through IExpressionSetup, call Setup with a
        /// context, then call Evaluate as often as needed.
        /// </summary>
        public class Expression : IExpression, IExpressionSetup
        {
            /// <summary>
            /// Null until it is deserialized or set through IExpressionSetup; Setup and Evaluate
            /// treat null as an empty list.
            /// </summary>
            List<IRunTimeToken> mTokens;
            /// <summary>
            /// Reused across Evaluate calls and emptied at the end of each call that leaves a
            /// value. Two evaluations running on the same instance at once would therefore share
            /// it.
            /// </summary>
            Core.Stack mStack = new Core.Stack();

            public Expression()
            {
            }

            /// <summary>
            /// Reads the layout that Serialize writes: a token count followed by that many tokens.
            /// If a token comes back null, the debug assert fires and reading stops, keeping the
            /// tokens read so far.
            /// </summary>
            public Expression(IFactory factory, ByteArray data)
            {
                ISerializer reader = Serialization.NewReader(factory, data);

                mTokens = new List<IRunTimeToken>();
                int tokensCount = 0;
                reader.Add(ref tokensCount);
                for (int i = 0; i < tokensCount; ++i)
                {
                    IRunTimeToken token = null;
                    reader.AddToken(ref token);
                    if (token == null)
                    {
                        DBG.Diagnostics.Assert(false);
                        break;
                    }
                    mTokens.Add(token);
                }
                return;
            }

            /// <summary>
            /// Keeps the caller's list itself rather than a copy, so later changes to that list
            /// change this expression.
            /// </summary>
            void IExpressionSetup.Setup(List<IRunTimeToken> tokens)
            {
                mTokens = tokens;
                return;
            }

            /// <summary>
            /// Writes the count first so that the byte constructor knows how many tokens follow.
            /// This method needs mTokens to be set; unlike Setup and Evaluate, it does not treat
            /// null as empty.
            /// </summary>
            public ByteArray Serialize(IFactory factory)
            {
                ISerializer writer = Serialization.NewWriter(factory);

                int tokensCount = mTokens.Count;
                writer.Add(ref tokensCount);
                for (int i = 0; i < tokensCount; ++i)
                {
                    IRunTimeToken token = mTokens[i];
                    writer.AddToken(ref token);
                }
                return writer.Data;
            }

            /// <summary>
            /// Binds each entry-point token to the callback the context returns for its id. An
            /// unknown id triggers the debug assert and leaves that token unbound, so it later
            /// evaluates to Values.NaV. The method returns true in every case.
            /// </summary>
            public bool Setup(IContext context)
            {
                int num = mTokens != null ? mTokens.Count : 0;
                for (int i = 0; i < num; ++i)
                {
                    IEntryPoint entryPoint = mTokens[i] as IEntryPoint;
                    if (entryPoint != null)
                    {
                        Func<IValue[], IValue> func = context.EntryPoint(entryPoint.EntryPointId);
                        DBG.Diagnostics.Assert(func != null, "Incorrect entry point {0}", entryPoint.EntryPointId);
                        if (func != null)
                        {
                            entryPoint.Init(func);
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// Each token reads its operands from the stack, and its result is pushed. For Constant
            /// 2, Constant 3, SumOp the stack goes [2], then [2,3]; SumOp pops 3 and 2, [5]
            /// remains, and 5 is returned. A well-formed list leaves exactly one value. With more
            /// values, the top one is returned and the rest are discarded; with none, the result is
            /// null.
            /// </summary>
            public IValue Evaluate()
            {
                int num = mTokens != null ? mTokens.Count : 0;
                for (int i = 0; i < num; ++i)
                {
                    IValue value = mTokens[i].Evaluate(mStack);
                    mStack.Push(value);
                }
                DBG.Diagnostics.Assert(mStack.Count == 1);
                IValue res = null;
                if (mStack.Count > 0)
                {
                    res = mStack.Pop();
                    // Dropping any leftover values here means the next call starts from an empty
                    // stack.
                    mStack.Clear();
                }
                return res;
            }
        }
        #endregion


        #region Stack
        /// <summary>
        /// In this file only Expression calls Push; tokens receive the stack as IStackPicker and
        /// use only Pop and Count.
        /// </summary>
        protected interface IStack : IStackPicker
        {
            void Push(IValue value);
        }

        /// <summary>
        /// A LIFO stack backed by a list, whose top is the last element.
        /// </summary>
        public class Stack : IStack
        {
            List<IValue> mStack = new List<IValue>();

            public Stack()
            {
            }

            public void Push(IValue value)
            {
                mStack.Add(value);
            }

            /// <summary>
            /// Returns null instead of throwing when the stack is empty. DotOp and the unary and
            /// binary operator bases check for that null to detect a missing operand.
            /// </summary>
            public IValue Pop()
            {
                if (mStack.Count > 0)
                {
                    IValue value = mStack[mStack.Count - 1];
                    mStack.RemoveAt(mStack.Count - 1);
                    return value;
                }
                return null;
            }

            public void Clear()
            {
                mStack.Clear();
            }

            public int Count { get { return mStack.Count; } }
        }
        #endregion

        #region Type system
        /// <summary>
        /// One singleton type object per CLR type argument, giving Bool, Int, Real and NaT
        /// (object). Values hand out these instances as their Type, and CastFrom compares them by
        /// reference, so the private constructor keeps one instance per TType.
        /// </summary>
        protected class Type<TType> : ISerializable, IType
        {
            Type()
            {
            }

            public static readonly Type<TType> Instance = new Type<TType>();

            #region ISerializable
            /// <summary>
            /// The type has no fields, so nothing is written or read.
            /// </summary>
            void ISerializable.Serialize(ISerializer serializer)
            {
            }
            #endregion

            #region IType
            /// <summary>
            /// Matches by runtime type; since only the singleton exists, this is the same as
            /// comparing against Instance.
            /// </summary>
            public bool CompareType(IType type)
            {
                return type is Type<TType>;
            }

            /// <summary>
            /// Returns the value unchanged when it already has this type; otherwise it widens along
            /// bool to int to double, and returns null when no conversion exists. Bool accepts only
            /// Bool, Int accepts a bool as 1 or 0, and Real accepts bool and int. For example,
            /// Real.CastFrom(Int 3) finds no boxed bool, unboxes 3 and returns Real 3.0, while
            /// Int.CastFrom(Real 3.0) returns null. The value must be non-null, because its Type is
            /// read first.
            /// </summary>
            public IValue CastFrom(IValue value)
            {
                if (value.Type == Type<TType>.Instance)
                {
                    return value;
                }
                else if (this is Type<bool>)
                {
                    return null;
                }
                else if (this is Type<int>)
                {
                    // The 'as Nullable<bool>' cast yields null for any boxed value that is not a
                    // bool, so an int or a string falls through to the final null.
                    var b = value.Value as Nullable<bool>;
                    if (b != null)
                    {
                        return Values.Int(b.Value ? 1 : 0);
                    }
                }
                else if (this is Type<double>)
                {
                    var b = value.Value as Nullable<bool>;
                    if (b != null)
                    {
                        return Values.Real(b.Value ? 1 : 0);
                    }

                    var i = value.Value as Nullable<int>;
                    if (i != null)
                    {
                        return Values.Real(i.Value);
                    }
                }
                return null;
            }

            /// <summary>
            /// Primitive types expose no properties or functions. A DotOp applied to such a value
            /// ends in InvokeProperty or InvokeFunction returning Values.NaV.
            /// </summary>
            public string[] Properties
            {
                get
                {
                    return null;
                }
            }

            public string[] Functions
            {
                get
                {
                    return null;
                }
            }

            public IType[] FunctionPrototype(int funcId)
            {
                return null;
            }

            public IValue InvokeProperty(IValue self, int propId)
            {
                return Values.NaV;
            }

            public IValue InvokeFunction(IValue self, int funcId, IValue[] args)
            {
                return Values.NaV;
            }
            #endregion
        }

        /// <summary>
        /// The type of a TypeProperty token while it sits on the stack as a value; it lets that
        /// token satisfy IValue. Only values whose Type is this singleton pass CastFrom, and a null
        /// value gives null.
        /// </summary>
        protected class TypePropertyType : ISerializable, IType
        {
            TypePropertyType()
            {
            }

            public static readonly TypePropertyType Instance = new TypePropertyType();

            #region IType
            public bool CompareType(IType type)
            {
                return type == this;
            }

            public IValue CastFrom(IValue value)
            {
                if (value != null && value.Type == this)
                {
                    return value;
                }
                return null;
            }

            public string[] Properties
            {
                get
                {
                    return null;
                }
            }

            public string[] Functions
            {
                get
                {
                    return null;
                }
            }

            public IType[] FunctionPrototype(int funcId)
            {
                return null;
            }

            public IValue InvokeProperty(IValue self, int propId)
            {
                return Values.NaV;
            }

            public IValue InvokeFunction(IValue self, int funcId, IValue[] args)
            {
                return Values.NaV;
            }
            #endregion

            #region ISerializable
            public void Serialize(ISerializer serializer)
            {
            }
            #endregion
        }

        /// <summary>
        /// Counterpart of TypePropertyType for TypeFunction tokens, with the same identity and cast
        /// rules.
        /// </summary>
        protected class TypeFunctionType : ISerializable, IType
        {
            TypeFunctionType()
            {
            }

            public static readonly TypeFunctionType Instance = new TypeFunctionType();

            #region IType
            public bool CompareType(IType type)
            {
                return type == this;
            }

            public IValue CastFrom(IValue value)
            {
                if (value != null && value.Type == this)
                {
                    return value;
                }
                return null;
            }

            public string[] Properties
            {
                get
                {
                    return null;
                }
            }

            public string[] Functions
            {
                get
                {
                    return null;
                }
            }

            public IType[] FunctionPrototype(int funcId)
            {
                return null;
            }

            public IValue InvokeProperty(IValue self, int propId)
            {
                return Values.NaV;
            }

            public IValue InvokeFunction(IValue self, int funcId, IValue[] args)
            {
                return Values.NaV;
            }
            #endregion

            #region ISerializable
            public void Serialize(ISerializer serializer)
            {
            }
            #endregion
        }

        /// <summary>
        /// Shared singletons that overload tables, function signatures and Decl refer to. NaT is
        /// the type of Values.NaV and is not among the types Decl lists.
        /// </summary>
        public class Types
        {
            public static readonly IType NaT = Type<object>.Instance;
            public static readonly IType Bool = Type<bool>.Instance;
            public static readonly IType Int = Type<int>.Instance;
            public static readonly IType Real = Type<double>.Instance;
            public static readonly IType String = StringType.Instance;
        }

        /// <summary>
        /// The type of StringValue, and the only type here with members reachable through DotOp.
        /// Property and function ids are positions in the Properties and Functions arrays, which
        /// InvokeProperty and InvokeFunction switch on, so the arrays and the switches must change
        /// together.
        /// </summary>
        public class StringType : ISerializable, IType
        {
            public StringType()
            {
            }

            /// <summary>
            /// The constructor is public, so other instances can exist. CompareType uses a type
            /// test rather than identity, so such instances still match.
            /// </summary>
            public static readonly IType Instance = new StringType();

            #region IType
            public bool CompareType(IType type)
            {
                return type is StringType;
            }

            /// <summary>
            /// No conversion into string exists: only string values pass, so an Int operand never
            /// matches a String overload row.
            /// </summary>
            public IValue CastFrom(IValue value)
            {
                if (((IType)this).CompareType(value.Type))
                {
                    return value;
                }
                return null;
            }

            public string[] Properties
            {
                get
                {
                    // Index 0 is Length, 1 is ToLower and 2 is ToUpper, matching the cases in
                    // InvokeProperty.
                    return new string[] { "Length", "ToLower", "ToUpper" };
                }
            }

            public string[] Functions
            {
                get
                {
                    return new string[] { "Substring"  };
                }
            }

            /// <summary>
            /// Gives the parameter types for function id 0, Substring: a start index and a length,
            /// both Int. Any other id returns null.
            /// </summary>
            public IType[] FunctionPrototype(int funcId)
            {
                switch (funcId)
                {
                    case 0:
                        return new IType[] { Types.Int, Types.Int };
                }
                return null;
            }

            /// <summary>
            /// For the value "Hello", id 0 gives Int 5, id 1 gives "hello" and id 2 gives "HELLO".
            /// The parameterless ToLower and ToUpper use the current culture. Ids outside 0 to 2
            /// give Values.NaV.
            /// </summary>
            public IValue InvokeProperty(IValue self, int propId)
            {
                switch (propId)
                {
                    case 0:
                        return Values.Int(self.Value.ToString().Length);
                    case 1:
                        return Values.String(self.Value.ToString().ToLower());
                    case 2:
                        return Values.String(self.Value.ToString().ToUpper());
                }
                return Values.NaV;
            }

            /// <summary>
            /// Substring takes a start and a length, so "Hello" with arguments 1 and 3 gives "ell".
            /// The arguments arrive already cast to Int through TypeFunction, which is why the
            /// unboxing casts hold. A range past the end of the string makes string.Substring throw
            /// ArgumentOutOfRangeException.
            /// </summary>
            public IValue InvokeFunction(IValue self, int funcId, IValue[] args)
            {
                switch (funcId)
                {
                    case 0:
                        return Values.String(((string)self.Value).Substring(((int)args[0].Value), ((int)args[1].Value)));
                }
                return Values.NaV;
            }
            #endregion

            #region ISerializable
            public void Serialize(ISerializer serializer)
            {
            }
            #endregion
        }
        #endregion

        #region Values
        /// <summary>
        /// A boxed primitive value whose type is the Type&lt;TType&gt; singleton. Bool, Int and
        /// Real values are Value&lt;bool&gt;, Value&lt;int&gt; and Value&lt;double&gt;; Values.NaV
        /// is the one Value&lt;object&gt; created in this file.
        /// </summary>
        protected class Value<TType> : ISerializable, IValue
        {
            /// <summary>
            /// Stored as object so that IValue.Value can return it directly. Operators unbox it
            /// with casts that must match TType.
            /// </summary>
            protected object mValue;
            public Value() : this(default(TType))
            {
            }

            public Value(TType value)
            {
                mValue = value;
            }

            #region ISerializable
            object IValue.Value { get { return mValue; } }

            /// <summary>
            /// Works in both directions. The current value, or zero or false if unset, is put in a
            /// local; serializer.Add reads into it or writes from it, and the result is stored
            /// back. Only double, int and bool are handled. Any other TType, such as the object
            /// used by NaV, hits the debug assert and leaves the value unchanged.
            /// </summary>
            void ISerializable.Serialize(ISerializer serializer)
            {
                if (typeof(TType) == typeof(double))
                {
                    double v = mValue == null ? 0 : (double)mValue;
                    serializer.Add(ref v);
                    mValue = v;
                }
                else if (typeof(TType) == typeof(int))
                {
                    int v = mValue == null ? 0 : (int)mValue;
                    serializer.Add(ref v);
                    mValue = v;
                }
                else if (typeof(TType) == typeof(bool))
                {
                    bool v = mValue == null ? false : (bool)mValue;
                    serializer.Add(ref v);
                    mValue = v;
                }
                else
                {
                    DBG.Diagnostics.Assert(false);
                }
            }
            #endregion

            #region IValue
            /// <summary>
            /// Type&lt;T&gt;.CastFrom compares against this instance by reference to pass a value
            /// through untouched.
            /// </summary>
            public IType Type { get { return Type<TType>.Instance; } }
            #endregion

            /// <summary>
            /// Replaces the held value in place, so every holder of this instance sees the change.
            /// </summary>
            public virtual void Refresh(TType value)
            {
                mValue = value;
            }

            public override string ToString()
            {
                return mValue.ToString();
            }
        }

        public class Values
        {
            /// <summary>
            /// A not-a-value sentinel wrapping a fresh object, returned for a type mismatch, a
            /// missing operand or an unbound entry point. BaseFunction.PrepareArguments tests for
            /// it by reference, so it has to stay a single instance.
            /// </summary>
            public static readonly IValue NaV = new Value<object>(new object());

            public static readonly IValue True = new Value<bool>(true);
            public static readonly IValue False = new Value<bool>(false);
            /// <summary>
            /// Returns the shared True or False rather than allocating; Int and Real create a new
            /// value on each call.
            /// </summary>
            public static IValue Bool(bool value)
            {
                return value ? True : False;
            }

            public static IValue Int(int value)
            {
                return new Value<int>(value);
            }

            public static IValue Real(double value)
            {
                return new Value<double>(value);
            }

            public static IValue String(string value)
            {
                return new StringValue(value);
            }
        }

        /// <summary>
        /// The counterpart of Value&lt;T&gt; for strings, with type Types.String. The parameterless
        /// constructor leaves the string null until Serialize reads one in.
        /// </summary>
        public class StringValue : ISerializable, IValue
        {
            string mString;

            public StringValue() : this((string)null)
            {
            }

            public StringValue(string data)
            {
                mString = data;
            }

            #region ISerializable
            public object Value { get { return mString; } }

            /// <summary>
            /// The same field serves both directions: the string is written out, or it is
            /// overwritten on read.
            /// </summary>
            public void Serialize(ISerializer serializer)
            {
                serializer.Add(ref mString);
            }
            #endregion

            #region IValue

            public IType Type { get { return Types.String; } }
            #endregion
        }
        #endregion

        #region Commmon operations
        /// <summary>
        /// Container for the built-in tokens. BoolLogic derives from it so that its nested classes
        /// can name these base classes without qualification.
        /// </summary>
        protected class CommonOperations
        {
            /// <summary>
            /// An operand token that returns a fixed value and never touches the stack.
            /// </summary>
            public class Constant : IConstant
            {
                IValue mValue;

                public Constant()
                {
                }

                public Constant(IValue value)
                {
                    mValue = value;
                }

                #region ISerializable

                /// <summary>
                /// An instance made with the parameterless constructor gets its value here, when
                /// the serializer reads it.
                /// </summary>
                void ISerializable.Serialize(ISerializer serializer)
                {
                    serializer.AddValue(ref mValue);
                    return;
                }
                #endregion

                #region IToken
                public TokenClassType ClassType
                {
                    get
                    {
                        return TokenClassType.Constant;
                    }
                }
                #endregion

                #region IRunTimeToken
                public IValue Evaluate(IStackPicker stack)
                {
                    return mValue;
                }
                #endregion
            }

            /// <summary>
            /// An operand bound to an outside value by name. It reports the Constant class type, so
            /// it is handled as an operand, but its value comes from the bound callback on every
            /// evaluation.
            /// </summary>
            public class Variable : IConstant, IEntryPoint
            {
                string mExternalName;
                Func<IValue[], IValue> mVariableSource;
                /// <summary>
                /// An empty array passed to the callback on each call, because a variable takes no
                /// arguments.
                /// </summary>
                IValue[] mArgs = new IValue[] { };

                public Variable()
                {
                }

                public Variable(string name)
                {
                    mExternalName = name;
                    return;
                }

                #region IRunTimeToken
                /// <summary>
                /// Gives Values.NaV until Expression.Setup has bound a callback, and also when the
                /// context had none for this name.
                /// </summary>
                IValue IRunTimeToken.Evaluate(IStackPicker stack)
                {
                    if (mVariableSource != null)
                    {
                        return mVariableSource(mArgs);
                    }
                    else
                    {
                        return Values.NaV;
                    }
                }

                TokenClassType IToken.ClassType
                {
                    get
                    {
                        return TokenClassType.Constant;
                    }
                }
                #endregion

                #region IEntryPoint
                string IEntryPoint.EntryPointId
                {
                    get
                    {
                        return mExternalName;
                    }
                }

                void IEntryPoint.Init(Func<IValue[], IValue> entryPoint)
                {
                    mVariableSource = entryPoint;
                }
                #endregion

                #region ISerializable
                /// <summary>
                /// Only the name is stored, not the binding. The debug assert expects serialization
                /// to happen before Setup binds a callback.
                /// </summary>
                void ISerializable.Serialize(ISerializer serializer)
                {
                    DBG.Diagnostics.Assert(mVariableSource == null);
                    serializer.Add(ref mExternalName);
                    return;
                }
                #endregion
            }

            /// <summary>
            /// A function token whose work is done by a callback from the context, chosen by name
            /// during Setup. Its argument types are fixed when it is created, and BaseFunction
            /// casts the arguments before the call.
            /// </summary>
            public class ExtFunction : CommonOperations.BaseFunction, IEntryPoint
            {
                string mExternalName;
                Func<IValue[], IValue> mVariableSource;

                public ExtFunction()
                {
                }

                public ExtFunction(string name, IType[] arguments) : base(arguments)
                {
                    mExternalName = name;
                    return;
                }

                #region IEntryPoint
                string IEntryPoint.EntryPointId
                {
                    get
                    {
                        return mExternalName;
                    }
                }

                void IEntryPoint.Init(Func<IValue[], IValue> entryPoint)
                {
                    mVariableSource = entryPoint;
                }
                #endregion

                /// <summary>
                /// Receives arguments that are already cast. Until it is bound, it returns
                /// Values.NaV.
                /// </summary>
                protected override IValue Evaluate(IValue[] args)
                {
                    if (mVariableSource == null)
                    {
                        return Values.NaV;
                    }
                    return mVariableSource(args);
                }

                /// <summary>
                /// Runs after BaseFunction has handled the argument count and types, so the stored
                /// layout is count, then types, then name.
                /// </summary>
                protected override void Serialize(ISerializer serializer)
                {
                    DBG.Diagnostics.Assert(mVariableSource == null);
                    serializer.Add(ref mExternalName);
                    return;
                }
            }

            /// <summary>
            /// Member access. The right operand must be a TypeProperty or TypeFunction value left
            /// on the stack; the left operand is the object whose type supplies the member.
            /// </summary>
            public class DotOp : IBinaryOp
            {
                #region IBinaryOp
                public Priority Priority
                {
                    get
                    {
                        return FSL.Priority.Dot;
                    }
                }

                /// <summary>
                /// Pops the member selector first, then the object. For Constant "abc",
                /// TypeProperty 0, DotOp, the selector gives property id 0 and StringType returns
                /// Int 3. For "Hello", 1, 3, TypeFunction 0, DotOp, the TypeFunction token has
                /// already popped 1 and 3 and left itself on the stack, so DotOp calls Substring(1,
                /// 3) and gets "ell". Any other selector, or a missing operand, gives Values.NaV.
                /// </summary>
                public IValue Evaluate(IStackPicker stack)
                {
                    IValue val2 = stack.Pop();
                    IValue val1 = stack.Pop();
                    #region Common code
                    DBG.Diagnostics.Assert(val2 != null, "Empty stack detected");
                    DBG.Diagnostics.Assert(val1 != null, "Not enough paramenters on the stack");
                    if ((val1 != null) && (val2 != null))
                    {
                        var tp = val2 as TypeProperty;
                        if (tp != null)
                        {
                            int propId = tp.PropertyId;
                            return val1.Type.InvokeProperty(val1, propId);
                        }
                        else
                        {
                            var tf = val2 as TypeFunction;
                            if (tf != null)
                            {
                                IValue[] args = tf.Arguments;
                                // Arguments is set when the TypeFunction's own evaluation
                                // succeeds. A failed argument cast pushes NaV instead of the
                                // token, and that case reaches the final return.
                                if (args != null)
                                {
                                    return val1.Type.InvokeFunction(val1, tf.FunctionId, args);
                                }
                            }
                        }
                    }
                    return Values.NaV;
                    #endregion
                }
                #endregion

                #region IToken
                public TokenClassType ClassType
                {
                    get
                    {
                        return TokenClassType.DotOp;
                    }
                }
                #endregion

                #region ISerializable
                /// <summary>
                /// The operator has no fields to store.
                /// </summary>
                public void Serialize(ISerializer serializer)
                {
                    return;
                }
                #endregion
            }

            /// <summary>
            /// A token that is also a value: evaluating it pushes the token itself, so the
            /// following DotOp can read PropertyId. The id indexes the Properties array of the left
            /// operand's type.
            /// </summary>
            public class TypeProperty : IConstant, ITypeProperty
            {
                int mPropertyId;

                public TypeProperty()
                {
                }

                public TypeProperty(int propId)
                {
                    mPropertyId = propId;
                }

                public int PropertyId { get { return mPropertyId; } }

                #region IRunTimeToken

                /// <summary>
                /// Returns itself without reading the stack, so it behaves like a constant.
                /// </summary>
                public IValue Evaluate(IStackPicker stack)
                {
                    return this;
                }
                #endregion

                #region IToken
                public TokenClassType ClassType
                {
                    get
                    {
                        return TokenClassType.TypeProperty;
                    }
                }
                #endregion

                #region ISerializable
                public void Serialize(ISerializer serializer)
                {
                    serializer.Add(ref mPropertyId);
                    return;
                }
                #endregion

                #region IValue
                public IType Type
                {
                    get
                    {
                        return TypePropertyType.Instance;
                    }
                }

                public object Value
                {
                    get
                    {
                        return this;
                    }
                }
                #endregion
            }

            /// <summary>
            /// The member-function counterpart of TypeProperty. As a BaseFunction it pops and casts
            /// its arguments, records them and pushes itself for DotOp. The types given at creation
            /// decide those casts, for example (Int, Int) for Substring.
            /// </summary>
            public class TypeFunction : BaseFunction, ITypeFunction
            {
                int mFuncId;
                IValue[] mArguments;

                public TypeFunction()
                {
                }

                public TypeFunction(int funcId, IType[] types) : base(types)
                {
                    mFuncId = funcId;
                }

                public int FunctionId { get { return mFuncId; } }
                public IValue[] Arguments { get { return mArguments; } }

                #region IToken
                public override TokenClassType ClassType
                {
                    get
                    {
                        return TokenClassType.TypeFunction;
                    }
                }
                #endregion

                #region BaseFunctions
                /// <summary>
                /// Stores the argument array and returns this token as the value. The array is
                /// BaseFunction's reused buffer, so it holds the arguments of the latest
                /// evaluation.
                /// </summary>
                protected override IValue Evaluate(IValue[] args)
                {
                    mArguments = args;
                    return this;
                }

                /// <summary>
                /// Only the function id follows the count and types that BaseFunction handles.
                /// </summary>
                protected override void Serialize(ISerializer serializer)
                {
                    serializer.Add(ref mFuncId);
                    return;
                }
                #endregion

                #region IValue
                public IType Type
                {
                    get
                    {
                        return TypeFunctionType.Instance;
                    }
                }

                public object Value
                {
                    get
                    {
                        return this;
                    }
                }
                #endregion
            }

            /// <summary>
            /// Base for fixed-arity functions. It pops one stack value per declared type, casts
            /// each one, and calls the subclass with the cast array. A shortage of arguments or a
            /// failed cast makes the token evaluate to Values.NaV.
            /// </summary>
            public abstract class BaseFunction : IFunction
            {
                /// <summary>
                /// The declared parameter types; their count is the arity.
                /// </summary>
                IType[] mTypes;
                /// <summary>
                /// An argument buffer allocated once per arity and refilled on each evaluation. The
                /// array passed to subclasses is this same object.
                /// </summary>
                IValue[] mArgs;

                protected abstract IValue Evaluate(IValue[] args);
                protected abstract void Serialize(ISerializer serializer);

                /// <summary>
                /// Zero-arity state for an instance that will be filled by deserialization.
                /// </summary>
                protected BaseFunction()
                {
                    mTypes = new IType[] { };
                    mArgs = new IValue[] { };
                }

                protected BaseFunction(IType typeA)
                {
                    mTypes = new IType[] { typeA };
                    mArgs = new IValue[1];
                }

                protected BaseFunction(IType typeA, IType typeB)
                {
                    mTypes = new IType[] { typeA, typeB };
                    mArgs = new IValue[2];
                }

                protected BaseFunction(IType typeA, IType typeB, IType typeC)
                {
                    mTypes = new IType[] { typeA, typeB, typeC };
                    mArgs = new IValue[3];
                }

                protected BaseFunction(IType[] types)
                {
                    mTypes = types;
                    mArgs = new IValue[types.Length];
                    return;
                }

                #region ISerializable
                /// <summary>
                /// A shared layout for all functions: the argument count, each type, then the
                /// subclass's own fields. On read, the count sizes both mTypes and a fresh mArgs,
                /// so a deserialized function gets a buffer of the right size.
                /// </summary>
                void ISerializable.Serialize(ISerializer serializer)
                {
                    if (serializer.IsWriter)
                    {
                        int numArgs = mTypes.Length;
                        serializer.Add(ref numArgs);
                        for (int i = 0; i < numArgs; ++i)
                        {
                            IType type = mTypes[i];
                            serializer.AddType(ref type);
                        }
                    }
                    else
                    {
                        int numArgs = 0;
                        serializer.Add(ref numArgs);
                        mTypes = new IType[numArgs];
                        mArgs = new IValue[numArgs];
                        for (int i = 0; i < numArgs; ++i)
                        {
                            IType type = null;
                            serializer.AddType(ref type);
                            mTypes[i] = type;
                        }
                    }
                    Serialize(serializer);
                    return;
                }
                #endregion

                #region IFunction
                public int ArgsNumber
                {
                    get
                    {
                        return mTypes.Length;
                    }
                }

                public IType[] ArgumentTypes
                {
                    get
                    {
                        return mTypes;
                    }
                }

                /// <summary>
                /// Delegates to the subclass only when every argument was present and cast;
                /// otherwise the result is NaV.
                /// </summary>
                public IValue Evaluate(IStackPicker stack)
                {
                    IValue[] res = PrepareArguments(stack);
                    if (res != null)
                    {
                        return Evaluate(res);
                    }
                    return Values.NaV;
                }

                public virtual TokenClassType ClassType
                {
                    get
                    {
                        return TokenClassType.Function;
                    }
                }
                #endregion

                /// <summary>
                /// The last argument is on top of the stack, so slots are filled from the highest
                /// index down. For Max with the stack [.., 2, 7], i=1 takes 7 and i=0 takes 2,
                /// giving [2, 7]. With fewer stack values than parameters, nothing is popped and
                /// null is returned. A cast that fails partway returns null after the arguments
                /// popped so far have already been removed.
                /// </summary>
                protected IValue[] PrepareArguments(IStackPicker stack)
                {
                    if (stack.Count >= ArgsNumber)
                    {
                        //already reversed
                        for (int i = ArgsNumber - 1; i >= 0; --i)
                        {
                            IValue arg = stack.Pop();
                            // This cast is what lets If accept Int branches: an Int 1 in a Real
                            // slot becomes Real 1.0.
                            arg = mTypes[i].CastFrom(arg);
                            if (arg == null || arg == Values.NaV)
                            {
                                //Incorrect parameter
                                return null;
                            }
                            mArgs[i] = arg;
                        }
                        return mArgs;
                    }
                    return null;
                }
            }

            /// <summary>
            /// if(cond, a, b) takes a Bool condition and Real branches. Both branches are computed
            /// before this runs, because postfix order evaluates every operand first; the chosen
            /// one is returned. An Int condition fails the Bool cast and gives NaV, while Int
            /// branches come back as Real.
            /// </summary>
            public class If : BaseFunction
            {
                public If()
                    : base(Types.Bool, Types.Real, Types.Real)
                {
                }

                protected override IValue Evaluate(IValue[] args)
                {
                    return (bool)(args[0].Value) ? args[1] : args[2];
                }

                protected override void Serialize(ISerializer serializer)
                {
                    return;
                }
            }

            /// <summary>
            /// Int only: a Real argument fails the Int cast and gives NaV, while a Bool counts as 1
            /// or 0, so max(true, 0) is Int 1.
            /// </summary>
            public class Max : BaseFunction
            {
                public Max()
                    : base(Types.Int, Types.Int)
                {
                }

                protected override IValue Evaluate(IValue[] args)
                {
                    return Values.Int(Math.Max((int)args[0].Value, (int)args[1].Value));
                }

                protected override void Serialize(ISerializer serializer)
                {
                    return;
                }
            }

            /// <summary>
            /// Uses the same casts as Max; min(5, -2) gives Int -2.
            /// </summary>
            public class Min : BaseFunction
            {
                public Min()
                    : base(Types.Int, Types.Int)
                {
                }

                protected override IValue Evaluate(IValue[] args)
                {
                    return Values.Int(Math.Min((int)args[0].Value, (int)args[1].Value));
                }

                protected override void Serialize(ISerializer serializer)
                {
                    return;
                }
            }

            
            /// <summary>
            /// Base for prefix operators with one operand. Subclasses list candidate operand types
            /// in PossibleOverloads, and the first type the operand casts to decides the overload
            /// index passed to Evaluate.
            /// </summary>
            public abstract class BaseUnaryOp : IUnaryOp
            {
                protected abstract IType[] PossibleOverloads { get; }

                protected abstract IValue Evaluate(int overloadId, IValue value);

                protected BaseUnaryOp()
                {
                }

                #region IUnaryOp
                void ISerializable.Serialize(ISerializer serializer)
                {
                    return;
                }

                public TokenClassType ClassType
                {
                    get
                    {
                        return TokenClassType.UnaryOp;
                    }
                }

                /// <summary>
                /// The order of overloads matters. With Int listed before Real, an Int operand
                /// matches index 0, and so does a Bool operand after becoming 1 or 0. An empty
                /// stack or no matching overload gives Values.NaV.
                /// </summary>
                public IValue Evaluate(IStackPicker stack)
                {
                    IValue val1 = stack.Pop();
                    #region Common code
                    DBG.Diagnostics.Assert(val1 != null, "Empty stack detected");
                    if (val1 != null)
                    {
                        IType[] overloads = PossibleOverloads;
                        for (int i = 0; i < overloads.Length; ++i)
                        {
                            IValue val10 = overloads[i].CastFrom(val1);
                            if (val10 != null)
                            {
                                return Evaluate(i, val10);
                            }
                        }
                    }
                    return Values.NaV;
                    #endregion
                }
                #endregion
            }

            /// <summary>
            /// Unary plus returns the cast operand, so +true yields Int 1 and a String operand
            /// yields NaV.
            /// </summary>
            public class SumUOp : BaseUnaryOp
            {
                static IType[] mOverloads = new IType[]
                {
                    Types.Int,
                                Types.Real
                };

                protected override IValue Evaluate(int overloadId, IValue value)
                {
                    switch (overloadId)
                    {
                        case 0:
                            return value;
                        case 1:
                            return value;
                    }
                    return Values.NaV;
                }

                protected override IType[] PossibleOverloads { get { return mOverloads; } }
            }

            /// <summary>
            /// Negation: -true casts to Int 1 and gives Int -1, and -2.5 matches the Real overload
            /// and gives -2.5.
            /// </summary>
            public class SubUOp : BaseUnaryOp
            {
                static IType[] mOverloads = new IType[]
                {
                    Types.Int,
                                Types.Real
                };

                protected override IValue Evaluate(int overloadId, IValue value)
                {
                    switch (overloadId)
                    {
                        case 0:
                            return Values.Int(-(int)value.Value);
                        case 1:
                            return Values.Real(-(double)value.Value);
                    }
                    return Values.NaV;
                }

                protected override IType[] PossibleOverloads { get { return mOverloads; } }
            }

            /// <summary>
            /// Base for infix operators. Each row of PossibleOverloads is a pair of parameter
            /// types; rows are tried from top to bottom, and the first row where both operands cast
            /// is used.
            /// </summary>
            public abstract class BaseBinaryOp : IBinaryOp
            {
                #region IBinaryOp
                public abstract Priority Priority { get; }

                protected abstract IType[][] PossibleOverloads { get; }

                protected abstract IValue Evaluate(int overloadId, IValue value1, IValue value2);

                protected BaseBinaryOp()
                {
                }

                void ISerializable.Serialize(ISerializer serializer)
                {
                    return;
                }

                public TokenClassType ClassType
                {
                    get
                    {
                        return TokenClassType.BinaryOp;
                    }
                }

                /// <summary>
                /// The right operand is on top, so it is popped first. For SumOp on Int 2 and Real
                /// 0.5, row 0 fails because Real does not cast to Int; row 1 casts 2 to 2.0, and
                /// the result is Real 2.5. A missing operand or no matching row gives Values.NaV.
                /// </summary>
                public IValue Evaluate(IStackPicker stack)
                {
                    IValue val2 = stack.Pop();
                    IValue val1 = stack.Pop();
                    #region Common code
                    DBG.Diagnostics.Assert(val2 != null, "Empty stack detected");
                    DBG.Diagnostics.Assert(val1 != null, "Not enough paramenters on the stack");
                    if ((val1 != null) && (val2 != null))
                    {
                        IType[][] overloads = PossibleOverloads;
                        for (int i = 0; i < overloads.Length; ++i)
                        {
                            IValue val10 = overloads[i][0].CastFrom(val1);
                            IValue val20 = overloads[i][1].CastFrom(val2);
                            if ((val10 != null) && (val20 != null))
                            {
                                return Evaluate(i, val10, val20);
                            }
                        }
                    }
                    return Values.NaV;
                    #endregion
                }
                #endregion
            }

            public class SumOp : BaseBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.Additive; } }

                /// <summary>
                /// The third row makes + join strings. Mixing a String with a number matches no
                /// row, because neither cast exists. Two Bools match row 0 and add as ints, so true
                /// + true is Int 2.
                /// </summary>
                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Int, Types.Int },
                    new IType[] { Types.Real, Types.Real },
                    new IType[] { Types.String, Types.String }
                };

                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    switch (overloadId)
                    {
                        case 0:
                            return Values.Int((int)value1.Value + (int)value2.Value);
                        case 1:
                            return Values.Real((double)value1.Value + (double)value2.Value);
                        case 2:
                            return Values.String((string)value1.Value + (string)value2.Value);
                    }
                    return Values.NaV;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            public class SubOp : BaseBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.Additive; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Int, Types.Int },
                                new IType[] { Types.Real, Types.Real }
                };

                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    switch (overloadId)
                    {
                        case 0:
                            return Values.Int((int)value1.Value - (int)value2.Value);
                        case 1:
                            return Values.Real((double)value1.Value - (double)value2.Value);
                    }
                    return Values.NaV;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            public class MultOp : BaseBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.Multiplicative; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Int, Types.Int },
                                new IType[] { Types.Real, Types.Real }
                };

                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    switch (overloadId)
                    {
                        case 0:
                            return Values.Int((int)value1.Value * (int)value2.Value);
                        case 1:
                            return Values.Real((double)value1.Value * (double)value2.Value);
                    }
                    return Values.NaV;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            public class DivOp : BaseBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.Multiplicative; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Int, Types.Int },
                                new IType[] { Types.Real, Types.Real }
                };

                /// <summary>
                /// Integer division by zero returns NaV rather than throwing. Other integer results
                /// truncate toward zero, so 7/2 is 3 and -7/2 is -3. The Real overload follows IEEE
                /// rules, so 1.0/0.0 is positive infinity.
                /// </summary>
                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    switch (overloadId)
                    {
                        case 0:
                            if ((int)value2.Value == 0)
                            {
                                return Values.NaV;
                            }
                            return Values.Int((int)value1.Value / (int)value2.Value);
                        case 1:
                            return Values.Real((double)value1.Value / (double)value2.Value);
                    }
                    return Values.NaV;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            public class PowerOp : BaseBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.Power; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Int, Types.Int },
                                new IType[] { Types.Real, Types.Real }
                };

                /// <summary>
                /// The Int overload computes in double, then rounds with Math.Round's default
                /// round-half-to-even rule. 2^10 gives 1024, while 2^-1 gives 0.5, which rounds to
                /// 0.
                /// </summary>
                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    switch (overloadId)
                    {
                        case 0:
                            return Values.Int((int)Math.Round(Math.Pow((int)value1.Value, (int)value2.Value)));
                        case 1:
                            return Values.Real(Math.Pow((double)value1.Value, (double)value2.Value));
                    }
                    return Values.NaV;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            public class EqualOp : BaseBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.Equality; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Bool, Types.Bool },
                                new IType[] { Types.Int, Types.Int },
                                new IType[] { Types.Real, Types.Real },
                                new IType[] { Types.String, Types.String }
                };

                /// <summary>
                /// Both operands have been cast to the chosen row's type, and their boxed contents
                /// are compared with Equals. Int 1 and Bool true are equal through row 1. Int 2 and
                /// Real 2.0 are compared as Real through row 2. A String against a number matches
                /// no row and gives NaV, not False.
                /// </summary>
                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    return (value1.Type.CompareType(value2.Type) && value1.Value.Equals(value2.Value)) ?
                        Values.True : Values.False;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            public class UnequalOp : BaseBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.Equality; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Bool, Types.Bool },
                                new IType[] { Types.Int, Types.Int },
                                new IType[] { Types.Real, Types.Real },
                                new IType[] { Types.String, Types.String }
                };

                /// <summary>
                /// Inverts EqualOp's result row for row. As there, operands that match no row give
                /// NaV rather than True.
                /// </summary>
                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    return (value1.Type.CompareType(value2.Type) && value1.Value.Equals(value2.Value)) ?
                        Values.False : Values.True;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            public class GreaterOp : BaseBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.Equality; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Int, Types.Int },
                                new IType[] { Types.Real, Types.Real }
                };

                /// <summary>
                /// Comparisons try Int, then Real. So 3 &gt; 2.5 casts 3 to 3.0 and gives True, and
                /// a Bool operand matches the Int row as 1 or 0.
                /// </summary>
                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    switch (overloadId)
                    {
                        case 0:
                            return Values.Bool((int)value1.Value > (int)value2.Value);
                        case 1:
                            return Values.Bool((double)value1.Value > (double)value2.Value);
                    }
                    return Values.NaV;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            public class LessOp : BaseBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.Equality; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Int, Types.Int },
                                new IType[] { Types.Real, Types.Real }
                };

                /// <summary>
                /// Uses the same overload order and casts as GreaterOp, so 2 &lt; 2.5 is compared
                /// as Real and gives True.
                /// </summary>
                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    switch (overloadId)
                    {
                        case 0:
                            return Values.Bool((int)value1.Value < (int)value2.Value);
                        case 1:
                            return Values.Bool((double)value1.Value < (double)value2.Value);
                    }
                    return Values.NaV;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            public class GreaterOrEqualOp : BaseBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.Equality; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Int, Types.Int },
                                new IType[] { Types.Real, Types.Real }
                };

                /// <summary>
                /// Like GreaterOp, with equality included: 2 &gt;= 2 matches the Int row and gives
                /// True.
                /// </summary>
                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    switch (overloadId)
                    {
                        case 0:
                            return Values.Bool((int)value1.Value >= (int)value2.Value);
                        case 1:
                            return Values.Bool((double)value1.Value >= (double)value2.Value);
                    }
                    return Values.NaV;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            public class LessOrEqualOp : BaseBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.Equality; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Int, Types.Int },
                                new IType[] { Types.Real, Types.Real }
                };

                /// <summary>
                /// Like LessOp, with equality included: true &lt;= 1 compares 1 with 1 through the
                /// Int row and gives True.
                /// </summary>
                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    switch (overloadId)
                    {
                        case 0:
                            return Values.Bool((int)value1.Value <= (int)value2.Value);
                        case 1:
                            return Values.Bool((double)value1.Value <= (double)value2.Value);
                    }
                    return Values.NaV;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }
        }
        #endregion

        #region Boolean logic
        /// <summary>
        /// Holds the Boolean operators and function. Deriving from CommonOperations gives access to
        /// the base classes; it adds no members of its own.
        /// </summary>
        protected class BoolLogic : CommonOperations
        {
            public class Not : BaseUnaryOp
            {
                static IType[] mPossibleOverloads = new IType[]
                {
                    Types.Bool
                };

                /// <summary>
                /// The single overload accepts only Bool values, so !1 gives NaV rather than false.
                /// </summary>
                protected override IValue Evaluate(int overloadId, IValue value)
                {
                    return (Types.Bool.CompareType(value.Type)) ? Values.Bool(!(bool)value.Value) : Values.NaV;
                }

                protected override IType[] PossibleOverloads { get { return mPossibleOverloads; } }
            }

            /// <summary>
            /// Adds nothing to BaseBinaryOp; And and Or derive from it.
            /// </summary>
            public abstract class BaseBoolBinaryOp : BaseBinaryOp
            {

            }

            public class And : BaseBoolBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.LogicalAnd; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] { Types.Bool, Types.Bool }
                };

                /// <summary>
                /// Both operands are already computed when this runs, so there is no short-circuit.
                /// Only Bool operands match, so 1 &amp;&amp; true gives NaV.
                /// </summary>
                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    return ((Types.Bool.CompareType(value1.Type)) && (Types.Bool.CompareType(value2.Type))) ?
                        Values.Bool((bool)value1.Value && (bool)value2.Value) : Values.NaV;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            public class Or : BaseBoolBinaryOp
            {
                public override Priority Priority { get { return FSL.Priority.LogicalOr; } }

                static IType[][] mOverloads = new IType[][]
                {
                    new IType[] {Types.Bool, Types.Bool}
                };

                /// <summary>
                /// Follows the same rules as And: no short-circuit, and only Bool operands match.
                /// </summary>
                protected override IValue Evaluate(int overloadId, IValue value1, IValue value2)
                {
                    return ((Types.Bool.CompareType(value1.Type)) && (Types.Bool.CompareType(value2.Type))) ?
                        Values.Bool((bool)value1.Value || (bool)value2.Value) : Values.NaV;
                }

                protected override IType[][] PossibleOverloads { get { return mOverloads; } }
            }

            /// <summary>
            /// The function form of a Bool comparison: equal(true, 1) fails the Bool cast for 1 and
            /// gives NaV.
            /// </summary>
            public class Equal : BaseFunction
            {
                public Equal()
                    : base(Types.Bool, Types.Bool)
                {
                }

                protected override IValue Evaluate(IValue[] args)
                {
                    return Values.Bool((bool)args[0].Value == (bool)args[1].Value);
                }

                protected override void Serialize(ISerializer serializer)
                {
                    return;
                }
            }
        }
        #endregion

        #region Declaration
        /// <summary>
        /// A registry of the built-ins. Each list pairs a name (the symbol, for operators) with the
        /// concrete class and a factory. Unary and binary + and - share symbols and are told apart
        /// only by the list that holds them.
        /// </summary>
        public class Decl
        {
#      pragma warning disable 0169
            #region TypeProducer
            /// <summary>
            /// Inside this class the type parameter IType hides the IType interface. In each New
            /// method the parameter Type hides the Type&lt;TType&gt; class, so the constraint IType
            /// names the produced kind. The private constructor means instances come only from the
            /// New methods.
            /// </summary>
            class TypeProducer<IType> : ITypeProducer<IType>
            {
                string mName;
                System.Type mType;
                Func<IType> mProducer;

                TypeProducer() { }

                /// <summary>
                /// Uses the concrete class's parameterless constructor as the factory, so each call
                /// of Ctor yields a fresh instance, such as a new SumOp.
                /// </summary>
                public static TypeProducer<IType> New<Type>(string name)
                    where Type : class, IType, new()
                {
                    return new TypeProducer<IType>()
                    {
                        mName = name,
                        mType = typeof(Type),
                        mProducer = () => { return new Type(); }
                    };
                }

                /// <summary>
                /// Takes an explicit factory instead of requiring a parameterless constructor. Type
                /// is only recorded and is not checked against what ctor returns.
                /// </summary>
                public static TypeProducer<IType> New<Type>(string name, Func<IType> ctor)
                    where Type : class, IType
                {
                    return new TypeProducer<IType>()
                    {
                        mName = name,
                        mType = typeof(Type),
                        mProducer = ctor
                    };
                }

                public string Name { get { return mName; } }

                public System.Type Type { get { return mType; } }

                public Func<IType> Ctor { get { return mProducer; } }
            }
            #endregion
#      pragma warning restore 0169

            /// <summary>
            /// Bool, Int, Real, String and the two member-token types; NaT is left out.
            /// </summary>
            static IType[] mCoreTypes = new IType[] 
            { 
                Types.Bool, 
                Types.Int, 
                Types.Real, 
                Types.String,
                TypePropertyType.Instance,
                TypeFunctionType.Instance
            };

            /// <summary>
            /// These factories produce values holding false, 0, 0.0 and a null string.
            /// </summary>
            static TypeProducer<IValue>[] mCoreValues = new TypeProducer<IValue>[] 
            { 
                TypeProducer<IValue>.New<Value<bool>>("Bool"),
                TypeProducer<IValue>.New<Value<int>>("Int"),
                TypeProducer<IValue>.New<Value<double>>("Real"),
                TypeProducer<IValue>.New<StringValue>("String")
            };

            /// <summary>
            /// Each factory makes an empty token through its parameterless constructor. The token's
            /// fields are filled by its Serialize method when it is read.
            /// </summary>
            static TypeProducer<IRunTimeToken>[] mCoreSpecialRTokens = new TypeProducer<IRunTimeToken>[]
            {
                TypeProducer<IRunTimeToken>.New<CommonOperations.DotOp>("."),
                TypeProducer<IRunTimeToken>.New<CommonOperations.TypeProperty>("TypeProp"),
                TypeProducer<IRunTimeToken>.New<CommonOperations.TypeFunction>("TypeFunc"),
                TypeProducer<IRunTimeToken>.New<CommonOperations.Constant>("Constant"),
                TypeProducer<IRunTimeToken>.New<CommonOperations.Variable>("ExtVariable"),
                TypeProducer<IRunTimeToken>.New<CommonOperations.ExtFunction>("ExtFunction")
            };

            static TypeProducer<IUnaryOp>[] mCoreUOps = new TypeProducer<IUnaryOp>[] 
            { 
                TypeProducer<IUnaryOp>.New<BoolLogic.Not>("!"),
                TypeProducer<IUnaryOp>.New<CommonOperations.SumUOp>("+"),
                TypeProducer<IUnaryOp>.New<CommonOperations.SubUOp>("-")
            };

            /// <summary>
            /// Holds only the symbols; each operator's precedence comes from its own Priority
            /// property.
            /// </summary>
            static TypeProducer<IBinaryOp>[] mCoreBinOps = new TypeProducer<IBinaryOp>[] 
            { 
                TypeProducer<IBinaryOp>.New<BoolLogic.And>("&&"),
                TypeProducer<IBinaryOp>.New<BoolLogic.Or>("||"),
                TypeProducer<IBinaryOp>.New<CommonOperations.GreaterOp>(">"),
                TypeProducer<IBinaryOp>.New<CommonOperations.LessOp>("<"),
                TypeProducer<IBinaryOp>.New<CommonOperations.GreaterOrEqualOp>(">="),
                TypeProducer<IBinaryOp>.New<CommonOperations.LessOrEqualOp>("<="),
                TypeProducer<IBinaryOp>.New<CommonOperations.EqualOp>("=="),
                TypeProducer<IBinaryOp>.New<CommonOperations.UnequalOp>("!="),
                TypeProducer<IBinaryOp>.New<CommonOperations.SumOp>("+"),
                TypeProducer<IBinaryOp>.New<CommonOperations.SubOp>("-"),
                TypeProducer<IBinaryOp>.New<CommonOperations.MultOp>("*"),
                TypeProducer<IBinaryOp>.New<CommonOperations.DivOp>("/"),
                TypeProducer<IBinaryOp>.New<CommonOperations.PowerOp>("^")
            };

            /// <summary>
            /// These functions carry their parameter types from their constructors, such as (Bool,
            /// Real, Real) for if.
            /// </summary>
            static TypeProducer<IFunction>[] mCoreFunctions = new TypeProducer<IFunction>[] 
            { 
                TypeProducer<IFunction>.New<CommonOperations.If>("if"),
                TypeProducer<IFunction>.New<BoolLogic.Equal>("equal"),
                TypeProducer<IFunction>.New<CommonOperations.Max>("max"),
                TypeProducer<IFunction>.New<CommonOperations.Min>("min")
            };

            public static IEnumerable<IType> ListTypes
            {
                get
                {
                    return mCoreTypes;
                }
            }

            public static IEnumerable<ITypeProducer<IValue>> ListValues
            {
                get
                {
                    return mCoreValues;
                }
            }

            public static IEnumerable<ITypeProducer<IRunTimeToken>> ListSpecialTokens
            {
                get
                {
                    return mCoreSpecialRTokens;
                }
            }

            public static IEnumerable<ITypeProducer<IUnaryOp>> ListUnaryOps
            {
                get
                {
                    return mCoreUOps;
                }
            }

            public static IEnumerable<ITypeProducer<IBinaryOp>> ListBinaryOps
            {
                get
                {
                    return mCoreBinOps;
                }
            }

            public static IEnumerable<ITypeProducer<IFunction>> ListFunctions
            {
                get
                {
                    return mCoreFunctions;
                }
            }

            /// <summary>
            /// These factories build tokens with their fields set directly, unlike the empty
            /// instances the producer lists create.
            /// </summary>
            public static IConstant NewConstant(IValue value)
            {
                return new CommonOperations.Constant(value);
            }

            /// <summary>
            /// The name given here is the entry-point id that Expression.Setup later looks up in
            /// the context.
            /// </summary>
            public static IConstant NewExtVariable(string name)
            {
                return new CommonOperations.Variable(name);
            }

            /// <summary>
            /// The name is bound through Setup, and types sets both the arity and the casts applied
            /// to the popped arguments.
            /// </summary>
            public static IFunction NewExtFunction(string name, IType[] types)
            {
                return new CommonOperations.ExtFunction(name, types);
            }

            public static IRunTimeToken NewDotOp()
            {
                return new CommonOperations.DotOp();
            }

            public static IRunTimeToken NewTypeProperty(int propId)
            {
                return new CommonOperations.TypeProperty(propId);
            }

            /// <summary>
            /// The types are the casts applied to the arguments, for example (Int, Int) for string
            /// Substring at id 0.
            /// </summary>
            public static IRunTimeToken NewTypeFunction(int funcId, IType[] types)
            {
                return new CommonOperations.TypeFunction(funcId, types);
            }
        }
        #endregion
    }
}
