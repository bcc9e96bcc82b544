/*
 * Supplies paired code snippets for a set of language-feature samples: for each Sample value, a
 * display title, a C# source text and the equivalent Visual Basic text. A caller picks a Sample,
 * shows DisplayedName as its label, and calls GetSourceAndTarget to receive both texts through out
 * parameters. That method routes each enum value to a pair of private methods, each of which
 * returns one fixed string. The class keeps no state, so the calls can be made in any order.
 * Values not covered by the switches yield empty strings rather than an exception.
 */
using System;

/// <summary>
/// Every snippet separates its lines with a lone carriage return ('\r') rather than '\r\n' and
/// indents with tab characters, so any consumer that splits lines must split on '\r'. The source
/// and target of a pair are independent literals, so editing one does not update the other.
/// </summary>
public static class Samples
{
	/// <summary>
	/// Maps a Sample to the title shown for it. Most titles are the enum name spaced into words,
	/// but a few differ: AttributesSample gives "Attributes", LambdasSample gives "Lambdas", Linq
	/// gives "LINQ" and TryCatchFinally gives "Try-Catch-Finally". A new enum value needs a case
	/// here and one in GetSourceAndTarget, or it falls through to the empty results.
	/// </summary>
	public static string DisplayedName(Sample sample)
	{
		switch (sample)
		{
			case Sample.Arrays:
				return "Arrays";
			case Sample.AttributesSample:
				return "Attributes";
			case Sample.ConditionalOperator:
				return "Conditional Operator";
			case Sample.EventsAndDelegates:
				return "Events and Delegates";
			case Sample.ForLoops:
				return "For Loops";
			case Sample.GenericClasses:
				return "Generic Classes";
			case Sample.GenericMethods:
				return "Generic Methods";
			case Sample.Inheritance:
				return "Inheritance";
			case Sample.Interfaces:
				return "Interfaces";
			case Sample.LambdasSample:
				return "Lambdas";
			case Sample.Linq:
				return "LINQ";
			case Sample.LogicalExpressions:
				return "Logical Expressions";
			case Sample.ObjectAndCollectionInitializers:
				return "Object and Collection Initializers";
			case Sample.OperatorOverloading:
				return "Operator Overloading";
			case Sample.Properties:
				return "Properties";
			case Sample.StringLiterals:
				return "String Literals";
			case Sample.Switch:
				return "Switch";
			case Sample.TryCatchFinally:
				return "Try-Catch-Finally";
			case Sample.UnmanagedDLLAccess:
				return "Unmanaged DLL Access";
			case Sample.WhileLoops:
				return "While Loops";
			// Reached by any value without a case, such as an integer cast to Sample; the result
			// is then an empty title instead of null.
			default:
				return "";
		}
	}
	
	/// <summary>
	/// Fills both out parameters with a C# source text and its Visual Basic counterpart. Each case
	/// calls the matching Source and Target methods, so Sample.Switch yields the C# switch
	/// statement as source and the Select Case block as target. C# requires both out parameters to
	/// be assigned on every path, which is why the default branch sets them too.
	/// </summary>
	public static void GetSourceAndTarget(Sample sample, out string source, out string target)
	{
		switch (sample)
		{
			case Sample.Arrays:
				source = ArraysSource();
				target = ArraysTarget();
				break;
			case Sample.AttributesSample:
				source = AttributesSource();
				target = AttributesTarget();
				break;
			case Sample.ConditionalOperator:
				source = ConditionalOperatorSource();
				target = ConditionalOperatorTarget();
				break;
			case Sample.EventsAndDelegates:
				source = EventsAndDelegatesSource();
				target = EventsAndDelegatesTarget();
				break;
			case Sample.ForLoops:
				source = ForLoopsSource();
				target = ForLoopsTarget();
				break;
			case Sample.GenericClasses:
				source = GenericClassesSource();
				target = GenericClassesTarget();
				break;
			case Sample.GenericMethods:
				source = GenericMethodsSource();
				target = GenericMethodsTarget();
				break;
			case Sample.Inheritance:
				source = InheritanceSource();
				target = InheritanceTarget();
				break;
			case Sample.Interfaces:
				source = InterfacesSource();
				target = InterfacesTarget();
				break;
			case Sample.LambdasSample:
				source = LambdasSource();
				target = LambdasTarget();
				break;
			case Sample.Linq:
				source = LinqSource();
				target = LinqTarget();
				break;
			case Sample.LogicalExpressions:
				source = LogicalExpressionsSource();
				target = LogicalExpressionsTarget();
				break;
			case Sample.ObjectAndCollectionInitializers:
				source = ObjectAndCollectionInitializersSource();
				target = ObjectAndCollectionInitializersTarget();
				break;
			case Sample.OperatorOverloading:
				source = OperatorOverloadingSource();
				target = OperatorOverloadingTarget();
				break;
			case Sample.Properties:
				source = PropertiesSource();
				target = PropertiesTarget();
				break;
			case Sample.StringLiterals:
				source = StringLiteralsSource();
				target = StringLiteralsTarget();
				break;
			case Sample.Switch:
				source = SwitchSource();
				target = SwitchTarget();
				break;
			case Sample.TryCatchFinally:
				source = TryCatchFinallySource();
				target = TryCatchFinallyTarget();
				break;
			case Sample.UnmanagedDLLAccess:
				source = UnmanagedDLLAccessSource();
				target = UnmanagedDLLAccessTarget();
				break;
			case Sample.WhileLoops:
				source = WhileLoopsSource();
				target = WhileLoopsTarget();
				break;
			// Unlisted values give two empty strings rather than null, so callers can display the
			// result without a check.
			default:
				source = "";
				target = "";
				break;
		}
	}
	
	/// <summary>
	/// C# ternaries, including a nested ternary written once with parentheses and once without.
	/// </summary>
	private static string ConditionalOperatorSource()
	{
		return "public void ConditionalOp()\r{\r\tstring s1 = null, s2 = null, s3 = null, s4 = null;\r" +
			"\tbool b1 = false, b2 = false;\r\ts1 = b1 ? s2 : s3;\r\ts1 = b1 ? (b2 ? s2 : s3) : s4;\r" +
			"\ts1 = b1 ? b2 ? s2 : s3 : s4;\r\ts1 = b1 ? s2 : s3;\r}";
	}
	/// <summary>
	/// Each ternary becomes VB's If(condition, a, b) operator. The parenthesized nested form keeps
	/// its parentheses, so b1 ? (b2 ? s2 : s3) : s4 turns into If(b1, (If(b2, s2, s3)), s4), while
	/// the unparenthesized one becomes If(b1, If(b2, s2, s3), s4). Null initializers become
	/// Nothing.
	/// </summary>
	private static string ConditionalOperatorTarget()
	{
		return "Public Sub ConditionalOp()\r\tDim s1 As String = Nothing, s2 As String = Nothing, s3 As String = " + 
			"Nothing, s4 As String = Nothing\r\tDim b1 As Boolean = False, b2 As Boolean = False" + 
			"\r\ts1 = If(b1, s2, s3)\r\ts1 = If(b1, (If(b2, s2, s3)), s4)\r\ts1 = If(b1, If(b2, s2, s3), s4)\r" + 
			"\ts1 = If(b1, s2, s3)\rEnd Sub";
	}
	
	/// <summary>
	/// Exercises the short-circuit operators || and &amp;&amp;, null comparisons, and the
	/// non-short-circuit |, &amp;, ^ and ! operators.
	/// </summary>
	private static string LogicalExpressionsSource()
	{
		return "private void Logical()\r{\r\tbool b1 = false;\r\tbool b2 = false;\r\tobject o1 = null;\r" +
			"\tobject o2 = null;\r\r\tif (b1 || b2)\r\t{\r\t}\r\tif (b1 && b2)\r\t{\r\t}\r\r" +
			"\tif (o1 != null)\r\t{\r\t}\r\tif (o1 == null | ! (true & false) ^ b1)\r\t{\r\t}\r" +
			"\tif (o1 != null | o2 != null)\r\t{\r\t}\r}";
	}
	/// <summary>
	/// || and &amp;&amp; map to OrElse and AndAlso, != null and == null map to IsNot Nothing and Is
	/// Nothing, and |, &amp;, ^ and ! map to Or, And, Xor and Not. In the mixed condition the right
	/// side of | is wrapped in parentheses, giving (Not (True And False) Xor b1). Empty blocks
	/// collapse to If ... Then followed by End If.
	/// </summary>
	private static string LogicalExpressionsTarget()
	{
		return "Private Sub Logical()\r\tDim b1 As Boolean = False\r\tDim b2 As Boolean = False" +
			"\r\tDim o1 As Object = Nothing\r\tDim o2 As Object = Nothing" +
			"\r\r\tIf b1 OrElse b2 Then\r\tEnd If\r\tIf b1 AndAlso b2 Then\r\tEnd If\r\r" +
			"\tIf o1 IsNot Nothing Then\r\tEnd If\r" +
			"\tIf o1 Is Nothing Or (Not (True And False) Xor b1) Then\r\tEnd If\r" +
			"\tIf o1 IsNot Nothing Or o2 IsNot Nothing Then\r\tEnd If\rEnd Sub";
	}
	
	/// <summary>
	/// Lambda forms: an expression body, a statement body assigned to a Func, a typed parameter, a
	/// multi-statement body passed as an argument, and a body that returns nothing.
	/// </summary>
	private static string LambdasSource()
	{
		return "public void LambdaSamples()\r{\r\tPrintMatchingNumbers(1, 10, i => (i % d) == 0);" +
			"\r\r\tFunc<topic, bool> v1 = tp => { if (tp.client_id.HasValue && tp.topic_name != null) { " +
			"if (tp.topic_name.Length > 0 && tp.client_id.Equals(selectedclient)) " +
			"return true; } return false; };\r" +
			"\r\tfoo1 = (string text) => text.Length;\r\r\tfoo2 = Foo((e) => {\r\t\t\t" +
			"e.Bar1();\r\t\t\treturn e.Bar2();\r\t\t});\r" +
			"\r\tFoo(i => { i += 1; });\r}";
	}
	/// <summary>
	/// Lambdas that produce a value become Function(...), and the one with no result, Foo(i =&gt; {
	/// i += 1; }), becomes Sub(i) ... End Sub. Single-expression lambdas stay on one line, so i
	/// =&gt; (i % d) == 0 becomes Function(i) (i Mod d) = 0, with == turned into = and % into Mod.
	/// Statement lambdas span several lines and close with End Function. The typed parameter
	/// (string text) becomes (text As String).
	/// </summary>
	private static string LambdasTarget()
	{
		return "Public Sub LambdaSamples()\r\tPrintMatchingNumbers(1, 10, Function(i) (i Mod d) = 0)\r" +
			"\r\tDim v1 As Func(Of topic, Boolean) = Function(tp)\r" +
				"\t\tIf tp.client_id.HasValue AndAlso tp.topic_name IsNot Nothing Then\r" +
				"\t\t\tIf tp.topic_name.Length > 0 AndAlso tp.client_id.Equals(selectedclient) Then\r" +
				"\t\t\t\tReturn True\r\t\t\tEnd If\r\t\tEnd If\r\t\tReturn False\r" +
			"\tEnd Function\r\r\tfoo1 = Function(text As String) text.Length\r\r\tfoo2 = Foo(Function(e)\r" +
				"\t\te.Bar1()\r\t\tReturn e.Bar2()\r\tEnd Function)\r\r\tFoo(Sub(i)\r\t\ti += 1\r" +
			"\tEnd Sub)\rEnd Sub";
	}
	
	/// <summary>
	/// Three query expressions: a filter with an anonymous projection, a query over two from
	/// clauses with grouping, and grouping by a computed key.
	/// </summary>
	private static string LinqSource()
	{
		return "public void Linqsamples()\r{\r\tvar payingCustomers = from c in db.Customers " +
			"\r\t\twhere c.Orders.Count > 0 \r\t\tselect new { c.Email, c.Name };\r\r" +
			"\tvar q = from c in categories\r\t\tfrom p in products\r\t\t" +
			"where c.CategoryID == p.CategoryID\r\t\tgroup p by c.CategoryName into g\r\t\t" +
			"select new {cgname = g.Key, prdcts = g};\r\r" +
			"\tint[] numbers = { 5, 4, 1, 3, 9, 8, 6, 7, 2, 0 };\r\tvar numberGroups =\r\t\t" +
			"from n in numbers\r\t\tgroup n by n % 5 into g\r\t\t" +
			"select new { Remainder = g.Key, Numbers = g };\r}";
	}
	/// <summary>
	/// Starts with Option Infer On because the VB side declares its results with Dim and no type.
	/// Anonymous members gain Key, the two from clauses merge into From c In categories, p In
	/// products, and 'into g' becomes 'Into g = Group'. A computed grouping key needs a name in VB,
	/// so group n by n % 5 yields GroupKey = n Mod 5, and g.Key in the select becomes GroupKey, or
	/// CategoryName in the second query.
	/// </summary>
	private static string LinqTarget()
	{
		return "Option Infer On\r\rPublic Sub Linqsamples()\r\tDim payingCustomers = From c In db.Customers\r" +
			"\t\tWhere c.Orders.Count > 0\r\t\tSelect New With {\r\t\t\tKey c.Email,\r" +
			"\t\t\tKey c.Name\r\t\t}\r\r\tDim q = From c In categories, p In products\r" +
			"\t\tWhere c.CategoryID = p.CategoryID\r\t\tGroup p By c.CategoryName Into g = Group\r" +
			"\t\tSelect New With {\r\t\t\tKey .cgname = CategoryName,\r\t\t\tKey .prdcts = g\r\t\t}\r\r" +
			"\tDim numbers() As Integer = { 5, 4, 1, 3, 9, 8, 6, 7, 2, 0 }\r\tDim numberGroups = From n In numbers\r" +
			"\t\tGroup n By GroupKey = n Mod 5 Into g = Group\r\t\tSelect New With {\r\t\t\tKey .Remainder = GroupKey,\r" +
			"\t\t\tKey .Numbers = g\r\t\t}\rEnd Sub";
	}
	
	/// <summary>
	/// Generic class declarations with no constraint, a base-type constraint, a new() constraint,
	/// several constraints on one parameter and constraints on two parameters. Fields using closed
	/// generic types follow.
	/// </summary>
	private static string GenericClassesSource()
	{
		return "public class GenericClass1 <SomeType>\r{\r}" +
			"\rpublic class GenericClass2 <SomeType> where SomeType: SomeBase\r{\r}" +
			"\rpublic class GenericClass3 <SomeType, SomeOtherType> where SomeType: SomeBase\r{\r}" +
			"\rpublic class GenericClass4 <SomeType> where SomeType: new()\r{\r}" +
			"\rpublic class GenericClass5 <SomeType> where SomeType: Base1, Base2\r{\r}" +
			"\rpublic class GenericClass6 <SomeType, SomeOtherType> where SomeType: Base1, Base2 " +
				"where SomeOtherType: new()\r{\r}" +
			"\rpublic class GenericClass7 <SomeType, SomeOtherType>\r{\r}" +
			"\rpublic class GenericClass8 <SomeType, SomeOtherType> where SomeType: Base1, Base2 " +
				"where SomeOtherType: Base3, new()\r{\r}" +
			"\r\rpublic class GenericInstantiator\r{\r  private GenericClass1<short> Field1 = " +
				"new GenericClass1<short>();\r  private GenericClass2<TypeInheritingSomeBase> Field2;\r}";
	}
	/// <summary>
	/// Type parameters move into (Of ...), and each where clause folds into its parameter. One
	/// constraint is written As SomeBase, several are braced as As {Base1, Base2}, and new()
	/// becomes New, so GenericClass8 ends with SomeOtherType As {Base3, New}. A field initialized
	/// with new GenericClass1&lt;short&gt;() becomes Private Field1 As New GenericClass1(Of
	/// Short)().
	/// </summary>
	private static string GenericClassesTarget()
	{
		return "Public Class GenericClass1 (Of SomeType)\rEnd Class" +
			"\rPublic Class GenericClass2 (Of SomeType As SomeBase)\rEnd Class" +
			"\rPublic Class GenericClass3 (Of SomeType As SomeBase, SomeOtherType)\rEnd Class" +
			"\rPublic Class GenericClass4 (Of SomeType As New)\rEnd Class" +
			"\rPublic Class GenericClass5 (Of SomeType As {Base1, Base2})\rEnd Class" +
			"\rPublic Class GenericClass6 (Of SomeType As {Base1, Base2}, SomeOtherType As New)\rEnd Class" +
			"\rPublic Class GenericClass7 (Of SomeType, SomeOtherType)\rEnd Class" +
			"\rPublic Class GenericClass8 (Of SomeType As {Base1, Base2}, " +
				"SomeOtherType As {Base3, New})\rEnd Class" +
			"\r\rPublic Class GenericInstantiator\r  Private Field1 As New GenericClass1(Of Short)()" +
				"\r  Private Field2 As GenericClass2(Of TypeInheritingSomeBase)\rEnd Class";
	}
	/// <summary>
	/// A static generic method with one type parameter and an overload with two, plus calls that
	/// pass the type arguments explicitly.
	/// </summary>
	private static string GenericMethodsSource()
	{
		return "public class Comparer\r{\r\tpublic static short Compare<T>(T Arg1, T Arg2)\r\t{" +
			"\r\t\tif (Arg1.Ordinal == Arg2.Ordinal)\r\t\t{\r\t\t\treturn 0;\r\t\t}" +
			"\r\t\telse if (Arg1.Ordinal < Arg2.Ordinal)\r\t\t{\r\t\t\treturn -1;\r\t\t}" +
			"\r\t\telse\r\t\t{\r\t\t\treturn 1;\r\t\t}\r\t}\r\tpublic static short Compare<T1, T2>" +
				"(T1 Arg1, T2 Arg2)\r\t{\r\t\tif (Arg1.Ordinal == Arg2.Ordinal)\r\t\t{" +
				"\r\t\t\treturn 0;\r\t\t}\r\t\telse if (Arg1.Ordinal < Arg2.Ordinal)\r\t\t{" +
				"\r\t\t\treturn -1;\r\t\t}\r\t\telse\r\t\t{\r\t\t\treturn 1;\r\t\t}\r\t}\r}" +
			"\r\rpublic class TestCompare\r{\r\tpublic void Method()\r\t{\r\t\tshort X = 0;\r" +
				"\t\tX = Comparer.Compare<int>(10, 20);\r" +
				"\t\tX = Comparer.Compare<int, System.DateTime>(10, DateTime.Parse(\"1/1/2005\"));" +
			"\r\t}\r}";
	}
	/// <summary>
	/// The type parameters become (Of T) placed before the parameter list, static becomes Shared,
	/// parameters gain ByVal, and else if becomes ElseIf. Explicit calls keep their type arguments,
	/// with int written as Integer and System.DateTime shortened to DateTime. An Imports System
	/// line is added at the top.
	/// </summary>
	private static string GenericMethodsTarget()
	{
		return "Imports System\r\rPublic Class Comparer\r\tPublic Shared Function Compare(Of T)(ByVal Arg1 As T, " +
				"ByVal Arg2 As T) As Short\r\t\tIf Arg1.Ordinal = Arg2.Ordinal Then\r" +
				"\t\t\tReturn 0\r\t\tElseIf Arg1.Ordinal < Arg2.Ordinal Then\r\t\t\tReturn -1\r" +
				"\t\tElse\r\t\t\tReturn 1\r\t\tEnd If\r\tEnd Function\r\tPublic Shared Function Compare" +
				"(Of T1, T2)(ByVal Arg1 As T1, ByVal Arg2 As T2) As Short\r\t\tIf Arg1.Ordinal = Arg2.Ordinal Then" +
				"\r\t\t\tReturn 0\r\t\tElseIf Arg1.Ordinal < Arg2.Ordinal Then\r\t\t\tReturn -1\r\t\tElse" +
				"\r\t\t\tReturn 1\r\t\tEnd If\r\tEnd Function\rEnd Class" +
			"\r\rPublic Class TestCompare\r\tPublic Sub Method()\r\t\tDim X As Short = 0\r" +
				"\t\tX = Comparer.Compare(Of Integer)(10, 20)\r" +
				"\t\tX = Comparer.Compare(Of Integer, DateTime)(10, DateTime.Parse(\"1/1/2005\"))\r\tEnd Sub" +
			"\rEnd Class";
	}
	
	/// <summary>
	/// Array declarations at field scope and at local scope: unsized, sized by a variable or a
	/// constant, rectangular, jagged, and with explicit or implicit initializers.
	/// </summary>
	private static string ArraysSource()
	{
		return "internal class Arrays\r{\r\tint[] x1;\r\tprivate z[] x2;\r\tprivate z[,] x3;" +
			"\r\tprivate z[] x4 = new z[e];\r\tprivate int[,] x5 = new int[2,3];" +
			"\r\tprivate int[][] x6 = new int[2][];\r\tinternal short[] x7 = new short[2];" +
			"\r\tinternal short[] x8 = new short[2] {1,2};\r\tinternal short[] x9 = " +
				"new short[] {1,2};\r\tinternal short[] x10 = {1,2};" +
			"\r\tprotected internal short[,] x11 = new short[2,2] {{1,2}, {3,4}};" +
			"\r\tprotected internal short[,] x12 = {{1,2}, {3,4}};\r\r\tprivate void LocalArrays()" +
				"\r\t{\r\t\tint[] x13;\r\t\tz[] x14;\r\t\tz[,] x15;\r\t\tz[] x16 = new z[e];" +
				"\r\t\tint[,] x17 = new int[2,3];\r\t\tint[][] x18 = new int[2][];" +
				"\r\t\tshort[] x19 = new short[2];\r\t\tshort[] x20 = new short[2] {1,2};" +
				"\r\t\tshort[] x21 = new short[] {1,2};\r\t\tshort[] x22 = {1,2};" +
				"\r\t\tshort[,] x23 = new short[2,2] {{1,2}, {3,4}};" +
				"\r\t\tshort[,] x24 = {{1,2}, {3,4}};\r\t}\r}";
	}
	/// <summary>
	/// VB declares an upper bound where C# gives a length, so each size drops by one: new z[e]
	/// becomes x4(e - 1), new int[2,3] becomes x5(1, 2) and new short[2] becomes x7(1). When an
	/// initializer is present the size is omitted, so new short[2] {1,2} becomes x8() As Short =
	/// {1, 2}. Rectangular initializers are written one row per line. A field with no access
	/// modifier becomes Private, and internal becomes Friend.
	/// </summary>
	private static string ArraysTarget()
	{
		return "Friend Class Arrays\r\tPrivate x1() As Integer\r\tPrivate x2() As z\r\tPrivate x3(,) As z" +
			"\r\tPrivate x4(e - 1) As z\r\tPrivate x5(1, 2) As Integer\r\tPrivate x6(1)() As Integer" +
			"\r\tFriend x7(1) As Short\r\tFriend x8() As Short = {1, 2}\r\tFriend x9() As Short = {1, 2}" +
			"\r\tFriend x10() As Short = {1,2}\r\tProtected Friend x11(,) As Short = {\r" +
				"\t\t{1, 2},\r\t\t{3, 4}\r\t}\r\tProtected Friend x12(,) As Short = {\r" +
				"\t\t{1,2},\r\t\t{3,4}\r\t}\r\r\tPrivate Sub LocalArrays()\r" +
				"\t\tDim x13() As Integer\r\t\tDim x14() As z\r\t\tDim x15(,) As z" +
				"\r\t\tDim x16(e - 1) As z\r\t\tDim x17(1, 2) As Integer\r\t\tDim x18(1)() As Integer" +
				"\r\t\tDim x19(1) As Short\r\t\tDim x20() As Short = {1, 2}\r\t\tDim x21() As Short = {1, 2}" +
				"\r\t\tDim x22() As Short = {1, 2}\r\t\tDim x23(,) As Short = {\r\t\t\t{1, 2},\r" +
				"\t\t\t{3, 4}\r\t\t}\r\t\tDim x24(,) As Short = {\r\t\t\t{1, 2},\r\t\t\t{3, 4}\r\t\t}\r\tEnd Sub" +
			"\rEnd Class";
	}
	
	/// <summary>
	/// Escaping works on two levels here: each pair of backslashes in this file yields one
	/// backslash in the displayed sample. The sample therefore shows C# escapes such as \r\n and \'
	/// in their written form.
	/// </summary>
	private static string StringLiteralsSource()
	{
		return "void StringLiterals()\r{\r\t// string literals with control chars:\r" +
			"\tstring x = \"test\\\\test\" + \"\\\\\";\r\tx = \"\\r\\n\";\r\tx = \"\\\\\";" +
			"\r\tx = \"abc\\rdef\";\r\r\t// character literals, with and without control chars:" +
			"\r\tchar y = 'd';\r\ty = '\\'';\r\ty = '\\\"';\r\ty = '\"';\r\ty = '\\\\';" +
			"\r\r\t// assign the string \"\" to Test1:\r\tstring Test1 = \"\\\"\\\"\";" +
			"\r\r\t// assign b \"a\" to Test2:\r\tstring Test2 = \"b \\\"a\\\"\";" +
			"\r\r\t// assign \"a\" b to Test3:\r\tstring Test3 = \"\\\"a\\\" b\";\r}";
	}
	/// <summary>
	/// VB strings have no backslash escapes, so a C# "\\" shows as a plain "\" and embedded quotes
	/// are doubled. Control characters become constants joined with &amp;: "abc\rdef" becomes "abc"
	/// &amp; vbCr &amp; "def", and "\r\n" becomes vbCrLf. Character literals take a trailing c, so
	/// 'd' becomes "d"c. The Imports Microsoft.VisualBasic line brings vbCr and vbCrLf into scope.
	/// </summary>
	private static string StringLiteralsTarget()
	{
		return "Imports Microsoft.VisualBasic\r\rPrivate Sub StringLiterals()" +
			"\r\t' string literals with control chars:\r" +
			"\tDim x As String = \"test\\test\" & \"\\\"\r\tx = vbCrLf\r\tx = \"\\\"" +
			"\r\tx = \"abc\" & vbCr & \"def\"\r\r\t' character literals, with and without control chars:" +
			"\r\tDim y As Char = \"d\"c\r\ty = \"'\"c\r\ty = \"\"\"\"c\r\ty = \"\"\"\"c" +
			"\r\ty = \"\\\"c\r\r\t' assign the string \"\" to Test1:\r\tDim Test1 As String = \"\"\"\"\"\"" +
			"\r\r\t' assign b \"a\" to Test2:\r\tDim Test2 As String = \"b \"\"a\"\"\"" +
			"\r\r\t' assign \"a\" b to Test3:\r\tDim Test3 As String = \"\"\"a\"\" b\"" +
			"\rEnd Sub";
	}
	
	/// <summary>
	/// Events declared with and without custom delegate types, handlers attached with +=, one
	/// handler serving two events, and delegates created from method names.
	/// </summary>
	private static string EventsAndDelegatesSource()
	{
		return "public class EventRaising\r{\r\tprivate event x y;\r\tpublic void RaiseEventY()" +
			"\r\t{\r\t\ty();\r\t}\r}" +
			"\r\rpublic class DelegateServer\r{\r\tpublic delegate void DoubleClickEventHandler" +
				"(object sender, System.EventArgs e);\r" +
			"\tpublic event DoubleClickEventHandler DoubleClick;\r" +
			"\tpublic delegate void PageRefreshEventHandler(object sender, System.EventArgs e);" +
			"\r\tpublic event PageRefreshEventHandler PageRefresh;\r" +
			"\tpublic event PageRefreshEventHandler PageRefreshAlt;\r}" +
			"\r\rpublic class DelegateClient\r{\r\tprivate DelegateServer x;\r\r" +
			"\tprivate void InitializeComponent()\r\t{" +
				"\r\t\tx.DoubleClick += new DelegateServer.DoubleClickEventHandler(this.z1);" +
				"\r\t\t// z2 will handle two events:\r" +
				"\t\tx.PageRefresh += new DelegateServer.PageRefreshEventHandler(z2);\r" +
				"\t\tx.PageRefreshAlt += new DelegateServer.PageRefreshEventHandler(z2);\r\t}" +
			"\r\r\tprivate void z1(object sender, System.EventArgs e)\r\t{\r\t}\r" +
			"\tprivate void z2(object sender, System.EventArgs e)\r\t{\r\t}\r}" +
			"\r\rpublic class CreatingAndPassingDelegates\r{\r" +
				"\tpublic delegate string TestDelegate(int y);\r\r" +
				"\tprivate void abc(TestDelegate td)\r\t{\r\t}\r\r" +
				"\tprivate void xyz()\r\t{" +
				"\r\t\tabc(new TestDelegate(SomeMethod));\r\r" +
				"\t\tTestDelegate z1 = null;\r\t\tz1 = new TestDelegate(SomeMethod);\r\r" +
				"\t\tTestDelegate z2 = new TestDelegate(SomeOtherMethod);\r\t}\r}";
	}
	/// <summary>
	/// The event y of type x becomes Private Event y As x, and the call y() becomes RaiseEvent y().
	/// The += wiring is removed from InitializeComponent; instead the field is declared WithEvents
	/// and each handler carries a Handles clause, so z2 gets Handles x.PageRefresh,
	/// x.PageRefreshAlt. Notes written as VB comments record each replaced line. Method names
	/// passed to delegate constructors gain AddressOf.
	/// </summary>
	private static string EventsAndDelegatesTarget()
	{
		return "Public Class EventRaising\r\tPrivate Event y As x\r" +
			"\tPublic Sub RaiseEventY()\r\t\tRaiseEvent y()\r\tEnd Sub\rEnd Class" +
			"\r\rPublic Class DelegateServer\r\tPublic Delegate Sub DoubleClickEventHandler(ByVal sender As " +
				"Object, ByVal e As System.EventArgs)\r\tPublic Event DoubleClick As DoubleClickEventHandler" +
				"\r\tPublic Delegate Sub PageRefreshEventHandler(ByVal sender As Object, ByVal e As System.EventArgs)" +
				"\r\tPublic Event PageRefresh As PageRefreshEventHandler\r\tPublic Event PageRefreshAlt As PageRefreshEventHandler" +
			"\rEnd Class" +
			"\r\rPublic Class DelegateClient\r\tPrivate WithEvents x As DelegateServer\r" +
			"\r\tPrivate Sub InitializeComponent()\r" +
			"' INSTANT VB NOTE: The following InitializeComponent event wireup was converted to a 'Handles' clause:" +
			"\r' ORIGINAL LINE: x.DoubleClick += new DelegateServer.DoubleClickEventHandler(this.z1);\r" +
				"\t\t' z2 will handle two events:\r" +
			"' INSTANT VB NOTE: The following InitializeComponent event wireup was converted to a 'Handles' clause:" +
			"\r' ORIGINAL LINE: x.PageRefresh += new DelegateServer.PageRefreshEventHandler(z2);\r" +
			"' INSTANT VB NOTE: The following InitializeComponent event wireup was converted to a 'Handles' clause:" +
			"\r' ORIGINAL LINE: x.PageRefreshAlt += new DelegateServer.PageRefreshEventHandler(z2);" +
			"\r\tEnd Sub\r\r\tPrivate Sub z1(ByVal sender As Object, ByVal e As System.EventArgs) Handles x.DoubleClick" +
				"\r\tEnd Sub\r" +
			"\tPrivate Sub z2(ByVal sender As Object, ByVal e As System.EventArgs) " +
				"Handles x.PageRefresh, x.PageRefreshAlt\r\tEnd Sub\rEnd Class" +
			"\r\rPublic Class CreatingAndPassingDelegates\r\tPublic Delegate Function TestDelegate(ByVal y As Integer) As String\r" +
			"\r\tPrivate Sub abc(ByVal td As TestDelegate)\r\tEnd Sub\r\r\tPrivate Sub xyz()\r" +
				"\t\tabc(New TestDelegate(AddressOf SomeMethod))\r\r" +
				"\t\tDim z1 As TestDelegate = Nothing\r\t\tz1 = New TestDelegate(AddressOf SomeMethod)\r\r" +
				"\t\tDim z2 As New TestDelegate(AddressOf SomeOtherMethod)\r\tEnd Sub\rEnd Class";
	}
	
	/// <summary>
	/// Platform-invoke declarations with DllImport options, and extern methods returning int, void
	/// and an array, with ref parameters on the first one.
	/// </summary>
	private static string UnmanagedDLLAccessSource()
	{
		return "[System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint=\"AA\", ExactSpelling=false, " +
			"CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]" +
			"\rprivate static extern int A(ref string x, ref string y, ref string z);" +
			"\r\r[System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint=\"BB\", ExactSpelling=false, " +
			"CharSet=System.Runtime.InteropServices.CharSet.Auto, SetLastError=true)]" +
				"\rprivate static extern int B(string lpApplicationName, string lpKeyName, string lpString, " +
				"string lpFileName);" +
			"\r\r[System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint=\"CC\", ExactSpelling=false, " +
			"CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]" +
				"\rprivate static extern void C(string lpApplicationName, string lpKeyName, string lpString, " +
				"string lpFileName);" +
			"\r\r[System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint=\"DD\", ExactSpelling=false, " +
			"CharSet=System.Runtime.InteropServices.CharSet.Unicode, SetLastError=true)]" +
				"\rprivate static extern void D(string lpApplicationName, string lpKeyName, string lpString, " +
				"string lpFileName);" +
			"\r\r[System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint=\"E\", ExactSpelling=false, " +
			"CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]" +
				"\rprivate static extern int E(string lpApplicationName, string lpKeyName, string lpString, " +
				"string lpFileName);" +
			"\r\r[System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint=\"F\", ExactSpelling=false, " +
			"CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]" +
				"\rpublic static extern int[] F(string lpApplicationName, string lpKeyName, string lpString, " +
				"string lpFileName);" +
			"\r\rpublic int Test()\r{\r\treturn A(ref x, ref y, ref z);\r}";
	}
	/// <summary>
	/// Attribute syntax changes from [...] with = to &lt;...&gt; with :=, and true/false become
	/// True/False. Extern methods become Shared Function or Shared Sub according to whether they
	/// return a value. ref parameters become ByRef and the others ByVal, and the call A(ref x, ref
	/// y, ref z) drops the ref keywords.
	/// </summary>
	private static string UnmanagedDLLAccessTarget()
	{
		return "<System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint:=\"AA\", " +
				"ExactSpelling:=False, CharSet:=System.Runtime.InteropServices.CharSet.Ansi, " +
				"SetLastError:=True)>" +
			"\rPrivate Shared Function A(ByRef x As String, ByRef y As String, ByRef z As String) As Integer\rEnd Function" +
			"\r\r<System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint:=\"BB\", " +
				"ExactSpelling:=False, CharSet:=System.Runtime.InteropServices.CharSet.Auto, " +
				"SetLastError:=True)>" +
			"\rPrivate Shared Function B(ByVal lpApplicationName As String, ByVal lpKeyName As String, " +
				"ByVal lpString As String, ByVal lpFileName As String) As Integer\rEnd Function" +
			"\r\r<System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint:=\"CC\", " +
				"ExactSpelling:=False, CharSet:=System.Runtime.InteropServices.CharSet.Ansi, " +
				"SetLastError:=True)>" +
			"\rPrivate Shared Sub C(ByVal lpApplicationName As String, ByVal lpKeyName As String, " +
				"ByVal lpString As String, ByVal lpFileName As String)\rEnd Sub" +
			"\r\r<System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint:=\"DD\", " +
				"ExactSpelling:=False, CharSet:=System.Runtime.InteropServices.CharSet.Unicode, " +
				"SetLastError:=True)>" +
			"\rPrivate Shared Sub D(ByVal lpApplicationName As String, ByVal lpKeyName As String, " +
				"ByVal lpString As String, ByVal lpFileName As String)\rEnd Sub" +
			"\r\r<System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint:=\"E\", " +
				"ExactSpelling:=False, CharSet:=System.Runtime.InteropServices.CharSet.Ansi, " +
				"SetLastError:=True)>" +
			"\rPrivate Shared Function E(ByVal lpApplicationName As String, ByVal lpKeyName As String, " +
				"ByVal lpString As String, ByVal lpFileName As String) As Integer\rEnd Function" +
			"\r\r<System.Runtime.InteropServices.DllImport(\"kernel32\", EntryPoint:=\"F\", " +
				"ExactSpelling:=False, CharSet:=System.Runtime.InteropServices.CharSet.Ansi, " +
				"SetLastError:=True)>" +
			"\rPublic Shared Function F(ByVal lpApplicationName As String, ByVal lpKeyName As String, " +
				"ByVal lpString As String, ByVal lpFileName As String) As Integer()" +
			"\rEnd Function" +
			"\r\rPublic Function Test() As Integer\r\tReturn A(x, y, z)\rEnd Function";
	}
	
	/// <summary>
	/// Attributes on a class, a field, two methods, a return value through the return: target, and
	/// a parameter.
	/// </summary>
	private static string AttributesSource()
	{
		return "[Serializable()]public class CoreObject\r{\r" +
			"\r\t[NonSerialized()]private int NonSerializedInt;\r\r\t[Obsolete()]\r" +
			"\tpublic void ObsoleteSub()\r\t{\r\t}\r\r\t[System.Diagnostics.DebuggerHidden()] public " +
				"void DebuggerHiddenSub()\r\t{\r\t}\r\r" +
			"\t[return: ReturnAttribute]\r\tpublic int HasReturnValueAttribute()\r" +
				"\t{\r\t\treturn 0;\r\t}\r\r\tpublic void HasParameterAttribute([xyz] int x)\r" +
				"\t{\r\t}\r\r}";
	}
	/// <summary>
	/// Each attribute moves into angle brackets on its own line before its member, with two
	/// exceptions. The return-value attribute is placed after As, giving As &lt;ReturnAttribute&gt;
	/// Integer, and the parameter attribute stays inline before ByVal.
	/// </summary>
	private static string AttributesTarget()
	{
		return "<Serializable()>\rPublic Class CoreObject\r\r" +
			"\t<NonSerialized()>\r\tPrivate NonSerializedInt As Integer\r\r\t<Obsolete()>" +
				"\r\tPublic Sub ObsoleteSub()\r\tEnd Sub\r\r" +
			"\t<System.Diagnostics.DebuggerHidden()>\r\tPublic Sub DebuggerHiddenSub()" +
				"\r\tEnd Sub\r\r\tPublic Function HasReturnValueAttribute() As <ReturnAttribute> " +
				"Integer\r\t\tReturn 0\r\tEnd Function\r\r" +
			"\tPublic Sub HasParameterAttribute(<xyz> ByVal x As Integer)\r\tEnd Sub\r\r" +
			"End Class";
	}
	
	/// <summary>
	/// An interface with an event, a method, a function and a read-only property, and a class that
	/// implements it implicitly.
	/// </summary>
	private static string InterfacesSource()
	{
		return "public interface SampleInterface\r{\r\tevent EventHandler InterfaceEvent;" +
			"\r\tvoid InterfaceSub();\r\tshort InterfaceFunction();" +
			"\r\tint InterfaceProperty {get;}\r}" +
			"\r\rpublic class UseInterface : SampleInterface\r{\r\tpublic event EventHandler " +
				"InterfaceEvent;\r\r\tpublic void InterfaceSub()\r\t{\r\t}\r\r" +
			"\tpublic short InterfaceFunction()\r\t{\r\t\treturn 1\r\t}\r\r" +
			"\tpublic int InterfaceProperty\r\t{\r\t\tget\r\t\t{\r\t\t\treturn 2;\r\t\t}\r\t}\r}";
	}
	/// <summary>
	/// VB needs the mapping spelled out: the class gains an Implements SampleInterface line, and
	/// every member ends with Implements SampleInterface followed by the member name. The property
	/// that has only get becomes ReadOnly Property.
	/// </summary>
	private static string InterfacesTarget()
	{
		return "Public Interface SampleInterface\r\tEvent InterfaceEvent As EventHandler\r\t" +
				"Sub InterfaceSub()\r\tFunction InterfaceFunction() As Short\r\t" +
				"ReadOnly Property InterfaceProperty As Integer\rEnd Interface" +
			"\r\rPublic Class UseInterface\r\tImplements SampleInterface\r\r" +
				"\tPublic Event InterfaceEvent As EventHandler Implements SampleInterface.InterfaceEvent\r\r" +
				"\tPublic Sub InterfaceSub() Implements SampleInterface.InterfaceSub\r\tEnd Sub\r\r" +
				"\tPublic Function InterfaceFunction() As Short Implements SampleInterface.InterfaceFunction" +
				"\r\t\tReturn 1\r\tEnd Function\r\r" +
				"\tPublic ReadOnly Property InterfaceProperty As Integer Implements SampleInterface.InterfaceProperty" +
				"\r\t\tGet\r\t\t\tReturn 2\r\t\tEnd Get\r\tEnd Property\rEnd Class";
	}
	
	/// <summary>
	/// A foreach loop, for loops counting upward and downward, and two for loops with several
	/// variables.
	/// </summary>
	private static string ForLoopsSource()
	{
		return "public void ForLoops()\r{\r\tforeach(SomeType SomeVar in SomeCollection)\r\t{" +
			"\r\t\tcode;\r\t}\r\r\tfor (int j = 1; j < 9; j ++)\r\t{\r\t\tcode;\r\t}\r\r" +
			"\tfor (int j=9; j>0; j-=2)\r\t\tcode;\r\r\t// complex formats - these will convert to VB 'Do While' loops:" +
			"\r\tfor (int j=9, k=1; j == k + 1 || j != k; j--, k++)\r\t{\r\t\tcode;\r\t}" +
			"\r\r\tfor (i=9, j=1; i>0 && j<9; i--, j++)\r\t{\r\t\tcode;\r\t}\r}";
	}
	/// <summary>
	/// Simple counting loops become For ... To with an inclusive bound, so j &lt; 9 gives To 8, and
	/// j&gt;0 with j-=2 gives 9 To 1 Step -2. Loops with several variables or a compound condition
	/// become declarations before a Do While, with the increments moved to the end of the body. The
	/// last loop assigns i and j without Dim because the C# loop did not declare them.
	/// </summary>
	private static string ForLoopsTarget()
	{
		return "Public Sub ForLoops()\r\tFor Each SomeVar As SomeType In SomeCollection\r\t\tcode" +
			"\r\tNext SomeVar\r\r\tFor j As Integer = 1 To 8\r\t\tcode\r\tNext j\r\r" +
			"\tFor j As Integer = 9 To 1 Step -2\r\t\tcode\r\tNext j\r\r" +
			"\t' complex formats - these will convert to VB 'Do While' loops:\r" +
				"\tDim j As Integer = 9\r\tDim k As Integer = 1\r" +
				"\tDo While j = k + 1 OrElse j <> k\r\t\tcode\r\t\tj -= 1\r\t\tk += 1\r\tLoop" +
			"\r\r\ti=9\r\tj=1\r\tDo While i>0 AndAlso j<9\r\t\tcode\r\t\ti -= 1" +
			"\r\t\tj += 1\r\tLoop\rEnd Sub";
	}
	
	/// <summary>
	/// A read-write property, a read-only property, a write-only property and a read-only indexer.
	/// </summary>
	private static string PropertiesSource()
	{
		return "public short Prop1\r{\r\tget\r\t{\r\t\treturn 1;\r\t}\r\tset\r\t{\r\t\tx = value;" +
			"\r\t}\r}" +
			"\r\rpublic short Prop2\r{\r\tget\r\t{\r\t\treturn 1;\r\t}\r}" +
			"\r\rpublic short Prop3\r{\r\tset\r\t{\r\t\tx = value;\r\t}\r}" +
			"\r\r// indexers:\rpublic class ClassWithIndexer\r{\r\tprivate int[] x;\r" +
				"\tpublic int this[int index]\r\t{\r\t\tget\r\t\t{\r\t\t\treturn x[index];" +
				"\r\t\t}\r\t}\r}";
	}
	/// <summary>
	/// A getter alone makes a ReadOnly Property and a setter alone a WriteOnly Property; the setter
	/// receives an explicit Set(ByVal value As Short) parameter. The indexer becomes Default Public
	/// ReadOnly Property Item with its index as a parameter, and x[index] becomes x(index).
	/// </summary>
	private static string PropertiesTarget()
	{
		return "Public Property Prop1 As Short\r\tGet\r\t\tReturn 1\r\tEnd Get" +
				"\r\tSet(ByVal value As Short)\r\t\tx = value\r\tEnd Set\rEnd Property" +
			"\r\rPublic ReadOnly Property Prop2 As Short\r\tGet\r\t\tReturn 1\r\tEnd Get" +
				"\rEnd Property" +
			"\r\rPublic WriteOnly Property Prop3 As Short\r\tSet(ByVal value As Short)" +
				"\r\t\tx = value\r\tEnd Set\rEnd Property" +
			"\r\r' indexers:\rPublic Class ClassWithIndexer\r\tPrivate x() As Integer" +
				"\r\tDefault Public ReadOnly Property Item(ByVal index As Integer) As Integer" +
				"\r\t\tGet\r\t\t\tReturn x(index)\r\t\tEnd Get" +
				"\r\tEnd Property\rEnd Class";
	}
	
	/// <summary>
	/// A switch with stacked case labels, a default branch and a nested switch.
	/// </summary>
	private static string SwitchSource()
	{
		return "switch(OuterSwitch)\r{\rcase 1:\r\tx();\r\tbreak;" +
			"\rcase 2:\rcase 3:\rcase 4:\r\ty();\r\tbreak;\rdefault:" +
			"\r\tswitch (NestedSwitch)\r\t{\r\tcase 11:\r\t\tu();\r\t\tbreak;" +
			"\r\tcase 22:\r\t\tv();\r\t\tbreak;\r\t}\r\tbreak;\r}";
	}
	/// <summary>
	/// The break statements disappear because Select Case branches do not fall through. The stacked
	/// labels 2, 3 and 4 merge into Case 2, 3, 4, and default becomes Case Else.
	/// </summary>
	private static string SwitchTarget()
	{
		return "Select Case OuterSwitch\rCase 1\r\tx()\rCase 2, 3, 4\r\ty()\rCase Else" +
			"\r\tSelect Case NestedSwitch\r\tCase 11\r\t\tu()\r\tCase 22\r\t\tv()\r\tEnd Select" +
			"\rEnd Select";
	}
	
	/// <summary>
	/// An abstract base class with an abstract method and abstract properties, a sealed subclass,
	/// and a subclass that seals one override.
	/// </summary>
	private static string InheritanceSource()
	{
		return "public abstract class A\r{\r\tprotected abstract void x();\r" +
			"\tpublic abstract int Prop1 {get;}\r\tpublic abstract int Prop2 {set;}\r" +
			"\tpublic abstract int Prop3 {get; set;}\r}" +
			"\r\rpublic sealed class B : A\r{\r\tprotected override void x()\r\t{\r\t}\r" +
			"\tpublic override int Prop1\r\t{\r\t\tget\r\t\t{\r\t\t\treturn 1;\r\t\t}\r\t}\r}" +
			"\r\rpublic class C : A\r{\r\tprotected override sealed void x()\r\t{\r\t}\r" +
			"\tpublic override int Prop1\r\t{\r\t\tget\r\t\t{\r\t\t\treturn 2;\r\t\t}\r\t}\r}";
	}
	/// <summary>
	/// An abstract class becomes MustInherit, abstract members become MustOverride, a sealed class
	/// becomes NotInheritable, override becomes Overrides, and sealed override becomes Overrides
	/// NotOverridable. The accessors decide the property kind: get alone gives ReadOnly, set alone
	/// gives WriteOnly, and both give a plain Property.
	/// </summary>
	private static string InheritanceTarget()
	{
		return "Public MustInherit Class A" +
				"\r\tProtected MustOverride Sub x()\r\tPublic MustOverride ReadOnly Property Prop1 As Integer" +
				"\r\tPublic MustOverride WriteOnly Property Prop2 As Integer" +
				"\r\tPublic MustOverride Property Prop3 As Integer\rEnd Class" +
			"\r\rPublic NotInheritable Class B\r\tInherits A\r\r" +
				"\tProtected Overrides Sub x()\r\tEnd Sub\r" +
				"\tPublic Overrides ReadOnly Property Prop1 As Integer\r\t\tGet\r\t\t\tReturn 1" +
					"\r\t\tEnd Get\r\tEnd Property\rEnd Class" +
			"\r\rPublic Class C\r\tInherits A\r\r" +
				"\tProtected Overrides NotOverridable Sub x()\r\tEnd Sub\r" +
				"\tPublic Overrides ReadOnly Property Prop1 As Integer\r\t\tGet\r\t\t\tReturn 2" +
					"\r\t\tEnd Get\r\tEnd Property\rEnd Class";
	}
	
	/// <summary>
	/// Conversion operators, unary and binary operators, comparison pairs, shift operators and the
	/// true/false operators.
	/// </summary>
	private static string OperatorOverloadingSource()
	{
		return "public static explicit operator SomeOtherType(SomeType X)\r{" +
			"\r\t// ...\r}\rpublic static implicit operator SomeType(SomeOtherType X)" +
			"\r{\r\t// ...\r}\rpublic static bool operator !(SomeType X)" +
			"\r{\r\treturn ! X.SomeBoolean;\r}\rpublic static long operator %(SomeType X, short Y)" +
			"\r{\r\treturn X.Value % Y;\r}\rpublic static bool operator &(SomeType X, SomeType Y)" +
			"\r{\r\treturn X.SomeBoolean & Y.SomeBoolean;\r}\rpublic static bool operator |(SomeType X, " +
				"SomeType Y)\r{\r\treturn X.SomeBoolean | Y.SomeBoolean;\r}" +
			"\rpublic static bool operator ^(SomeType X, SomeType Y)\r{" +
			"\r\treturn X.SomeBoolean ^ Y.SomeBoolean;\r}" +
			"\rpublic static long operator +(SomeType X, SomeType Y)\r{" +
			"\r\treturn X.Value + Y.Value;\r}\rpublic static long operator -(SomeType X, SomeType Y)" +
			"\r{\r\treturn X.Value - Y.Value;\r}\rpublic static long operator *(SomeType X, SomeType Y)" +
			"\r{\r\treturn X.Value * Y.Value;\r}\rpublic static long operator /(SomeType X, SomeType Y)" +
			"\r{\r\treturn X.Value / Y.Value;\r}\rpublic static bool operator ==(SomeType X, SomeType Y)" +
			"\r{\r\treturn X.Value == Y.Value;\r}\rpublic static bool operator !=(SomeType X, SomeType Y)" +
			"\r{\r\treturn X.Value != Y.Value;\r}\rpublic static bool operator <(SomeType X, SomeType Y)" +
			"\r{\r\treturn X.Value < Y.Value;\r}\rpublic static bool operator <=(SomeType X, SomeType Y)" +
			"\r{\r\treturn X.Value <= Y.Value;\r}\rpublic static bool operator >(SomeType X, SomeType Y)" +
			"\r{\r\treturn X.Value > Y.Value;\r}\rpublic static bool operator >=(SomeType X, SomeType Y)" +
			"\r{\r\treturn X.Value >= Y.Value;\r}\rpublic static SomeType operator <<(SomeType X, int Y)" +
			"\r{\r\t// ...\r}\rpublic static SomeType operator >>(SomeType X, int Y)" +
			"\r{\r\t// ...\r}\rpublic static bool operator false(SomeType X)" +
			"\r{\r\t// ...\r}\rpublic static bool operator true(SomeType X)\r{\r\t// ...\r}";
	}
	/// <summary>
	/// An explicit conversion becomes Narrowing Operator CType, and an implicit one becomes
	/// Widening Operator CType. The operators !, %, &amp;, | and ^ map to Not, Mod, And, Or and
	/// Xor; == and != map to = and &lt;&gt;; true and false map to IsTrue and IsFalse. A warning
	/// comment precedes the division body because VB's / operator divides as floating point, while
	/// integer division uses \.
	/// </summary>
	private static string OperatorOverloadingTarget()
	{
		return "Public Shared Narrowing Operator CType(ByVal X As SomeType) As SomeOtherType\r\t" +
				"' ...\rEnd Operator\rPublic Shared Widening Operator CType(ByVal X As SomeOtherType) As SomeType" +
					"\r\t' ...\rEnd Operator" +
			"\rPublic Shared Operator Not(ByVal X As SomeType) As Boolean\r\tReturn Not X.SomeBoolean\rEnd Operator" +
			"\rPublic Shared Operator Mod (ByVal X As SomeType, ByVal Y As Short) As Long" +
				"\r\tReturn X.Value Mod Y\rEnd Operator" +
			"\rPublic Shared Operator And (ByVal X As SomeType, ByVal Y As SomeType) As Boolean" +
				"\r\tReturn X.SomeBoolean And Y.SomeBoolean\rEnd Operator" +
			"\rPublic Shared Operator Or (ByVal X As SomeType, ByVal Y As SomeType) As Boolean" +
				"\r\tReturn X.SomeBoolean Or Y.SomeBoolean\rEnd Operator" +
			"\rPublic Shared Operator Xor (ByVal X As SomeType, ByVal Y As SomeType) As Boolean" +
				"\r\tReturn X.SomeBoolean Xor Y.SomeBoolean\rEnd Operator" +
			"\rPublic Shared Operator +(ByVal X As SomeType, ByVal Y As SomeType) As Long" +
				"\r\tReturn X.Value + Y.Value\rEnd Operator" +
			"\rPublic Shared Operator -(ByVal X As SomeType, ByVal Y As SomeType) As Long" +
				"\r\tReturn X.Value - Y.Value\rEnd Operator" +
			"\rPublic Shared Operator *(ByVal X As SomeType, ByVal Y As SomeType) As Long" +
				"\r\tReturn X.Value * Y.Value\rEnd Operator" +
			"\rPublic Shared Operator /(ByVal X As SomeType, ByVal Y As SomeType) As Long" +
				"\r' INSTANT VB WARNING: Instant VB cannot determine whether both operands of " +
				"this division are integer types - if they are then you should use the VB integer division operator" +
				":\r\tReturn X.Value / Y.Value\rEnd Operator" +
			"\rPublic Shared Operator =(ByVal X As SomeType, ByVal Y As SomeType) As Boolean" +
				"\r\tReturn X.Value = Y.Value\rEnd Operator" +
			"\rPublic Shared Operator <>(ByVal X As SomeType, ByVal Y As SomeType) As Boolean" +
				"\r\tReturn X.Value <> Y.Value\rEnd Operator" +
			"\rPublic Shared Operator <(ByVal X As SomeType, ByVal Y As SomeType) As Boolean" +
				"\r\tReturn X.Value < Y.Value\rEnd Operator" +
			"\rPublic Shared Operator <=(ByVal X As SomeType, ByVal Y As SomeType) As Boolean" +
				"\r\tReturn X.Value <= Y.Value\rEnd Operator" +
			"\rPublic Shared Operator >(ByVal X As SomeType, ByVal Y As SomeType) As Boolean" +
				"\r\tReturn X.Value > Y.Value\rEnd Operator" +
			"\rPublic Shared Operator >=(ByVal X As SomeType, ByVal Y As SomeType) As Boolean" +
				"\r\tReturn X.Value >= Y.Value\rEnd Operator" +
			"\rPublic Shared Operator <<(ByVal X As SomeType, ByVal Y As Integer) As SomeType" +
				"\r\t' ...\rEnd Operator" +
			"\rPublic Shared Operator >>(ByVal X As SomeType, ByVal Y As Integer) As SomeType" +
				"\r\t' ...\rEnd Operator" +
			"\rPublic Shared Operator IsFalse(ByVal X As SomeType) As Boolean\r\t' ...\rEnd Operator" +
			"\rPublic Shared Operator IsTrue(ByVal X As SomeType) As Boolean\r\t' ...\rEnd Operator";
	}
	
	/// <summary>
	/// Object initializers, an anonymous type, nested initializers, implicitly typed arrays and a
	/// collection initializer.
	/// </summary>
	private static string ObjectAndCollectionInitializersSource()
	{
		return "public void ObjectAndCollectionInitializers()\r{\r" +
			"\tvar foo1 = new Person() {Name = s1, Surname = s2};" +
			"\r\r\tvar foo2 = new {Name = s, Area = 458};" +
			"\r\r\tvar foo3 = new Rectangle {\r\t\t" +
				"P1 = new Point { X = 0, Y = 1 },\r\t\t" +
				"P2 = new Point { X = 2, Y = 3 }\r\t};" +
			"\r\r\tvar fooArray = new[] { a,b,c };" +
			"\r\tvar matrix = new[,] { { 1, 2, 3 }, { 4, 5, 6 } };" +
			"\r\r\tList<int> digits = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };\r}";
	}
	/// <summary>
	/// Option Infer On lets the Dim lines without As infer their types. Object initializers become
	/// New T With { .Member = value }, and anonymous members gain Key. new[] { a,b,c } becomes a
	/// bare { a,b,c } array literal, and the collection initializer becomes As New List(Of Integer)
	/// From {...}.
	/// </summary>
	private static string ObjectAndCollectionInitializersTarget()
	{
		return "Option Infer On" +
			"\r\rPublic Sub ObjectAndCollectionInitializers()\r\t" +
				"Dim foo1 = New Person() With {\r\t\t.Name = s1,\r" +
				"\t\t.Surname = s2\r\t}" +
			"\r\r\tDim foo2 = New With {\r\t\tKey .Name = s,\r\t\tKey .Area = 458\r\t}" +
			"\r\r\tDim foo3 = New Rectangle With {\r\t\t.P1 = New Point With {\r\t\t\t.X = 0,\r" +
				"\t\t\t.Y = 1\r\t\t},\r\t\t.P2 = New Point With {\r\t\t\t.X = 2,\r\t\t\t.Y = 3" +
				"\r\t\t}\r\t}" +
			"\r\r\tDim fooArray = { a,b,c }\r\tDim matrix = {\r\t\t{ 1, 2, 3 },\r" +
				"\t\t{ 4, 5, 6 }\r\t}" +
			"\r\r\tDim digits As New List(Of Integer) From {0, 1, 2, 3, 4, 5, 6, 7, 8, 9}" +
			"\rEnd Sub";
	}
	
	/// <summary>
	/// A try block with a typed catch, a catch that names only the exception type, a bare catch and
	/// a finally block.
	/// </summary>
	private static string TryCatchFinallySource()
	{
		return "try\r{\r}\rcatch (SpecificException eSpecific)\r{\r\tthrow eSpecific;\r}" +
			"\r// in C# we can specify a general exception without a variable, but not in VB:" +
			"\rcatch (Exception)\r{\r\tthrow new Exception();\r}\rcatch\r{\r\tthrow;" +
			"\r}\rfinally\r{\r}";
	}
	/// <summary>
	/// Catch clauses put the variable first, as in Catch eSpecific As SpecificException. A typed VB
	/// catch needs a variable, so catch (Exception) gains the generated name e1. The bare catch and
	/// throw; stay as Catch and Throw.
	/// </summary>
	private static string TryCatchFinallyTarget()
	{
		return "Try\rCatch eSpecific As SpecificException\r\tThrow eSpecific\r" +
			"' in C# we can specify a general exception without a variable, but not in VB:\r" +
				"Catch e1 As Exception\r\tThrow New Exception()\rCatch\r\tThrow" +
				"\rFinally\rEnd Try";
	}
	
	/// <summary>
	/// A while loop that exits with break, and a do-while loop that uses continue.
	/// </summary>
	private static string WhileLoopsSource()
	{
		return "public void WhileLoops()\r{\r\twhile (x < y)\r\t{\r\t\t// ...\r\t\tbreak;" +
			"\r\t}\r\r\tdo\r\t{\r\t\t// ...\r\t\tcontinue;\r\t\t// ...\r\t} while (x < y);" +
			"\r}";
	}
	/// <summary>
	/// A while loop becomes Do While ... Loop, and do { } while becomes Do ... Loop While, which
	/// keeps the test at the end. break and continue become Exit Do and Continue Do.
	/// </summary>
	private static string WhileLoopsTarget()
	{
		return "Public Sub WhileLoops()\r\tDo While x < y\r\t\t' ...\r\t\tExit Do\r\tLoop" +
			"\r\r\tDo\r\t\t' ...\r\t\tContinue Do\r\t\t' ...\r\tLoop While x < y" +
			"\rEnd Sub";
	}
}
