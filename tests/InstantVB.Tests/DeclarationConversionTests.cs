using Xunit;
using static UiDriver;

// Declarations the samples don't show: generic locals (ParseDeclaration sees the type arguments in VB form)
// and event fields whose modifiers are converted before the event name is read; enum members, generic parameters,
// method constraints, overloads, auto-properties, members of generic interfaces, constructors, parameters named
// like members and identifiers that are VB keywords.
public class DeclarationConversionTests
{
    [Theory]
    // enum members keep their own names; a value naming another member is qualified
    [InlineData("namespace M\r{\r\tpublic enum Color\r\t{\r\t\tRed,\r\t\tGreen = 5,\r\t\tOther = Red\r\t}\r}",
        "Namespace M\r\tPublic Enum Color\r\t\tRed\r\t\tGreen = 5\r\t\tOther = M.Color.Red\r\tEnd Enum\rEnd Namespace")]
    // method headers: generic parameter types, type parameter constraints, overloads that differ in parameter type
    [InlineData("public class C\r{\r\tint Total(Dictionary<string, int> map, List<int> extra)\r\t{\r\t\treturn 0;\r\t}\r}",
        "Public Class C\r\tPrivate Function Total(ByVal map As Dictionary(Of String, Integer), ByVal extra As List(Of Integer)) As Integer\r\t\tReturn 0\r\tEnd Function\rEnd Class")]
    [InlineData("public class C\r{\r\tT Make<T>() where T : IComparable<T>, new()\r\t{\r\t\treturn new T();\r\t}\r}",
        "Public Class C\r\tPrivate Function Make(Of T As {IComparable(Of T), New})() As T\r\t\tReturn New T()\r\tEnd Function\rEnd Class")]
    [InlineData("public class C\r{\r\tpublic void Foo(int a)\r\t{\r\t}\r\tpublic void Foo(string a)\r\t{\r\t}\r}",
        "Public Class C\r\tPublic Sub Foo(ByVal a As Integer)\r\tEnd Sub\r\tPublic Sub Foo(ByVal a As String)\r\tEnd Sub\rEnd Class")]
    // auto-properties: initializers, an accessor modifier, a class with an iterator
    [InlineData("public class C\r{\r\tpublic string City { get; set; } = \"Oslo\";\r\tpublic int Id { get; } = Math.Max(1, 2);\r}",
        "Public Class C\r\tPublic Property City As String = \"Oslo\"\r\tPublic ReadOnly Property Id As Integer = Math.Max(1, 2)\rEnd Class")]
    [InlineData("public class C\r{\r\tpublic string Name { get; private set; }\r}",
        "Public Class C\r\tPrivate privateName As String\r\tPublic Property Name As String\r\t\tGet\r\t\t\tReturn privateName\r\t\tEnd Get\r\t\tPrivate Set(ByVal value As String)\r\t\t\tprivateName = value\r\t\tEnd Set\r\tEnd Property\rEnd Class")]
    [InlineData("public class C\r{\r\tpublic int Start { get; set; }\r\tpublic IEnumerable<int> Up()\r\t{\r\t\tyield return Start;\r\t}\r}",
        "Public Class C\r\tPublic Property Start As Integer\r\tPublic Iterator Function Up() As IEnumerable(Of Integer)\r\t\tYield Start\r\tEnd Function\rEnd Class")]
    // a nullable value type of a local, also as a type argument
    [InlineData("void M()\r{\r\tint? maybe = null;\r\tList<int?> all = new List<int?>();\r}",
        "Private Sub M()\r\tDim maybe? As Integer = Nothing\r\tDim all As New List(Of Integer?)()\rEnd Sub")]
    // nullable value types of a field and a return type
    [InlineData("public class R\r{\r\tprivate int? count;\r\tpublic double? Scale()\r\t{\r\t\treturn null;\r\t}\r}",
        "Public Class R\r\tPrivate count? As Integer\r\tPublic Function Scale() As Double?\r\t\tReturn Nothing\r\tEnd Function\rEnd Class")]
    // a member of a generic .NET interface
    [InlineData("public class Money : IComparable<Money>\r{\r\tpublic int CompareTo(Money other)\r\t{\r\t\treturn 0;\r\t}\r}",
        "Public Class Money\r\tImplements IComparable(Of Money)\r\r\tPublic Function CompareTo(ByVal other As Money) As Integer Implements IComparable(Of Money).CompareTo\r\t\tReturn 0\r\tEnd Function\rEnd Class")]
    // an interface property that a .NET base class provides is implemented through it, as a method is
    [InlineData("public interface ICounted\n{\n\tint Count { get; }\n}\npublic class Bag : Collection<int>, ICounted\n{\n}",
        "Public Interface ICounted\n\tReadOnly Property Count As Integer\nEnd Interface\nPublic Class Bag\n\tInherits Collection(Of Integer)\n\tImplements ICounted\n\n\tPrivate ReadOnly Property ICounted_Count As Integer Implements ICounted.Count\n\t\tGet\n\t\t\tReturn MyBase.Count\n\t\tEnd Get\n\tEnd Property\n\nEnd Class")]
    // a constraint of a generic base class is not one of its base types: the derived class forwards the interface member
    [InlineData("interface IShape\n{\n\tint Area();\n}\nclass Base<T> where T : IShape\n{\n\tpublic int Area() { return 1; }\n}\nclass Derived : Base<Derived>, IShape\n{\n}",
        "Friend Interface IShape\n\tFunction Area() As Integer\nEnd Interface\nFriend Class Base(Of T As IShape)\n\tPublic Function Area() As Integer\n\t\tReturn 1\n\tEnd Function\nEnd Class\nFriend Class Derived\n\tInherits Base(Of Derived)\n\tImplements IShape\n\n\tPrivate Function IShape_Area() As Integer Implements IShape.Area\n\t\tReturn MyBase.Area()\n\tEnd Function\n\nEnd Class")]
    // members of a generic interface that take its type parameter, implemented for a type parameter and for int,
    // and one that returns a generic type
    [InlineData("interface IBag<T>\n{\n\tvoid Add(T item);\n\tT[] Copy(T[] extra);\n\tList<string> Names();\n}\nclass Pairs<K, V> : IBag<V>\n{\n\tpublic void Add(V item) { }\n\tpublic V[] Copy(V[] extra) { return extra; }\n\tpublic List<string> Names() { return null; }\n}\nclass Ints : IBag<int>\n{\n\tpublic void Add(int item) { }\n\tpublic int[] Copy(int[] extra) { return extra; }\n\tpublic List<string> Names() { return null; }\n}",
        "Friend Interface IBag(Of T)\n\tSub Add(ByVal item As T)\n\tFunction Copy(ByVal extra() As T) As T()\n\tFunction Names() As List(Of String)\nEnd Interface\nFriend Class Pairs(Of K, V)\n\tImplements IBag(Of V)\n\n\tPublic Sub Add(ByVal item As V) Implements IBag(Of V).Add\n\tEnd Sub\n\tPublic Function Copy(ByVal extra() As V) As V() Implements IBag(Of V).Copy\n\t\tReturn extra\n\tEnd Function\n\tPublic Function Names() As List(Of String) Implements IBag(Of V).Names\n\t\tReturn Nothing\n\tEnd Function\nEnd Class\nFriend Class Ints\n\tImplements IBag(Of Integer)\n\n\tPublic Sub Add(ByVal item As Integer) Implements IBag(Of Integer).Add\n\tEnd Sub\n\tPublic Function Copy(ByVal extra() As Integer) As Integer() Implements IBag(Of Integer).Copy\n\t\tReturn extra\n\tEnd Function\n\tPublic Function Names() As List(Of String) Implements IBag(Of Integer).Names\n\t\tReturn Nothing\n\tEnd Function\nEnd Class")]
    // constructors: the class name is replaced where it stands alone
    [InlineData("public class P\n{\n\tpublic P()\n\t{\n\t}\n}",
        "Public Class P\n\tPublic Sub New()\n\tEnd Sub\nEnd Class")]
    // parameters named like a member but for case are renamed (VB would read the member as the parameter);
    // the types after a one-line constructor are known too
    [InlineData("public class Item\n{\n\tpublic string Name { get; set; }\n\tpublic Item(string name)\n\t{\n\t\tName = name;\n\t}\n}",
        "Public Class Item\n\tPublic Property Name As String\n\tPublic Sub New(ByVal name_Renamed As String)\n\t\tName = name_Renamed\n\tEnd Sub\nEnd Class")]
    [InlineData("public class A\n{\n\tpublic A() { }\n}\npublic struct Pt\n{\n\tpublic int X;\n\tpublic Pt(int x)\n\t{\n\t\tX = x;\n\t}\n}",
        "Public Class A\n\tPublic Sub New()\n\tEnd Sub\nEnd Class\nPublic Structure Pt\n\tPublic X As Integer\n\tPublic Sub New(ByVal x_Renamed As Integer)\n\t\tX = x_Renamed\n\tEnd Sub\nEnd Structure")]
    // so are locals named like a method
    [InlineData("public class S\n{\n\tint Max()\n\t{\n\t\treturn 1;\n\t}\n\tint Twice()\n\t{\n\t\tint max = Max();\n\t\treturn max * 2;\n\t}\n}",
        "Public Class S\n\tPrivate Function Max() As Integer\n\t\tReturn 1\n\tEnd Function\n\tPrivate Function Twice() As Integer\n\t\tDim max_Renamed As Integer = Max()\n\t\tReturn max_Renamed * 2\n\tEnd Function\nEnd Class")]
    // identifiers that are VB keywords are escaped: a local, a method where it is declared and called (not a setter)
    [InlineData("void M()\n{\n\tint next = 1;\n\tConsole.WriteLine(next);\n}",
        "Private Sub M()\n\tDim [next] As Integer = 1\n\tConsole.WriteLine([next])\nEnd Sub")]
    [InlineData("public class R\n{\n\tint n;\n\tpublic int Size { get { return n; } set { Set(value); } }\n\tpublic void Set(int v)\n\t{\n\t\tn = v;\n\t}\n}",
        "Public Class R\n\tPrivate n As Integer\n\tPublic Property Size As Integer\n\t\tGet\n\t\t\tReturn n\n\t\tEnd Get\n\t\tSet(ByVal value As Integer)\n\t\t\t[Set](value)\n\t\tEnd Set\n\tEnd Property\n\tPublic Sub [Set](ByVal v As Integer)\n\t\tn = v\n\tEnd Sub\nEnd Class")]
    // a namespace, a field, a property and a qualifier named like VB keywords
    [InlineData("namespace Lib\n{\npublic class Node\n{\n\tpublic Node Next;\n\tpublic int End { get; set; }\n\tpublic Array All()\n\t{\n\t\treturn Enum.GetValues(typeof(Color));\n\t}\n}\n}",
        "Namespace [Lib]\nPublic Class Node\n\tPublic [Next] As Node\n\tPublic Property [End] As Integer\n\tPublic Function All() As Array\n\t\tReturn [Enum].GetValues(GetType(Color))\n\tEnd Function\nEnd Class\nEnd Namespace")]
    // enum members named like VB keywords
    [InlineData("enum Command { Start, Stop, Next, End }",
        "Enum Command\n\tStart\n\t[Stop]\n\t[Next]\n\t[End]\nEnd Enum")]
    // a parameter named like a field and, but for case, like a property
    [InlineData("public class T\n{\n\tprivate double celsius;\n\tpublic T(double celsius)\n\t{\n\t\tCelsius = celsius;\n\t}\n\tpublic double Celsius { get { return celsius; } set { celsius = value; } }\n}",
        "Public Class T\n\' INSTANT VB NOTE: \'celsius\' was renamed since Visual Basic does not allow fields to have the same case-insensitive name as other class members:\n\tPrivate celsius_Renamed As Double\n\tPublic Sub New(ByVal celsius_Renamed As Double)\n\t\tCelsius = celsius_Renamed\n\tEnd Sub\n\tPublic Property Celsius As Double\n\t\tGet\n\t\t\tReturn celsius_Renamed\n\t\tEnd Get\n\t\tSet(ByVal value As Double)\n\t\t\tcelsius_Renamed = value\n\t\tEnd Set\n\tEnd Property\nEnd Class")]
    // a local constant
    [InlineData("void M()\n{\n\tconst string unit = \"kg\";\n\tint k = 4;\n\tConsole.Write(k + unit);\n}",
        "Private Sub M()\n\tConst unit As String = \"kg\"\n\tDim k As Integer = 4\n\tConsole.Write(k & unit)\nEnd Sub")]
    // a C# namespace that VB imports under another name
    [InlineData("using System;\nusing Microsoft.CSharp;\nclass A\n{\n}",
        "Imports System\nImports Microsoft.VisualBasic\nFriend Class A\nEnd Class")]
    public void DeclarationConvertsToVB(string source, string expected)
    {
        Assert.Equal(Lines(expected), Converted(source));
    }


    [Fact]
    public void GenericLocalsBecomeDimAsWithOf()
    {
        string[] lines = Converted("void M()\r{\r\tList<int> x = new List<int>();\r\tDictionary<string, int> y;\r}");

        Assert.Equal("\tDim x As New List(Of Integer)()", lines[1]);
        Assert.Equal("\tDim y As Dictionary(Of String, Integer)", lines[2]);
    }

    [Fact]
    public void EventFieldsKeepTheirNameWithSharedAndNullInitializer()
    {
        string[] lines = Converted("public class Foo\r{\r\tpublic static event EventHandler Changed;\r\tprotected event EventHandler<MyArgs> Moved = null;\r}");

        Assert.Equal("\tPublic Shared Event Changed As EventHandler", lines[1]);
        Assert.Equal("\tProtected Event Moved As EventHandler(Of MyArgs)", lines[2]);
    }
}
