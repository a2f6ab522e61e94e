/*
 * Runs each FSL source string through compile, serialize, deserialize, setup and evaluate, then
 * checks the result against an expected boxed value, so every case also tests the byte round trip
 * of a compiled expression.
 */
using System;
using UT;

class FSL_Core_UT
{
    /// <summary>
    /// Expected values are compared with object Equals, so their boxed type matters: 3 / ( 1 + 1 )
    /// expecting 1 and 2 ^ 3 expecting 8 require integer results to stay ints, while mixed cases
    /// expect doubles.
    /// </summary>
    [UT.UT("FSL Core functionality")]
    private static void UT_Core(UT.IUTest test)
    {
        Test(test, "\"a(b)\"", "a(b)");
        Test(test, "\"a + (b)\"", "a + (b)");
        Test(test, "\"hello\"", "hello");
        Test(test, "(\"hello\")", "hello");
        Test(test, "(\"hel\")+\"lo\"", "hello");
        Test(test, "(\"a1\"+\"a2\").ToUpper==\"A1A2\"", true);

        Test(test, "true", true);
        Test(test, "false", false);

        Test(test, "1", 1);
        Test(test, "0.5", 0.5);

        Test(test, "! true", false);
        Test(test, "! ! true", true);

        Test(test, "- 2", -2);
        Test(test, "+ - 2", -2);
        Test(test, "- - 2.4", 2.4);

        Test(test, "2 + 2 * 2", 2 + 2 * 2);
        Test(test, "2 + 2 * 2 - 2 / 2", 2 + 2 * 2 - 2 / 2);
        Test(test, "2 + 2.0 * 2 - 2 / 2.0", 2 + 2.0 * 2 - 2 / 2.0);
        Test(test, "( 2 + 2 ) * 2 - 3", (2 + 2) * 2 - 3);

        Test(test, "2.0 == 2", true);
        Test(test, "2 != 2.1", true);
        Test(test, "2 < 3 && 4 < 5", true);
        Test(test, "2.5 < 3 && 4 < 5.0", true);

        Test(test, "3 / ( 1 + 1 )", 3/(1+1));
        Test(test, "3 / ( 1 + 1.0 )", 3 / (1 + 1.0));

        Test(test, "2 ^ 3", 8);
        Test(test, "2.2 ^ 3", Math.Pow(2.2, 3));
        Test(test, "2 ^ 3.3", Math.Pow(2, 3.3));
        Test(test, "- ( 2.2 ^ 3.3 )", -Math.Pow(2.2, 3.3));
        Test(test, "2 * 3 ^ 2", 18);
        Test(test, "2 * 3 ^ 2.0", 2 * Math.Pow(3, 2));

        Test(test, "if ( 2 < 3 , 7.0 , 77.0 )", 7.0);

        Test(test, "pi", 3.141592);
    }

    private static void Test(IUTest test, string cmd, object res)
    {
        FSL.ICompiler compiler = FSL.Compiler.Construct();
        FSL.IExpression expr = compiler.Build(cmd);

        // The deserializer receives data.AddRef() before the using block disposes data, and the
        // rebuilt expression replaces the compiled one, so only the round-tripped form is
        // evaluated.
        using (Shared.ByteArray data = FSL.Serialization.BaseFactory.Instance.ExprSerialize(expr))
            expr = FSL.Serialization.BaseFactory.Instance.ExprDeserialize(data.AddRef());

        expr.Setup(FSL.Extensions.VoidContext.Instance);
        FSL.IValue result = expr.Evaluate();
        test.Check(cmd).Assert(result != null);
        test.Check(cmd).Assert(result.Value.Equals(res));
    }
}
