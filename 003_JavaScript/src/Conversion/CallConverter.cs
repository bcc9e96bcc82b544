/*
 * Converts a call to one known member (Me.New, MyBase.New or a named method) inside a line of
 * code, rewriting its argument list in place through the ref code parameter. Each public entry
 * point finds the call and asks CallMatcher.TryMatchCall whether it matches the stored Member
 * signature and Parameters. Only on a match does it hand off to ConvertCall, which resolves named
 * arguments and lets Adjustments.ConvertArguments produce the new argument text. The _flag set by
 * SetFlag goes to every match attempt, so it has to be set before converting the calls it should
 * affect.
 */
using System.Collections.Generic;
using System.Text;

internal sealed class CallConverter
{
    /// <summary>
    /// MyBase.New calls are only converted for this class; ConvertMyBaseNewCall returns false for
    /// any other class name.
    /// </summary>
    private readonly string _className;
    /// <summary>
    /// Passed to every TryMatchCall; it starts false, and SetFlag is the only code that changes it,
    /// with no way to clear it again.
    /// </summary>
    private bool _flag = false;
    public bool IsEnabled {get;}
    public MethodSignature Member {get;}
    public IReadOnlyList<ParameterSymbol> Parameters {get;}

    public CallConverter(string name, string className, bool isEnabled, int start, int end, IReadOnlyList<ParameterSymbol> parameters, bool option)
    {
        Parameters = parameters;
        // Only the name, start, end and option vary between converters; the other flags are the
        // same literals for every instance.
        Member = new MethodSignature(name, false, true, false, start, end, option, false, false);

        IsEnabled = isEnabled;
        _className = className;
    }

    public void SetFlag()
    {
        _flag = true;
    }

    public bool ConvertMeNewCall(ref string code, int position, List<string> lines, int lineIndex, StringBuilder output, bool option, CSharpToVbConverter context, PreprocessorContext state)
    {
        // Matches at the given position without searching; the matched qualifier and right
        // parenthesis index feed ConvertCall.
        var fullyQualifiedMatch = CallMatcher.TryMatchCall(code, "Me.New", position, out var qualifier, out _, out var rightParenthesis, option, Member, Parameters, _flag, false);

        return fullyQualifiedMatch &&
               ConvertCall(ref code, "Me.New", qualifier, context, lines, lineIndex, 
                       output, ref position, ref rightParenthesis, state);
    }

    public bool ConvertMyBaseNewCall(ref string code, ref int position, string className, List<string> lines, int lineIndex, StringBuilder output, bool option, CSharpToVbConverter context, PreprocessorContext state)
    {
        // String inequality here is ordinal, so a class name that differs only in case is
        // rejected.
        if (_className != className)
        {
            return false;
        }

        var fullyQualifiedMatch = CallMatcher.TryMatchCall(code, "MyBase.New", position, out var qualifier, out _, out var rightParenthesis, option, Member, Parameters, _flag, false);

        return fullyQualifiedMatch &&
               ConvertCall(ref code, "MyBase.New", qualifier, context, lines, lineIndex, 
                       output, ref position, ref rightParenthesis, state);
    }

    public bool ConvertMethodCall(ref string code, string callName, int startIndex, List<string> lines, int lineIndex, StringBuilder output, bool option, CSharpToVbConverter context, PreprocessorContext state)
    {
        // The match and the conversion use the index found by searching from startIndex, not
        // startIndex itself.
        var position = StringUtils.IndexOfOrdinal(code, callName, startIndex);
        var fullyQualifiedMatch = CallMatcher.TryMatchCall(code, callName, position, out var qualifier, out _, out var rightParenthesis, option, Member, Parameters, _flag, false);

        return fullyQualifiedMatch &&
               ConvertCall(ref code, callName, qualifier, 
                       context, lines, lineIndex, output, ref position, ref rightParenthesis, state);
    }

    /// <summary>
    /// Returns false only when the ref or out argument count is inconsistent, or when the call
    /// cannot be found again after rewriting. Every other path returns true and may leave code
    /// unchanged, including null Parameters, no call at position, or an empty argument list.
    /// </summary>
    private bool ConvertCall(ref string code, string callName, string qualifier, CSharpToVbConverter context, List<string> lines, int lineIndex, 
                                StringBuilder output, ref int position, ref int end, PreprocessorContext state)
    {
        if (Parameters != null && position < code.Length && CodeText.StartsWithAtIndex(code, position, callName, false, true))
        {
            // FindArgumentListStart returns the index of the argument list's opening bracket, and
            // GetContents reads the text between that bracket and its partner.
            var methodcallParenthesesEnd = CodeParser.FindArgumentListStart(code, position, callName, out var arguments);
            var argumentsList = Brackets.GetContents(code, methodcallParenthesesEnd);

            if (argumentsList.Length > 0)
            {
                // Rearranges named arguments against Member.ParameterCount and Parameters, and
                // reports which positions are ref or out.
                var isRef = DeclarationHelper.ResolveNamedArguments(ref argumentsList, Member.ParameterCount, Parameters, out var refOrOutIndexes, out var refOrOutCountError);

                if (refOrOutCountError)
                {
                    return false;
                }

                // This call may edit code itself, which makes the earlier indexes stale; it
                // returns the replacement argument text in startControlMethodCall.
                var startControlMethodCall = Adjustments.ConvertArguments(ref code, argumentsList, Member, Parameters, qualifier, isRef, arguments, output, lines, lineIndex, context, refOrOutIndexes, state, out var repositionNeeded, out var insertStatements);

                if (repositionNeeded)
                {
                    // The earlier edits shifted the text, so the call is searched for again from
                    // just past its old end, skipping literals.
                    position = CodeText.LastIndexOfOutsideLiterals(code, callName, position + callName.Length, true);
                    if (position == -1)
                    {
                        return false;
                    }

                    methodcallParenthesesEnd = CodeParser.FindArgumentListStart(code, position, callName, out _);
                    // end is a ref parameter, so the caller receives the new index just past the
                    // closing bracket.
                    end = Brackets.FindClosingBracket(code, methodcallParenthesesEnd) + 1;
                }

                if (insertStatements)
                {
                    var endPosition = Brackets.FindClosingBracket(code, methodcallParenthesesEnd);
                    if (endPosition > -1)
                    {
                        // Example: with the opening bracket at 10 and the closing one at 20,
                        // characters 11 through 19 are replaced by the new argument text, and both
                        // brackets stay in place.
                        code = StringUtils.ReplaceRange(code, methodcallParenthesesEnd + 1, endPosition - methodcallParenthesesEnd - 1, startControlMethodCall);
                    }
                }
            }
        }

        return true;
    }
}
