/*
 * Answers questions about .NET type members and rewrites static-member usages in a line of code by
 * delegating to two collections of DotNetAssemblyTypes: CoreKeywordSupport.Instances and
 * RootKeywordSupport.Instances. Each query walks one or both collections and returns the first
 * positive answer, so the order of the collections decides which result wins. The Convert methods
 * take the line by ref and scan it for '.' or '(' outside literals. For each hit they resolve the
 * operand before it to a ClassInfo through TypeLookup.FindClass, then let the first instance that
 * accepts rewrite the line in place. Scans stop early when AppCore.CancelRequested is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
namespace InstantVBLogic;

public sealed partial class OperationSupport : ObjectSupport
{
    /// <summary>
    /// Private, so the static Instance property holds the only object of this class.
    /// </summary>
    private OperationSupport()
{
}
    /// <summary>
    /// Strips generic arguments once and gives each instance both the full and the stripped name.
    /// Core instances are asked before Root instances, and the first true wins. The method returns
    /// false when no instance answers true, including when both collections are empty.
    /// </summary>
    internal bool IsStaticMethod(string inDottedStaticMethod)
{
string dottedGenericBase = GenericsHelper.RemoveGenericArguments(inDottedStaticMethod);
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.IsStaticMethod(inDottedStaticMethod, dottedGenericBase))
{
return true;
}
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.IsStaticMethod(inDottedStaticMethod, dottedGenericBase))
{
return true;
}
}
return false;
}
    /// <summary>
    /// The stripped base comes from inDottedGenericMethod, not from inDottedStaticMethod. Root is
    /// searched before Core here, the reverse of IsStaticMethod, so a name known to both resolves
    /// to the Root match.
    /// </summary>
    internal bool TryMatchGenericMethod(string inDottedStaticMethod, string inDottedGenericMethod, out string outMatchedName)
{
string dottedGenericBase = GenericsHelper.RemoveGenericArguments(inDottedGenericMethod);
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.TryMatchGenericMethod(inDottedStaticMethod, dottedGenericBase, out outMatchedName))
{
return true;
}
}
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.TryMatchGenericMethod(inDottedStaticMethod, dottedGenericBase, out outMatchedName))
{
return true;
}
}
// Reset after the loops because a failing instance may have written to the out value, and because
// the loops may run zero times.
outMatchedName = "";
return false;
}
    /// <summary>
    /// Consults only Core instances; DoesPropertyExistInAdditionalMetadata is the Root-only
    /// counterpart, so a caller that needs both must call both. Both names are forwarded unchanged,
    /// with no generic stripping.
    /// </summary>
    internal bool DoesPropertyExistInMetadata(string inDottedStaticMethod, string inDottedGenericMethod, int inParameterCount, out string outResolvedMethod, bool isArgumentList)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.TryResolveMethod(inDottedStaticMethod, inDottedGenericMethod, inParameterCount, out outResolvedMethod, isArgumentList))
{
return true;
}
}
// Overwrites anything a rejecting instance left in the out value, so a false result always comes
// with an empty string.
outResolvedMethod = "";
return false;
}
    /// <summary>
    /// Root-only counterpart of DoesPropertyExistInMetadata, with the same reset to an empty string
    /// on failure.
    /// </summary>
    internal bool DoesPropertyExistInAdditionalMetadata(string inDottedStaticMethod, string inDottedGenericMethod, int inParameterCount, out string outResolvedMethod, bool isArgumentList)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.TryResolveMethod(inDottedStaticMethod, inDottedGenericMethod, inParameterCount, out outResolvedMethod, isArgumentList))
{
return true;
}
}
outResolvedMethod = "";
return false;
}
    /// <summary>
    /// Same Core-then-Root order and generic stripping as IsStaticMethod, with the parameter count
    /// forwarded to each instance.
    /// </summary>
    internal bool IsGenericMethod(string inDottedGenericMethod, int inParameterCount)
{
string dottedGenericBase = GenericsHelper.RemoveGenericArguments(inDottedGenericMethod);
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.IsGenericMethod(inDottedGenericMethod, dottedGenericBase, inParameterCount))
{
return true;
}
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.IsGenericMethod(inDottedGenericMethod, dottedGenericBase, inParameterCount))
{
return true;
}
}
return false;
}
    /// <summary>
    /// Root-only check that passes the name as given; CoreHasGenericMethod below is the Core-only
    /// twin.
    /// </summary>
    internal bool RootHasGenericMethod(string inDottedGenericMethod)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.HasGenericMethod(inDottedGenericMethod))
{
return true;
}
}
return false;
}
    internal bool CoreHasGenericMethod(string inDottedGenericMethod)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.HasGenericMethod(inDottedGenericMethod))
{
return true;
}
}
return false;
}
    /// <summary>
    /// Returns the first non-null list, from Core before Root, even if that list is empty. A null
    /// result means neither collection knows the name with this parameter count.
    /// </summary>
    internal List<string> GetMethodParameters(string inDottedName, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
List<string> result = instance.GetMethodParameters(inDottedName, inParameterCount);
if (result != null)
{
return result;
}
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
List<string> result = instance.GetMethodParameters(inDottedName, inParameterCount);
if (result != null)
{
return result;
}
}
return null;
}
    /// <summary>
    /// Root-only overload lookup; null means no Root instance matched. GetCoreOverloadParameters
    /// below is the Core-only twin.
    /// </summary>
    internal List<string> GetRootOverloadParameters(string inDottedName, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
List<string> result = instance.GetOverloadParameters(inDottedName, inParameterCount);
if (result != null)
{
return result;
}
}
return null;
}
    internal List<string> GetCoreOverloadParameters(string inDottedName, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
List<string> result = instance.GetOverloadParameters(inDottedName, inParameterCount);
if (result != null)
{
return result;
}
}
return null;
}
    /// <summary>
    /// True as soon as any Root instance's HasMethod accepts the dotted name on its own.
    /// </summary>
    internal bool RootHasMethod(string inDottedGenericMethod, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.HasMethod(inDottedGenericMethod))
{
return true;
}
}
return false;
}
    internal bool CoreHasMethod(string inDottedGenericMethod, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.HasMethod(inDottedGenericMethod))
{
return true;
}
}
return false;
}
    /// <summary>
    /// First non-null CustomMethodInfo, searching Core before Root; null when none is found.
    /// </summary>
    internal CustomMethodInfo GetCustomMethod(string inDottedCustomMethod, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
CustomMethodInfo result = instance.GetCustomMethod(inDottedCustomMethod, inParameterCount);
if (result != null)
{
return result;
}
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
CustomMethodInfo result = instance.GetCustomMethod(inDottedCustomMethod, inParameterCount);
if (result != null)
{
return result;
}
}
return null;
}
    /// <summary>
    /// Uses each instance's IsCustomMethod test, Core then Root; DoesPropertyExistOnDotNetType
    /// below is the same walk using IsCustomProperty.
    /// </summary>
    internal bool DoesMethodExistOnDotNetType(string inDottedCustomMethod, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.IsCustomMethod(inDottedCustomMethod, inParameterCount))
{
return true;
}
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.IsCustomMethod(inDottedCustomMethod, inParameterCount))
{
return true;
}
}
return false;
}
    internal bool DoesPropertyExistOnDotNetType(string inDottedCustomMethod, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.IsCustomProperty(inDottedCustomMethod, inParameterCount))
{
return true;
}
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.IsCustomProperty(inDottedCustomMethod, inParameterCount))
{
return true;
}
}
return false;
}
    /// <summary>
    /// A name with no dot is rejected before any splitting. Because SplitTypeAndMethod takes the
    /// name by ref, the string forwarded to the instances is whatever that call leaves in it. The
    /// method continues only when the split reports a static attribute with a non-empty type part
    /// and FindClass finds a class.
    /// </summary>
    internal bool TryRenameStaticMethod(string inNoParensLower, int inParameterCount, string inRenameTo)
{
if (inNoParensLower.IndexOf('.') == -1)
{
return false;
}
TypeLookup.SplitTypeAndMethod(ref inNoParensLower, out string typePart, out string methodPart, out bool isStaticAttribute, out bool isGenericType);
if (!isStaticAttribute || typePart.Length == 0)
{
return false;
}
// The generic flag forwarded to the instances comes from FindClass, not from the split.
ClassInfo foundClass = TypeLookup.FindClass(typePart, out bool javaIsGenericType, false);
if (foundClass == null)
{
return false;
}
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.TryRenameStaticMethod(inNoParensLower, foundClass, inParameterCount, inRenameTo, typePart, javaIsGenericType))
{
return true;
}
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.TryRenameStaticMethod(inNoParensLower, foundClass, inParameterCount, inRenameTo, typePart, javaIsGenericType))
{
return true;
}
}
return false;
}
    /// <summary>
    /// Both null and empty results count as no answer, so an instance returning "" does not stop
    /// the search. When nothing matches, the method returns null rather than "".
    /// </summary>
    internal string GetTargetTypeName(string inDottedCustomMethod, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
string targetTypeName = instance.GetTargetTypeName(inDottedCustomMethod, inParameterCount);
if (targetTypeName != null && targetTypeName.Length > 0)
{
return targetTypeName;
}
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
string targetTypeName = instance.GetTargetTypeName(inDottedCustomMethod, inParameterCount);
if (targetTypeName != null && targetTypeName.Length > 0)
{
return targetTypeName;
}
}
return null;
}
    /// <summary>
    /// Root-only test; IsCoreCustomMethodCall below is the Core-only twin.
    /// </summary>
    internal bool IsRootCustomMethodCall(string inDottedCustomMethod, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.IsCustomMethodCall(inDottedCustomMethod, inParameterCount))
{
return true;
}
}
return false;
}
    internal bool IsCoreCustomMethodCall(string inDottedCustomMethod, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.IsCustomMethodCall(inDottedCustomMethod, inParameterCount))
{
return true;
}
}
return false;
}
    /// <summary>
    /// First non-null dictionary, searching Core before Root; null when no instance knows the name
    /// and count.
    /// </summary>
    internal IReadOnlyDictionary<string, InterfaceMember> GetParameterTypeInfo(string dottedName, int parameterCount)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
IReadOnlyDictionary<string, InterfaceMember> result = instance.GetParameterTypeInfo(dottedName, parameterCount);
if (result != null)
{
return result;
}
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
IReadOnlyDictionary<string, InterfaceMember> result = instance.GetParameterTypeInfo(dottedName, parameterCount);
if (result != null)
{
return result;
}
}
return null;
}
    /// <summary>
    /// Root-only; DoesMethodExistInMetadata below is the Core-only twin with an identical
    /// signature. On success the out values are exactly those set by the accepting instance.
    /// </summary>
    internal bool DoesMethodExistInAdditionalMetadata(string thisStaticType, string fullStaticSubtypes, int inParameterCount, string parameterNames, int numBoundParameters, IReadOnlyList<string> parameterTypes, string methodName, out bool outIsCoreableStaticMethod, out string outCoreableType, out bool outIsCustomStaticMethod, out string outFieldTypeIfProperty, out List<string> outParameterTypes, out string parameterName, bool isArgumentList)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.TryGetStaticMethodInfo(thisStaticType, fullStaticSubtypes, inParameterCount, parameterNames, numBoundParameters, parameterTypes, methodName, out outIsCoreableStaticMethod, out outCoreableType, out outIsCustomStaticMethod, out outFieldTypeIfProperty, out outParameterTypes, out parameterName, isArgumentList))
{
return true;
}
}
// On failure every out value is reset to false, "" or null. This stops a caller from seeing
// partial values left by an instance that returned false.
outIsCoreableStaticMethod = false;
outCoreableType = "";
outIsCustomStaticMethod = false;
outFieldTypeIfProperty = "";
outParameterTypes = null;
parameterName = "";
return false;
}
    internal bool DoesMethodExistInMetadata(string thisStaticType, string fullStaticSubtypes, int inParameterCount, string parameterNames, int numBoundParameters, IReadOnlyList<string> parameterTypes, string methodName, out bool outIsCoreableStaticMethod, out string outCoreableType, out bool outIsCustomStaticMethod, out string outFieldTypeIfProperty, out List<string> outParameterTypes, out string parameterName, bool isArgumentList)
{
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.TryGetStaticMethodInfo(thisStaticType, fullStaticSubtypes, inParameterCount, parameterNames, numBoundParameters, parameterTypes, methodName, out outIsCoreableStaticMethod, out outCoreableType, out outIsCustomStaticMethod, out outFieldTypeIfProperty, out outParameterTypes, out parameterName, isArgumentList))
{
return true;
}
}
outIsCoreableStaticMethod = false;
outCoreableType = "";
outIsCustomStaticMethod = false;
outFieldTypeIfProperty = "";
outParameterTypes = null;
parameterName = "";
return false;
}
    /// <summary>
    /// Unlike TryRenameStaticMethod, there is no dot pre-check here; the split alone must report a
    /// static attribute and a type part. Generic types are rejected outright. The possibly updated
    /// name is forwarded together with its split method and type parts.
    /// </summary>
    internal bool IsNonGenericStaticMember(string dottedMethodName)
{
TypeLookup.SplitTypeAndMethod(ref dottedMethodName, out string typePart, out string methodPart, out bool isStaticAttribute, out bool isGenericType);
if (!isStaticAttribute || typePart.Length == 0)
{
return false;
}
if (isGenericType)
{
return false;
}
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.IsNonGenericStaticMember(dottedMethodName, methodPart, typePart))
{
return true;
}
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.IsNonGenericStaticMember(dottedMethodName, methodPart, typePart))
{
return true;
}
}
return false;
}
    /// <summary>
    /// Walks every '.' outside literals from left to right, starting the search at 0 because
    /// dottedIndex begins at -1. Each continue leaves dottedIndex on the current dot, so the next
    /// search starts just past it. The first Root or Core instance that reports a call ends the
    /// walk with true.
    /// </summary>
    internal bool ContainsStaticMemberCall(string inDottedName, string dottedMethodName)
{
int dottedIndex = -1;
while ((dottedIndex = CodeText.IndexOfOutsideLiterals(inDottedName, '.', dottedIndex + 1)) > -1)
{
// Cancellation is reported as false, the same answer as "no static member call found".
if (AppCore.CancelRequested)
{
return false;
}
// A dot that is the last character has no member after it, so the scan ends instead of parsing
// past the end.
if (dottedIndex == inDottedName.Length - 1)
{
break;
}
int methodStart = dottedIndex + 1;
string methodName = IdentifierHelper.ParseIdentifierAt(inDottedName, methodStart);
if (methodName.Length == 0)
{
continue;
}
string typePart = CodeParser.GetOperandBefore(inDottedName, dottedIndex, OperandOptions.None);
if (typePart.Length == 0)
{
continue;
}
ClassInfo foundClass = TypeLookup.FindClass(typePart, out bool javaIsGenericType, false);
if (foundClass == null)
{
continue;
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.ContainsStaticMemberCall(inDottedName, foundClass, dottedMethodName, methodName, methodStart, javaIsGenericType))
{
return true;
}
}
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.ContainsStaticMemberCall(inDottedName, foundClass, dottedMethodName, methodName, methodStart, javaIsGenericType))
{
return true;
}
}
}
return false;
}
    internal bool IsStaticMemberAccess(string inDottedName, string dottedMethodName, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.IsStaticMemberAccess(inDottedName, dottedMethodName, inParameterCount))
{
return true;
}
}
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.IsStaticMemberAccess(inDottedName, dottedMethodName, inParameterCount))
{
return true;
}
}
return false;
}
    /// <summary>
    /// Each instance must return a non-null string, because Length is read directly; an empty
    /// string means no replacement. Root is tried first, and "" is returned when nothing matches.
    /// </summary>
    internal string GetStaticMemberReplacement(string inDottedName, string dottedMethodName, int inParameterCount)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
string result = instance.GetStaticMemberReplacement(inDottedName, dottedMethodName, inParameterCount);
if (result.Length > 0)
{
return result;
}
}
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
string result = instance.GetStaticMemberReplacement(inDottedName, dottedMethodName, inParameterCount);
if (result.Length > 0)
{
return result;
}
}
return "";
}
    /// <summary>
    /// Applies the same gate as TryRenameStaticMethod (a dot, a static split with a type part, and
    /// a class found by FindClass), but asks Root before Core.
    /// </summary>
    internal bool TryConvertStaticReference(string noParensLower, string originalName)
{
if (noParensLower.IndexOf('.') == -1)
{
return false;
}
TypeLookup.SplitTypeAndMethod(ref noParensLower, out string typePart, out string methodPart, out bool isStaticAttribute, out bool isGenericType);
if (!isStaticAttribute || typePart.Length == 0)
{
return false;
}
ClassInfo foundClass = TypeLookup.FindClass(typePart, out bool javaIsGenericType, false);
if (foundClass == null)
{
return false;
}
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.TryConvertStaticReference(noParensLower, foundClass, originalName, typePart, javaIsGenericType))
{
return true;
}
}
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.TryConvertStaticReference(noParensLower, foundClass, originalName, typePart, javaIsGenericType))
{
return true;
}
}
return false;
}
    /// <summary>
    /// Finds each '(' outside literals, reads the identifier before it, and handles it only when
    /// "New" ends just before that identifier. Calls with an empty argument list are skipped. For
    /// example, in "x = New List(Of Integer)(5)" the first '(' follows List and starts "(Of ". The
    /// scan jumps to the '(' after its closing bracket, sees '5' rather than ')', and offers the
    /// call for conversion, while "New Foo()" is left alone.
    /// </summary>
    internal void ConvertConstructorCalls(ref string line, List<string> argsFound, int lineStartsNewStatement, StringBuilder lineReuse, CSharpToVbConverter staticOperatorsData, PreprocessorContext methodCollection)
{
int dottedIndex = -1;
while ((dottedIndex = CodeText.IndexOfOutsideLiterals(line, '(', dottedIndex + 1)) > -1)
{
if (AppCore.CancelRequested)
{
return;
}
string methodName = IdentifierHelper.ParseIdentifierBefore(line, dottedIndex - 1);
if (methodName.Length == 0)
{
continue;
}
int methodNameStart = IdentifierHelper.GetIdentifierStart(line, methodName, dottedIndex);
if (CodeText.EndsWithAtIndex(line, methodNameStart - 1, "New", true, true))
{
if (CodeText.StartsWithAtIndex(line, dottedIndex, "(Of ", false, true))
{
// An unmatched "(Of" bracket ends the whole scan, because nothing after it can be located
// reliably.
int ofClosingParen = Brackets.FindClosingBracket(line, dottedIndex);
if (ofClosingParen == -1)
{
break;
}
// A generic type reference with no argument list after it is not a constructor call, so it is
// skipped.
if (ofClosingParen >= line.Length - 1 || CodeText.NextNonWhitespaceChar(line, ofClosingParen + 1) != '(')
{
continue;
}
dottedIndex = line.IndexOf('(', ofClosingParen + 1);
}
// True when '(' is the last character or its next non-whitespace character is not ')', so only
// calls that appear to have arguments go on.
if (dottedIndex + 1 >= line.Length || CodeText.NextNonWhitespaceChar(line, dottedIndex + 1) != ')')
{
// Generic arguments are stripped so that instances match on the bare type name, while the original
// methodName is also passed along.
string methodNameLower = GenericsHelper.RemoveGenericArguments(methodName);
bool foundCoreable = false;
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.TryConvertConstructorCall(ref line, argsFound, lineStartsNewStatement, staticOperatorsData, methodNameLower, lineReuse, methodName, dottedIndex, methodCollection))
{
foundCoreable = true;
break;
}
}
// Root instances are tried only when no Core instance converted the call. The scan then resumes
// after dottedIndex in the possibly rewritten line.
if (!foundCoreable)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.TryConvertConstructorCall(ref line, argsFound, lineStartsNewStatement, staticOperatorsData, methodNameLower, lineReuse, methodName, dottedIndex, methodCollection))
{
break;
}
}
}
}
}
}
}
    /// <summary>
    /// Looks at each '.' outside literals whose following identifier is invoked with a non-empty
    /// argument list. For "Math.Max(a, b)", the dot is at 4, the name runs from 5 to 8 and '(' is
    /// at 8. The next character is 'a' rather than ')', so the operand before the dot is resolved
    /// and offered to the instances; "Foo.Bar()" is skipped.
    /// </summary>
    internal void ConvertStaticMethodCalls(ref string line, bool lineStartsNewStatement, string instanceType, StringBuilder lineReuse, List<string> argsFound, int lastMatchedUsageType, CSharpToVbConverter staticOperatorsData, PreprocessorContext methodCollection)
{
int dottedIndex = -1;
while ((dottedIndex = CodeText.IndexOfOutsideLiterals(line, '.', dottedIndex + 1)) > -1)
{
if (AppCore.CancelRequested)
{
return;
}
int methodStartIndex = dottedIndex + 1;
string methodName = IdentifierHelper.ParseIdentifierAt(line, methodStartIndex);
if (methodName.Length == 0)
{
continue;
}
int methodEndIndex = methodStartIndex + methodName.Length;
if (methodEndIndex == line.Length || CodeText.NextNonWhitespaceChar(line, methodEndIndex) != '(')
{
continue;
}
// Finds the actual '(' position, which may sit after whitespace, matching the
// NextNonWhitespaceChar check above.
int methodEndParens = line.IndexOf('(', methodEndIndex);
if (methodEndParens + 1 >= line.Length || CodeText.NextNonWhitespaceChar(line, methodEndParens + 1) != ')')
{
string typePart = CodeParser.GetOperandBefore(line, dottedIndex, OperandOptions.None);
if (typePart.Length == 0)
{
continue;
}
ClassInfo foundClass = TypeLookup.FindClass(typePart, out bool javaIsGenericType, false);
if (foundClass == null)
{
continue;
}
bool foundCoreable = false;
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.TryConvertStaticMethodCall(ref line, foundClass, lineStartsNewStatement, instanceType, methodName, methodStartIndex, lineReuse, argsFound, lastMatchedUsageType, staticOperatorsData, methodCollection, javaIsGenericType))
{
// After a conversion the search skips one extra position past this dot before looking for the next
// '.' in the rewritten line.
dottedIndex++;
foundCoreable = true;
break;
}
}
if (!foundCoreable)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.TryConvertStaticMethodCall(ref line, foundClass, lineStartsNewStatement, instanceType, methodName, methodStartIndex, lineReuse, argsFound, lastMatchedUsageType, staticOperatorsData, methodCollection, javaIsGenericType))
{
dottedIndex++;
break;
}
}
}
}
}
}
    /// <summary>
    /// Returns at once when the line has no '(' or no '.', since every accessor handled here needs
    /// both. It makes two full passes: the ".get_" pass runs over the whole line before the ".set_"
    /// pass. The setter pass restarts from the beginning of the line as the getter pass left it.
    /// Unlike ConvertStaticMethodCalls, empty argument lists are not skipped, so a getter called
    /// with "()" still reaches the instances.
    /// </summary>
    internal void ConvertPropertyAccessors(ref string line)
{
if (line.IndexOf('(') == -1)
{
return;
}
if (line.IndexOf('.') == -1)
{
return;
}
int dottedIndex = -1;
while ((dottedIndex = CodeText.IndexOfOutsideLiterals(line, ".get_", dottedIndex + 1, true)) > -1)
{
if (AppCore.CancelRequested)
{
return;
}
// The name is parsed from just after the dot, so it is read from the accessor prefix onward.
int methodStartIndex = dottedIndex + 1;
string methodName = IdentifierHelper.ParseIdentifierAt(line, methodStartIndex);
if (methodName.Length == 0)
{
continue;
}
int methodEndIndex = methodStartIndex + methodName.Length;
if (methodEndIndex == line.Length || CodeText.NextNonWhitespaceChar(line, methodEndIndex) != '(')
{
continue;
}
string typePart = CodeParser.GetOperandBefore(line, dottedIndex, OperandOptions.None);
if (typePart.Length == 0)
{
continue;
}
ClassInfo foundClass = TypeLookup.FindClass(typePart, out bool javaIsGenericType, false);
if (foundClass == null)
{
continue;
}
bool foundCoreable = false;
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.TryConvertGetter(ref line, foundClass, methodName, methodStartIndex))
{
foundCoreable = true;
break;
}
}
if (!foundCoreable)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.TryConvertGetter(ref line, foundClass, methodName, methodStartIndex))
{
break;
}
}
}
}
// Reset so that the setter pass scans the whole line, including text already rewritten by the
// getter pass.
dottedIndex = -1;
while ((dottedIndex = CodeText.IndexOfOutsideLiterals(line, ".set_", dottedIndex + 1, true)) > -1)
{
if (AppCore.CancelRequested)
{
return;
}
int methodStartIndex = dottedIndex + 1;
string methodName = IdentifierHelper.ParseIdentifierAt(line, methodStartIndex);
if (methodName.Length == 0)
{
continue;
}
int methodEndIndex = methodStartIndex + methodName.Length;
if (methodEndIndex == line.Length || CodeText.NextNonWhitespaceChar(line, methodEndIndex) != '(')
{
continue;
}
string typePart = CodeParser.GetOperandBefore(line, dottedIndex, OperandOptions.None);
if (typePart.Length == 0)
{
continue;
}
ClassInfo foundClass = TypeLookup.FindClass(typePart, out bool javaIsGenericType, false);
if (foundClass == null)
{
continue;
}
bool foundCoreable = false;
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.TryConvertSetter(ref line, foundClass, methodName, methodStartIndex))
{
foundCoreable = true;
break;
}
}
if (!foundCoreable)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.TryConvertSetter(ref line, foundClass, methodName, methodStartIndex))
{
break;
}
}
}
}
}
    /// <summary>
    /// No '(' is required, so every member after a dot whose operand resolves to a class is
    /// offered. Core instances are tried before Root, and at most one instance converts each dot.
    /// </summary>
    internal void ConvertStaticFieldReferences(ref string line, bool lineStartsNewStatement, List<string> argsFound, int lastMatchedUsageType)
{
int dottedIndex = -1;
while ((dottedIndex = CodeText.IndexOfOutsideLiterals(line, '.', dottedIndex + 1)) > -1)
{
if (AppCore.CancelRequested)
{
return;
}
int methodStartIndex = dottedIndex + 1;
string methodName = IdentifierHelper.ParseIdentifierAt(line, methodStartIndex);
if (methodName.Length == 0)
{
continue;
}
string typePart = CodeParser.GetOperandBefore(line, dottedIndex, OperandOptions.None);
if (typePart.Length == 0)
{
continue;
}
ClassInfo foundClass = TypeLookup.FindClass(typePart, out bool javaIsGenericType, false);
if (foundClass == null)
{
continue;
}
bool foundCoreable = false;
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.TryConvertStaticFieldReference(ref line, foundClass, lineStartsNewStatement, argsFound, lastMatchedUsageType, methodName, methodStartIndex, javaIsGenericType))
{
foundCoreable = true;
break;
}
}
if (!foundCoreable)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.TryConvertStaticFieldReference(ref line, foundClass, lineStartsNewStatement, argsFound, lastMatchedUsageType, methodName, methodStartIndex, javaIsGenericType))
{
break;
}
}
}
}
}
    /// <summary>
    /// Scans dots from right to left, starting at the end of the line. Conversions therefore change
    /// text to the right of positions not yet visited, which keeps earlier indices valid. The field
    /// conversion is attempted only when the member is not followed by '('.
    /// </summary>
    internal void ConvertStaticMemberReferences(ref string line, string lhs, bool lineStartsNewStatement)
{
int dottedIndex = line.Length;
while ((dottedIndex = CodeText.LastIndexOfOutsideLiterals(line, '.', dottedIndex - 1)) > -1)
{
if (AppCore.CancelRequested)
{
return;
}
int methodStartIndex = dottedIndex + 1;
string methodName = IdentifierHelper.ParseIdentifierAt(line, methodStartIndex);
if (methodName.Length == 0)
{
continue;
}
int methodEndIndex = methodStartIndex + methodName.Length;
// Computed before any rewrite, so it describes the member as it appeared when the dot was found.
bool methodIsInvoked = methodEndIndex < line.Length && CodeText.NextNonWhitespaceChar(line, methodEndIndex) == '(';
string typePart = CodeParser.GetOperandBefore(line, dottedIndex, OperandOptions.None);
if (typePart.Length == 0)
{
continue;
}
ClassInfo foundClass = TypeLookup.FindClass(typePart, out bool javaIsGenericType, false);
if (foundClass == null)
{
continue;
}
bool foundCoreable = false;
// For each Core instance, property, method and field conversions are tried in that order before
// moving on to the next instance.
foreach (DotNetAssemblyTypes instance in CoreKeywordSupport.Instances)
{
if (instance.TryConvertStaticProperty(ref line, foundClass, lineStartsNewStatement, lhs, methodName, ref methodStartIndex, javaIsGenericType))
{
// An instance reports the new member start through methodStartIndex. If the start is still past
// the dot, the next backward search begins just before this dot. If an instance leaves the start
// unchanged (dot at 10, start 11), dottedIndex stays 10 and the search resumes at 9. If the start
// moved to or before the dot, the scan restarts from the end of the rewritten line.
if (methodStartIndex > dottedIndex)
{
dottedIndex = methodStartIndex - 1;
}
else
{
dottedIndex = line.Length;
}
foundCoreable = true;
break;
}
if (instance.TryConvertStaticMethod(ref line, foundClass, lineStartsNewStatement, lhs, methodName, ref methodStartIndex, javaIsGenericType))
{
if (methodStartIndex > dottedIndex)
{
dottedIndex = methodStartIndex - 1;
}
else
{
dottedIndex = line.Length;
}
foundCoreable = true;
break;
}
if (!methodIsInvoked && instance.TryConvertStaticField(ref line, foundClass, lineStartsNewStatement, lhs, methodName, ref methodStartIndex, javaIsGenericType))
{
if (methodStartIndex > dottedIndex)
{
dottedIndex = methodStartIndex - 1;
}
else
{
dottedIndex = line.Length;
}
foundCoreable = true;
break;
}
}
// Root instances are consulted only when no Core instance converted this dot. The same index rules
// apply, with a break after each success.
if (!foundCoreable)
{
foreach (DotNetAssemblyTypes instance in RootKeywordSupport.Instances)
{
if (instance.TryConvertStaticProperty(ref line, foundClass, lineStartsNewStatement, lhs, methodName, ref methodStartIndex, javaIsGenericType))
{
if (methodStartIndex > dottedIndex)
{
dottedIndex = methodStartIndex - 1;
break;
}
dottedIndex = line.Length;
break;
}
if (instance.TryConvertStaticMethod(ref line, foundClass, lineStartsNewStatement, lhs, methodName, ref methodStartIndex, javaIsGenericType))
{
if (methodStartIndex > dottedIndex)
{
dottedIndex = methodStartIndex - 1;
break;
}
dottedIndex = line.Length;
break;
}
if (!methodIsInvoked && instance.TryConvertStaticField(ref line, foundClass, lineStartsNewStatement, lhs, methodName, ref methodStartIndex, javaIsGenericType))
{
if (methodStartIndex > dottedIndex)
{
dottedIndex = methodStartIndex - 1;
break;
}
dottedIndex = line.Length;
break;
}
}
}
}
}
    /// <summary>
    /// Created once when the type is initialised; the private constructor makes this the only way
    /// to obtain an OperationSupport.
    /// </summary>
    public static OperationSupport Instance
{
get;
} = new OperationSupport();
}
