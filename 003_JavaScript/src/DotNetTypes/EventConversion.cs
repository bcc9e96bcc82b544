global using _g2735 = EventConversion;
global using _g2655 = EventStub;

using System;
using System.Collections.Generic;

internal sealed partial class EventConversion
{
    public bool _g772 => IsActive;
    public _g486 Signature => Member;
    public bool IsPrivate => false;
    public bool IsExplicitImplementation => IsCustom;
    public string ImplementedInterface => CustomText;
    public string ReturnTypeText => DelegateSignature == null ? "" : DelegateSignature._g479 + DelegateSignature._g2514 + DelegateSignature._g500;

    public void SetExtendedType(string typeName, string arraySuffix, string genericArguments) => OwnerTypeNames.Add(typeName + genericArguments + arraySuffix);
}

internal sealed partial class EventStub
{
    public string Copyright_LorriVik_g2656 => TypeName;
    public string _g2658 => Qualifier;
    public string _name => Name;
    public bool IsPrivate => (" " + ClassName + " ").Contains(" private ", StringComparison.Ordinal);
    public bool IsExplicitImplementation => IsEnabled;
    public string ImplementedInterface => Qualifier;

    public static EventStub CreateInherited(EventStub source, string className, string containerName) => CopyForClass(source, className, containerName);

    public static void ResolveNameConflicts(string name, IReadOnlyDictionary<string, List<EventStub>> stubsByClass) => MarkReferenced(name, stubsByClass);
}
