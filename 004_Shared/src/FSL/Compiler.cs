/*
 * The FSL compiler: turns formula text into a Core.Expression, a list of runtime tokens in
 * reverse Polish order. A lexer splits the text into numbers (int without a point, real with one),
 * "strings", names and the operator symbols Core declares; a recursive descent parser then emits
 * each operand before its operator. From loosest to tightest binding: the binary operators by
 * their Priority (left associative, except ^ which is right associative), prefix operators
 * (! + -, whose operand binds like ^, so - 2 ^ 2 is -(2 ^ 2)), then member access
 * (object . Property and object . Function ( args ) of the registered types). Names are the
 * built-in constants (true, false, pi), registered variables, and functions called with
 * parentheses: Core's own and registered external ones. Whether a result is int or real is left
 * to the operator overloads when the expression runs. Build logs an error and returns null on
 * text it cannot compile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FSL
{
    /// <summary>
    /// Registries of types, variables, constants, functions and operators that every Build call
    /// reads; each Build gets a new Parser, so no parse state is carried from one call to the next.
    /// </summary>
    public class Compiler : ICompiler
    {
        /// <summary>
        /// Bounds the depth of ParseBinary recursion. Each parenthesis, prefix operator, call
        /// argument and right-hand operand goes one level deeper, so very deep text ends as a
        /// CompileError instead of exhausting the stack.
        /// </summary>
        const int MaxNesting = 256;

        List<IType> mTypes = new List<IType>();
        HashSet<string> mVariables = new HashSet<string>();
        Dictionary<string, IValue> mConstants = new Dictionary<string, IValue>();
        /// <summary>
        /// Factories rather than instances, so each call site in a formula gets its own function
        /// token; holds Core's functions and the external ones from RegistrateFunction under one
        /// name space.
        /// </summary>
        Dictionary<string, Func<Core.IFunction>> mFunctions = new Dictionary<string, Func<Core.IFunction>>();
        Dictionary<string, Func<Core.IUnaryOp>> mUnaryOps = new Dictionary<string, Func<Core.IUnaryOp>>();
        /// <summary>
        /// A symbol may sit in both this map and mUnaryOps; position decides which applies:
        /// ParseUnary looks it up where an operand starts, ParseBinary after an operand.
        /// </summary>
        Dictionary<string, Func<Core.IBinaryOp>> mBinaryOps = new Dictionary<string, Func<Core.IBinaryOp>>();
        //operator and punctuation symbols, longest first so that "<=" wins over "<"
        List<string> mSymbols = new List<string>();

        /// <summary>
        /// An instance made here has empty registries, so even "1 + 1" would fail to lex; Construct
        /// fills them.
        /// </summary>
        protected Compiler()
        {
        }

        //Compiler that knows Core's types, operators, functions and constants
        public static Compiler Construct()
        {
            Compiler compiler = new Compiler();

            foreach (IType type in Core.Decl.ListTypes)
            {
                compiler.RegistrateType(type);
            }
            foreach (Core.ITypeProducer<Core.IUnaryOp> op in Core.Decl.ListUnaryOps)
            {
                // Dictionary.Add throws on a repeated name, so Core.Decl's lists must not repeat
                // an operator or function name.
                compiler.mUnaryOps.Add(op.Name, op.Ctor);
                compiler.AddSymbol(op.Name);
            }
            foreach (Core.ITypeProducer<Core.IBinaryOp> op in Core.Decl.ListBinaryOps)
            {
                compiler.mBinaryOps.Add(op.Name, op.Ctor);
                compiler.AddSymbol(op.Name);
            }
            foreach (Core.ITypeProducer<Core.IFunction> function in Core.Decl.ListFunctions)
            {
                compiler.mFunctions.Add(function.Name, function.Ctor);
            }
            // Punctuation goes through AddSymbol as well, so it joins the longest-first order
            // whatever the order of registration.
            compiler.AddSymbol(".");
            compiler.AddSymbol("(");
            compiler.AddSymbol(")");
            compiler.AddSymbol(",");

            compiler.mConstants.Add("true", Core.Values.True);
            compiler.mConstants.Add("false", Core.Values.False);
            compiler.mConstants.Add("pi", Core.Values.Real(3.141592));
            return compiler;
        }

        #region ICompiler
        public IExpression Build(string cmd)
        {
            try
            {
                // Null is compiled as empty text; empty text lexes to the End lexeme alone, and
                // ParsePrimary then fails with "operand expected instead of end of text" at column
                // 1.
                List<Lexeme> lexemes = Lex(cmd ?? "");
                List<IRunTimeToken> tokens = new Parser(this, lexemes).Parse();

                Core.Expression expression = new Core.Expression();
                ((Core.IExpressionSetup)expression).Setup(tokens);
                return expression;
            }
            catch (CompileError error)
            {
                // Only CompileError is turned into a logged null; exceptions from the factories,
                // Core.Decl or Setup go on to the caller.
                Log.e("FSL: {0} at {1} in \"{2}\"", error.Message, error.Position, cmd);
                return null;
            }
        }

        public void RegistrateType(IType type)
        {
            // Registering the same type twice keeps one entry, so FindTypeProperty and
            // FindTypeFunction see it once.
            if (!mTypes.Contains(type))
            {
                mTypes.Add(type);
            }
        }

        public void RegistrateVariable(string name)
        {
            mVariables.Add(name);
        }

        //External function: the context's entry point of that name, given args cast to the types
        public void RegistrateFunction(string name, params IType[] args)
        {
            // The assertion only logs, so the assignment below still replaces the earlier factory
            // of that name, a Core function included.
            DBG.Diagnostics.Assert(!mFunctions.ContainsKey(name), "FSL function redefinition {0}", name);
            // The copy keeps the prototype the lambda captures from changing when the caller later
            // edits its own array.
            IType[] types = (IType[])args.Clone();
            mFunctions[name] = () => { return Core.Decl.NewExtFunction(name, types); };
        }
        #endregion

        void AddSymbol(string symbol)
        {
            if (mSymbols.Contains(symbol))
            {
                return;
            }
            // Walks past every symbol at least as long as the new one and inserts before the first
            // shorter one; with "<=", "<" present, adding "==" gives "<=", "==", "<", so equal
            // lengths keep registration order.
            int i = 0;
            while (i < mSymbols.Count && mSymbols[i].Length >= symbol.Length)
            {
                ++i;
            }
            mSymbols.Insert(i, symbol);
        }

        #region Lexer
        enum LexemeKind
        {
            Number,
            String,
            Name,
            Symbol,
            End
        }

        class Lexeme
        {
            public LexemeKind Kind;
            public string Text;
            public int Position;

            public override string ToString()
            {
                return Kind == LexemeKind.End ? "end of text" : "'" + Text + "'";
            }
        }

        class CompileError : Exception
        {
            public CompileError(string message, int position) : base(message)
            {
                Position = position;
            }

            //1-based column of the offending text
            public int Position { get; private set; }
        }

        static bool IsDigit(char c)
        {
            return c >= '0' && c <= '9';
        }

        static bool IsNameStart(char c)
        {
            return char.IsLetter(c) || c == '_';
        }

        /// <summary>
        /// Each lexeme records the 1-based column where it starts; the list always ends with an End
        /// lexeme at column text.Length + 1, which the parser relies on instead of bounds checks.
        /// </summary>
        List<Lexeme> Lex(string text)
        {
            List<Lexeme> lexemes = new List<Lexeme>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int start = i;
                LexemeKind kind;
                string lexemeText;

                if (char.IsWhiteSpace(c))
                {
                    ++i;
                    continue;
                }
                else if (IsDigit(c))
                {
                    // Numbers have no sign and no exponent: "-3" is a prefix operator applied to
                    // 3, and "1e5" lexes as the number "1" followed by the name "e5".
                    while (i < text.Length && IsDigit(text[i]))
                    {
                        ++i;
                    }
                    // The point is taken only when a digit follows it: "3.5" is one real, "3.x" is
                    // the int 3, the symbol "." and the name x, and "1.2.3" is "1.2", "." and "3",
                    // which ParsePostfix rejects as a member name.
                    if (i + 1 < text.Length && text[i] == '.' && IsDigit(text[i + 1]))
                    {
                        ++i;
                        while (i < text.Length && IsDigit(text[i]))
                        {
                            ++i;
                        }
                    }
                    kind = LexemeKind.Number;
                    lexemeText = text.Substring(start, i - start);
                }
                else if (c == '"')
                {
                    // There is no escape: the string ends at the next quote, so string text cannot
                    // hold a quote. An unterminated string is reported at its opening quote.
                    int close = text.IndexOf('"', i + 1);
                    if (close < 0)
                    {
                        throw new CompileError("unterminated string", start + 1);
                    }
                    kind = LexemeKind.String;
                    lexemeText = text.Substring(i + 1, close - i - 1);
                    i = close + 1;
                }
                else if (IsNameStart(c))
                {
                    // After the first character digits are allowed, so "x2" is one name;
                    // char.IsLetter accepts letters outside ASCII too.
                    while (i < text.Length && (IsNameStart(text[i]) || IsDigit(text[i])))
                    {
                        ++i;
                    }
                    kind = LexemeKind.Name;
                    lexemeText = text.Substring(start, i - start);
                }
                else
                {
                    // Find takes the first match in mSymbols, which is the longest one; a symbol
                    // longer than the remaining text does not match.
                    string symbol = mSymbols.Find(s => string.CompareOrdinal(text, i, s, 0, s.Length) == 0);
                    if (symbol == null)
                    {
                        throw new CompileError("unexpected character '" + c + "'", start + 1);
                    }
                    kind = LexemeKind.Symbol;
                    lexemeText = symbol;
                    i += symbol.Length;
                }
                lexemes.Add(new Lexeme() { Kind = kind, Text = lexemeText, Position = start + 1 });
            }
            lexemes.Add(new Lexeme() { Kind = LexemeKind.End, Text = "", Position = text.Length + 1 });
            return lexemes;
        }
        #endregion

        #region Parser
        class Parser
        {
            Compiler mCompiler;
            List<Lexeme> mLexemes;
            int mIndex;
            int mNesting;
            List<IRunTimeToken> mOutput = new List<IRunTimeToken>();

            public Parser(Compiler compiler, List<Lexeme> lexemes)
            {
                mCompiler = compiler;
                mLexemes = lexemes;
                mIndex = 0;
            }

            public List<IRunTimeToken> Parse()
            {
                // Anything the grammar stops at must be End: for "1 2" the loop in ParseBinary
                // stops at the number, and Parse reports "unexpected '2'" at column 3.
                ParseBinary(Priority.LogicalOr);
                Lexeme rest = Peek();
                if (rest.Kind != LexemeKind.End)
                {
                    throw Error(rest, "unexpected " + rest);
                }
                return mOutput;
            }

            #region Lexemes
            Lexeme Peek()
            {
                return mLexemes[mIndex];
            }

            /// <summary>
            /// Never steps past End, so reading on at the end of the text keeps returning End and
            /// the index stays inside the list.
            /// </summary>
            Lexeme Next()
            {
                Lexeme lexeme = mLexemes[mIndex];
                if (lexeme.Kind != LexemeKind.End)
                {
                    ++mIndex;
                }
                return lexeme;
            }

            static bool IsSymbol(Lexeme lexeme, string symbol)
            {
                return lexeme.Kind == LexemeKind.Symbol && lexeme.Text == symbol;
            }

            void ExpectSymbol(string symbol)
            {
                Lexeme lexeme = Next();
                if (!IsSymbol(lexeme, symbol))
                {
                    throw Error(lexeme, "'" + symbol + "' expected instead of " + lexeme);
                }
            }

            static CompileError Error(Lexeme lexeme, string message)
            {
                return new CompileError(message, lexeme.Position);
            }

            void Emit(IRunTimeToken token)
            {
                mOutput.Add(token);
            }
            #endregion

            #region Grammar
            //operand { binary-op operand } for operators of at least minPriority
            void ParseBinary(Priority minPriority)
            {
                if (++mNesting > MaxNesting)
                {
                    throw Error(Peek(), "expression nested too deeply");
                }

                ParseUnary();
                while (true)
                {
                    Lexeme lexeme = Peek();
                    Func<Core.IBinaryOp> ctor;
                    // A symbol that is no binary operator, such as ")" or ",", ends the operand
                    // chain and is left for the caller to consume.
                    if (lexeme.Kind != LexemeKind.Symbol || !mCompiler.mBinaryOps.TryGetValue(lexeme.Text, out ctor))
                    {
                        break;
                    }
                    // A fresh operator is built just to read its priority; when that is too low
                    // the loop stops without consuming the lexeme, and the outer level takes it.
                    Core.IBinaryOp op = ctor();
                    if (op.Priority < minPriority)
                    {
                        break;
                    }
                    Next();
                    // The right operand admits only tighter operators, so an equal one returns to
                    // this loop: "8 - 3 - 2" gives 8 3 - 2 -. Power keeps its own level, so "2 ^ 3
                    // ^ 2" gives 2 3 2 ^ ^.
                    ParseBinary(op.Priority == Priority.Power ? op.Priority : op.Priority + 1);
                    // Emitted after both operands, which is what puts the output in reverse Polish
                    // order.
                    Emit(op);
                }

                // Reached only on a normal return; after a CompileError the parser is dropped, so
                // the count need not be restored.
                --mNesting;
            }

            //{ unary-op } postfix, each prefix operator applying to a power-level operand
            void ParseUnary()
            {
                Lexeme lexeme = Peek();
                Func<Core.IUnaryOp> ctor;
                if (lexeme.Kind == LexemeKind.Symbol && mCompiler.mUnaryOps.TryGetValue(lexeme.Text, out ctor))
                {
                    Next();
                    Core.IUnaryOp op = ctor();
                    // The operand stops before any operator looser than power: "- 2 ^ 2" gives 2 2
                    // ^ -, while "- 2 * 3" gives 2 - 3 *. Member access binds tighter still, and
                    // "- - x" nests through this call.
                    ParseBinary(Priority.Power);
                    Emit(op);
                }
                else
                {
                    ParsePostfix();
                }
            }

            //primary { . name [ ( args ) ] }
            void ParsePostfix()
            {
                ParsePrimary();
                // Each member emits its own token followed by a dot operator: "a.b.c" gives a b .
                // c . and "obj.f(1, 2)" gives obj 1 2 f . with the arguments before the function
                // token.
                while (IsSymbol(Peek(), "."))
                {
                    Next();
                    Lexeme name = Next();
                    if (name.Kind != LexemeKind.Name)
                    {
                        throw Error(name, "member name expected instead of " + name);
                    }
                    if (IsSymbol(Peek(), "("))
                    {
                        Next();
                        int argsNumber = ParseArguments();
                        IType[] prototype;
                        // The object's type is not known when compiling, so the member is found by
                        // name and argument count across every registered type.
                        int funcId = FindTypeFunction(name, argsNumber, out prototype);
                        Emit(Core.Decl.NewTypeFunction(funcId, prototype));
                    }
                    else
                    {
                        Emit(Core.Decl.NewTypeProperty(FindTypeProperty(name)));
                    }
                    Emit(Core.Decl.NewDotOp());
                }
            }

            //number | "string" | ( expression ) | name | name ( args )
            void ParsePrimary()
            {
                Lexeme lexeme = Next();
                switch (lexeme.Kind)
                {
                    case LexemeKind.Number:
                        Emit(Core.Decl.NewConstant(ParseNumber(lexeme)));
                        return;
                    case LexemeKind.String:
                        Emit(Core.Decl.NewConstant(Core.Values.String(lexeme.Text)));
                        return;
                    case LexemeKind.Name:
                        ParseName(lexeme);
                        return;
                    case LexemeKind.Symbol:
                        if (lexeme.Text == "(")
                        {
                            // Parentheses only restart the loosest level and emit no token of
                            // their own.
                            ParseBinary(Priority.LogicalOr);
                            ExpectSymbol(")");
                            return;
                        }
                        break;
                }
                throw Error(lexeme, "operand expected instead of " + lexeme);
            }

            void ParseName(Lexeme name)
            {
                // A name followed by "(" is always a call, even when the same name is also a
                // constant or a variable.
                if (IsSymbol(Peek(), "("))
                {
                    Func<Core.IFunction> ctor;
                    // Looked up before the "(" is consumed, so the error points at the function's
                    // name.
                    if (!mCompiler.mFunctions.TryGetValue(name.Text, out ctor))
                    {
                        throw Error(name, "unknown function " + name);
                    }
                    Next();
                    int argsNumber = ParseArguments();
                    Core.IFunction function = ctor();
                    // Checked after the arguments are parsed, so a syntax error inside an argument
                    // is reported before a wrong count.
                    if (function.ArgsNumber != argsNumber)
                    {
                        throw Error(name, "function " + name + " takes " + function.ArgsNumber + " arguments, not " + argsNumber);
                    }
                    Emit(function);
                    return;
                }

                IValue value;
                // Constants are tried before variables, so a registered variable named "true",
                // "false" or "pi" compiles as the constant.
                if (mCompiler.mConstants.TryGetValue(name.Text, out value))
                {
                    Emit(Core.Decl.NewConstant(value));
                }
                else if (mCompiler.mVariables.Contains(name.Text))
                {
                    Emit(Core.Decl.NewExtVariable(name.Text));
                }
                else if (mCompiler.mFunctions.ContainsKey(name.Text))
                {
                    throw Error(name, "function " + name + " needs ( arguments )");
                }
                else
                {
                    throw Error(name, "unknown name " + name);
                }
            }

            //after "(": [ expression { , expression } ] ")", returns the number of arguments
            int ParseArguments()
            {
                if (IsSymbol(Peek(), ")"))
                {
                    Next();
                    return 0;
                }
                int argsNumber = 0;
                while (true)
                {
                    ParseBinary(Priority.LogicalOr);
                    ++argsNumber;
                    // A trailing comma fails inside ParseBinary: for "f(1,)" ParsePrimary reads
                    // ")" and reports "operand expected".
                    Lexeme lexeme = Next();
                    if (IsSymbol(lexeme, ")"))
                    {
                        return argsNumber;
                    }
                    if (!IsSymbol(lexeme, ","))
                    {
                        throw Error(lexeme, "',' or ')' expected instead of " + lexeme);
                    }
                }
            }

            static IValue ParseNumber(Lexeme lexeme)
            {
                if (lexeme.Text.IndexOf('.') >= 0)
                {
                    // The lexer guarantees digits around one point; the invariant culture reads
                    // the point the same under every locale.
                    return Core.Values.Real(double.Parse(lexeme.Text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture));
                }
                int value;
                // NumberStyles.None allows digits only; "2147483648" is out of range, so the
                // smallest int cannot be written as "-2147483648", since the minus is a separate
                // prefix operator.
                if (!int.TryParse(lexeme.Text, NumberStyles.None, CultureInfo.InvariantCulture, out value))
                {
                    throw Error(lexeme, "integer " + lexeme + " out of range");
                }
                return Core.Values.Int(value);
            }
            #endregion

            #region Type members
            //Property id of the name in the registered types; the id must not depend on the type
            int FindTypeProperty(Lexeme name)
            {
                int found = -1;
                foreach (IType type in mCompiler.mTypes)
                {
                    int propId = IndexOf(type.Properties, name.Text);
                    if (propId < 0)
                    {
                        continue;
                    }
                    // The emitted token carries only the id, so a name is accepted in several
                    // types only at the same index: "x" as property 0 in one type and 1 in another
                    // is ambiguous.
                    if (found >= 0 && found != propId)
                    {
                        throw Error(name, "property " + name + " is ambiguous");
                    }
                    found = propId;
                }
                if (found < 0)
                {
                    throw Error(name, "unknown property " + name);
                }
                return found;
            }

            //Function id and argument types of the name in the registered types, for that many arguments
            int FindTypeFunction(Lexeme name, int argsNumber, out IType[] prototype)
            {
                int found = -1;
                prototype = null;
                bool known = false;
                foreach (IType type in mCompiler.mTypes)
                {
                    int funcId = IndexOf(type.Functions, name.Text);
                    if (funcId < 0)
                    {
                        continue;
                    }
                    known = true;
                    // A type that returns no prototype is taken as a function with no arguments.
                    IType[] types = type.FunctionPrototype(funcId) ?? new IType[] { };
                    if (types.Length != argsNumber)
                    {
                        continue;
                    }
                    // A name matching in several types must agree on the id and on each argument
                    // type, because one token with one prototype serves all of them.
                    if (found >= 0 && (found != funcId || !SamePrototype(prototype, types)))
                    {
                        throw Error(name, "function " + name + " is ambiguous");
                    }
                    found = funcId;
                    prototype = types;
                }
                if (found < 0)
                {
                    // Tells a name found with other argument counts apart from a name no
                    // registered type has.
                    throw Error(name, known ? "function " + name + " does not take " + argsNumber + " arguments" : "unknown function " + name);
                }
                return found;
            }

            static int IndexOf(string[] names, string name)
            {
                return names != null ? Array.IndexOf(names, name) : -1;
            }

            static bool SamePrototype(IType[] a, IType[] b)
            {
                // Only called when both arrays have argsNumber entries, so a's length bounds b as
                // well.
                for (int i = 0; i < a.Length; ++i)
                {
                    if (!a[i].CompareType(b[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            #endregion
        }
        #endregion
    }
}
