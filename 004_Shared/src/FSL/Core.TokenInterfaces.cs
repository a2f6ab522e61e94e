/*
 * The token interfaces of Core that Core.cs implements but does not declare: constants (literal
 * values, external variables, type property names), unary operators, and the values that a type
 * property or a type function evaluates to before the dot operator applies them to an object.
 */
namespace FSL
{
    public partial class Core
    {
        //Token that pushes one value and takes nothing from the stack
        public interface IConstant : IToken, ISerializable, IRunTimeToken
        {
        }

        //Prefix operator that takes one value from the stack
        public interface IUnaryOp : IToken, ISerializable, IRunTimeToken
        {
        }

        //Value naming a property of the object left of the dot
        public interface ITypeProperty : IValue
        {
        }

        //Value naming a function of the object left of the dot, holding its evaluated arguments
        public interface ITypeFunction : IValue
        {
        }
    }
}
