using System;
using System.Collections.Generic;

internal sealed partial class EventConversion
{
    public bool IsPrivate => false;
    public string ReturnTypeText => DelegateSignature == null ? "" : DelegateSignature.TypeName + DelegateSignature.GenericArguments + DelegateSignature.ArraySuffix;

    public void SetExtendedType(string typeName, string arraySuffix, string genericArguments) => OwnerTypeNames.Add(typeName + genericArguments + arraySuffix);
}

internal sealed partial class EventStub
{
    public bool IsPrivate => (" " + ClassName + " ").Contains(" private ", StringComparison.Ordinal);
}
