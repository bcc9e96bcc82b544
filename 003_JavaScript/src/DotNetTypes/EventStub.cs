/*
 * Holds one event declaration as conversion carries it along, with the class and containers it
 * belongs to and, once built, the VB lines of a private Sub that raises it. Stubs come from the
 * constructor or from FromDeclaration. CopyForClass duplicates a stub for another class and
 * container, and MarkNameConflict flags a matching stub in the current type as referenced.
 * BuildRaiseMethod turns a bracketed parameter list into a typed ByVal signature and stores four
 * output lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class EventStub
{
    public string TypeName {get;}
    public string Name {get;}
    public bool IsShared {get;}
    public bool HasQualifier {get;}
    public string ImplementedInterface {get;}
    public bool IsExplicitImplementation {get;}
    public bool IsCustom {get;}
    public MethodSignature Member {get;}

    public EventStub(string name, string typeName, bool isReferenced, string className, bool isShared, string qualifier, bool isEnabled, bool isCustom, MethodSignature member)
    {
        Name = name;
        TypeName = typeName;
        IsReferenced = isReferenced;
        ClassName = className;
        IsShared = isShared;
        ImplementedInterface = qualifier;
        // ImplementedInterface must not be null because its Length is read here; an empty
        // qualifier means no interface.
        HasQualifier = ImplementedInterface.Length > 0;
        IsExplicitImplementation = isEnabled;
        IsCustom = isCustom;
        Member = member;
    }

    /// <summary>
    /// Initialised to an empty list so that FromDeclaration and CopyForClass can add to it
    /// directly.
    /// </summary>
    public List<string> ContainerNames {get; private set;} = [];
    public string ClassName {get; private set;}
    public bool HasRaiseMethod {get; private set;}
    public List<string> RaiseMethodLines {get; private set;}
    public bool IsReferenced {get; private set;}

    public EventStub Clone
    {
        get
        {
            // MemberwiseClone leaves both lists shared with the original, so each is then replaced
            // with the result of CopyHelper.Clone.
            var copy = (EventStub) MemberwiseClone();

            copy.RaiseMethodLines = CopyHelper.Clone(RaiseMethodLines);
            copy.ContainerNames = CopyHelper.Clone(ContainerNames);

            return copy;
        }
    }

    public static EventStub CopyForClass(EventStub source, string className, string containerName)
    {
        var copy = source.Clone;

        copy.ContainerNames.Add(containerName);
        copy.ClassName = className;

        return copy;
    }

    public static EventStub FromDeclaration(DotNetEventInfo declaration)
    {
        // Such a stub is unreferenced, instance-level, not custom and without qualifier. It
        // belongs to the type being converted now and lists only the declaring type as its
        // container.
        return new(declaration._name, declaration.HandlerTypeName, false, ConversionScope.Instance.CurrentTypeName, false, "", false, false, declaration.Member)
        {
            ContainerNames = { declaration.DeclaringTypeName }
        };
    }

    public static void MarkNameConflict(string name, IReadOnlyDictionary<string, List<EventStub>> stubsByClass)
    {
        // Only the stubs of the type currently being converted are searched; if that type has no
        // entry, nothing changes.
        var iLocalDemarcationClassName = ConversionScope.Instance.CurrentTypeName;
        if (stubsByClass.ContainsKey(iLocalDemarcationClassName))
        {
            var writableStubList = stubsByClass[iLocalDemarcationClassName];
            for (var iDemarcationStubIndex = 0; iDemarcationStubIndex < writableStubList.Count; iDemarcationStubIndex++)
            {
                var iDemarcationStub = writableStubList[iDemarcationStubIndex];
                // Stops at the first stub that SymbolTable reports as differing only in case from
                // name, so at most one stub is marked.
                if (SymbolTable.Instance.DiffersOnlyInCase(iDemarcationStub.Name, name))
                {
                    iDemarcationStub.IsReferenced = true;
                    return;
                }
            }
        }
    }

    public void BuildRaiseMethod(string code, int position, string eventName, string methodName)
    {
        var newCode = "(";
        var parameterList = Brackets.GetContents(code, position);
        if (parameterList.Length > 0)
        {
            // Splits only at top-level commas, so commas inside nested brackets stay within one
            // parameter.
            var parameters = CodeText.SplitAtTopLevel(parameterList, ',', false);
            for (var index = 0; index < parameters.Count; index++)
            {
                if (index > 0)
                {
                    newCode += ", ";
                }

                newCode += "ByVal ";
                var parameter = parameters[index].Trim();
                newCode += parameter;

                // Example: if parameter x resolves to type Integer with no array brackets or
                // initializer, the text becomes "ByVal x As Integer".
                if (TypeAnalysis.TryGetExpressionType(parameter, out var type, out var arrayBrackets, out var initializer, false, false))
                {
                    newCode += $" As {type}{arrayBrackets}{initializer}";
                }
                else
                {
                    // When any parameter's type cannot be resolved, the method leaves before
                    // RaiseMethodLines and HasRaiseMethod are assigned, so they keep whatever
                    // values they had.
                    return;
                }
            }
        }

        newCode += ")";

        // The Sub header uses the typed ByVal list, while the RaiseEvent line passes the original
        // parameter text unchanged as its arguments.
        RaiseMethodLines =
        [
            $"{CodeFormatting.IndentString}'This method was added to allow the '{eventName}' event to be raised from the nested class:",
            $"{CodeFormatting.IndentString}Private Sub {methodName}{newCode}",
            $"{CodeFormatting.IndentString}{CodeFormatting.IndentString}RaiseEvent {eventName}({parameterList})",
            $"{CodeFormatting.IndentString}End Sub"
        ];

        HasRaiseMethod = true;
    }
}
