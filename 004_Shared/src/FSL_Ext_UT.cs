/*
 * Runs a table of formula strings through the FSL compiler and checks each result. Every check
 * builds a fresh compiler with "var", "Max" and "text" registered, compiles the string,
 * round-trips the expression through serialization and binds it to a BaseContext that implements
 * those names. Only then is it evaluated and its value compared with the expected one.
 */
using System;
using System.Collections.Generic;

using FSL;

class FSL_Ext_UT
{


    [UT.UT("FSL Ext functionality")]
    static void UT_Core(UT.IUTest test)
    {
        // Equals on boxed values also compares types, so an int expectation such as 1 only matches
        // an int result, and 0.5 only matches a double.
        Test(test, "true", true);
        Test(test, "false", false);
        Test(test, "1", 1);
        Test(test, "0.5", 0.5);
        Test(test, "! true", false);
        Test(test, "! ! true", true);
        Test(test, "- 2", -2);
        Test(test, "+ - 2", -2);
        Test(test, "- - 2.4", 2.4);
        Test(test, "2 + 2 * 2", 6);
        Test(test, "2 + 2 * 2 - 2 / 2", 5);
        Test(test, "( 2 + 2 ) * 2 - 3", 5);
        Test(test, "2 < 3 && 4 < 5", true);
        // Both operands are whole numbers and the expected value is the int 1, while the next line
        // expects 1.5 once one operand is real.
        Test(test, "3 / ( 1 + 1 )", 1);
        Test(test, "3 / ( 1 + 1.0 )", 1.5);
        Test(test, "2 ^ 3", 8);
        Test(test, "2 ^ 3.3", Math.Pow(2.0, 3.3));
        Test(test, "- ( 2.2 ^ 3.3 )", -Math.Pow(2.2, 3.3));
        // The value 18 shows ^ binds tighter than *: 2 * (3 ^ 2) = 18, whereas (2 * 3) ^ 2 would
        // give 36.
        Test(test, "2 * 3 ^ 2", 18);
        Test(test, "if ( 2 < 3 , 7.0 , 77.0 )", 7.0);
        Test(test, "pi", 3.141592);
        Test(test, "var", 123.0);
        Test(test, "Max ( 1.0 , 3.0 )", 3.0);
        Test(test, "text", "Hello");
        Test(test, "text . Length", "Hello".Length);
        Test(test, "text . ToLower", "Hello".ToLower());
        Test(test, "text . Substring ( 1 , 2 + 1 )", "Hello".Substring(1, 3));
        Test(test, "text . Substring ( 1 , 2 + 1 ) . Length + 1", "Hello".Substring(1, 3).Length + 1);
        Test(test, "- text . Length", -"Hello".Length);
        Test(test, "text . Length + text . Length * text . Length", "Hello".Length + "Hello".Length * "Hello".Length);
    }

    static void Test(UT.IUTest test, string cmd, object res)
    {
        var b = Compiler.Construct();

        b.RegistrateVariable("var");
        b.RegistrateFunction("Max", Core.Types.Real, Core.Types.Real);
        b.RegistrateVariable("text");


        var q = b.Build(cmd);
        // Evaluating the reloaded copy makes every check cover serialization as well as
        // compilation.
        using (var bufs = Serialization.BaseFactory.Instance.ExprSerialize(q))
            q = Serialization.BaseFactory.Instance.ExprDeserialize(bufs.AddRef());

        BaseContext c = new BaseContext();

        // Setup must precede Evaluate so the expression can reach the context's entry points.
        q.Setup(c);


        {
            var rr = q.Evaluate();
            test.Check(cmd).Assert(rr != null);
            test.Check(cmd).Assert(rr.Value.Equals(res));
        }

    }


    class BaseContext : IContext
    {
        static private Dictionary<string, int> gf;
        public BaseContext()
        {

        }

        /// <summary>
        /// Maps a registered name to its implementation, and any name not listed gets null.
        /// </summary>
        public Func<IValue[], IValue> EntryPoint(string id)
        {
            switch (id)
            {
                case "var":         return var;
                case "Max":         return max;
                case "Min":         return min;
                case "text":        return Text;
            }
            return null;
        }

        IValue var(IValue[] args)
        {
            return Core.Values.Real(123);
        }

        IValue max(IValue[] args)
        {
            // Returns NaV unless there are exactly two non-null double arguments, so Max(1.0, 3.0)
            // gives 3.0.
            if (args.Length == 2 && args[0].Value != null && args[1].Value != null && args[0].Value is double && args[1].Value is double)
                return Core.Values.Real(Math.Max((double)args[0].Value, (double)args[1].Value));

            return Core.Values.NaV;
        }

        IValue min(IValue[] args)
        {
            if (args.Length == 2 && args[0].Value != null && args[1].Value != null && args[0].Value is double && args[1].Value is double)
                return Core.Values.Real(Math.Min((double)args[0].Value, (double)args[1].Value));

            return Core.Values.NaV;
        }

        IValue Text(IValue[] args)
        {
           return Core.Values.String("Hello");
        }
    }
}
