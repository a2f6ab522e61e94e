using System;
using System.Linq;
using Shared;


namespace FSL
{
	///// operational logic /////

	//enum of FSL token types
	public enum TokenClassType
	{
		Literal,
		Constant,
		Function,

		UnaryOp,
		BinaryOp,
		DotOp,

		TypeProperty,
		TypeFunction,

		OpenBracket,
		CloseBracket,

		Coma,

		Finish,

		//---Items after this mark are service and doesn't mean any input token
		COUNT //!!! For internal usage only. Must be last enum item !!!
	}


	//attribute of the associated type for binary operation
	public enum Priority
	{
		LogicalOr,

		LogicalAnd,

		Equality,
		Relational,

		Additive,
		Multiplicative,

		Power,

		Dot
	}
	;


	//Interface of any FSL token
	public interface IToken
	{
		//Type of token
		TokenClassType ClassType { get; }
	}

	public interface IContext
	{
		Func<IValue[], IValue> EntryPoint(string id);
	}

	//FSL object for using in outer logic
	public interface IExpression
	{
		bool Setup(IContext context);
		IValue Evaluate();
	}

	//Compiler which analyse input strings and produce expressions
	public interface ICompiler
	{
		IExpression Build(string cmd);

		void RegistrateType(IType type);
		void RegistrateVariable(string name);
		void RegistrateFunction(string name, IType[] args);
	}

	//factory which serialize/deserialize types, values, RT tokens
	public interface IFactory
	{
		//Type
		IType ConstructType(int id);
		//Value
		IValue ConstructValue(int id);
		//RT token
		IRunTimeToken ConstructToken(int id);

		//Type
		int FindTypeId(Type type);
		//Value
		int FindValueId(Type type);
		//RT token
		int FindTokenId(Type type);

		//Expression data
		ByteArray ExprSerialize(IExpression expr);
		//Expression from data
		IExpression ExprDeserialize(ByteArray data);
	}

	//Serializable RT item
	public interface ISerializable
	{
		void Serialize(ISerializer serializer);
	}

	//Token for using in CFC\RPN expression
	public interface IRunTimeToken : IToken, ISerializable
	{
		IValue Evaluate(IStackPicker stack);
	}

	//Type of Value for using in RPN expressions
	public interface IType : ISerializable
	{
		bool CompareType(IType type);
		IValue CastFrom(IValue value);

		//properties\functions information
		string[] Properties { get; }
		string[] Functions { get; }

		//properties\functions invocation
		IValue InvokeProperty(IValue self, int propId);
		IValue InvokeFunction(IValue self, int funcId, IValue[] args);
		IType[] FunctionPrototype(int funcId);
	}

	//Value for using in RPN expressions
	public interface IValue : ISerializable
	{
		IType Type
		{
			get;
		}
		object Value
		{
			get;
		}
	}

	//Interface for generic serializer/deseriallizer
	public interface ISerializer
	{
		//if serializer was created for writing return true
		bool IsWriter
		{
			get;
		}

		//access to raw serialized data
		ByteArray Data
		{
			get;
		}

		//basic types serialization
		void Add(ref bool value);
		void Add(ref Int32 value);
		void Add(ref double value);
		void Add(ref string value);

		//concreate protocol items serialization
		void AddType<TType>(ref TType value) where TType : IType;
		void AddValue<TValue>(ref TValue value) where TValue : IValue;
		void AddToken<TRTToken>(ref TRTToken value) where TRTToken : IRunTimeToken;
	}

	//access to token stack in rpn expressions calculation
	public interface IStackPicker
	{
		int Count
		{
			get;
		}
		IValue Pop();
	}
}
