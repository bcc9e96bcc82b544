global using RenameReason = InstantVBLogic.Notes.RenameReason;

namespace InstantVBLogic.Notes;

/// <summary>Why an identifier is renamed in the VB output (each has a conversion note).</summary>
internal enum RenameReason
{
    None,
    InvalidPosition = None,
    FieldSameNameAsOtherClassMember,
    SameNameAsEnclosingMethod,
    SameNameOtherLocal,
    SameNameLocalAsMethodGenericTypeParameter,
    SameNameFieldAsClassGenericTypeParameter,
    SameSignatureMethods,
    SameNameProperty,
    SameNameAsType,
    Required
}
