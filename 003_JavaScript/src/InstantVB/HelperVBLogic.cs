global using _g2319 = InstantVBLogic.VBHelper;
global using StatementConverter = InstantVBLogic.VBHelper;
using System.Collections.Generic;

namespace InstantVBLogic;

public static class VBHelper
{
    internal static string Copyright_LorriVik_g2321(string code, bool stateOption = true, _g2323 parentState = null, bool ignoreAppend = false) => TranslateCode(code, stateOption, parentState, ignoreAppend);
    internal static string Convert(string code, bool stateOption = true, _g2323 parentState = null, bool ignoreAppend = false) => TranslateCode(code, stateOption, parentState, ignoreAppend);
    internal static string _g2322(string code, _g2323 parentState, bool isFunction, string indentation) => TranslateLambdaBody(code, parentState, isFunction, indentation);

    internal static string TranslateCode(string code, bool stateOption = true, _g2323 parentState = null, bool ignoreAppend = false)
    {
        var previousState = sharedState;
        try
        {
            sharedState = parentState == null ? null : parentState._g357;
            return Execute(code, true, ignoreAppend, stateOption, "");
        }
        finally
        {
            sharedState = previousState;
        }
    }

    internal static string TranslateLambdaBody(string code, _g2323 parentState, bool isFunction, string lambdaHeader)
    {
        if (parentState == null)
        {
            return code;
        }

        var previousState = sharedState;
        try
        {
            sharedState = parentState._g357;

            sharedState._g2353(true);

            if (isFunction)
            {
                sharedState._g2343.Push(new _g2219(_g2218.FunctionLambdaBlock, _g683.HeaderState, lambdaHeader));
            }
            else
            {
                sharedState._g2343.Push(new _g2219(_g2218.SubLambdaBlock, _g683.HeaderState, lambdaHeader));
            }

            // Must set ignoreAppend = true to prevent code after the lambda body is appended to the
            // end of the expression (the caller handles processing the rest of the line)
            return Execute(code, true, true, true, "");
        }
        finally
        {
            sharedState = previousState;
        }
    }

    private static _g2323 sharedState;

    public static string Execute(string code, bool isFragment, bool ignoreAppend, bool stateOption, string fileName)
    {
        var startTicks = System.Environment.TickCount;
        var output = new System.Text.StringBuilder(code.Length);
        _g2323 state;

        if (isFragment && sharedState != null)
        {
            // For lambda/expression translation, share state with the parent to preserve
            // prior declarations.
            state = sharedState;
        }
        else
        {
            state = new _g2323();
            state._g2353(stateOption);
        }
        var stateStack = new Stack<_g2323>();
        var scopeStack = new Stack<ConversionScope>();

        var lines = CodeText.SplitLines(code);

        var lineContext = new _g1288();

        bool logLines;

        if (!isFragment)
        {
            ConversionScope.Instance.Reset(false, fileName);

            state._g2354();

            StateReset.ResetForFile();
            _g1892.ResetTempNames();
            _g1892.ResetTempNames();

            if (_g2629.Copyright_LorriVik_g2136._g1308)
            {
                foreach (var reference in GlobalUsings.Directives)
                {
                    var referenceCode = reference.Code;
                    _g2437._g2443(ref referenceCode, state._g2345, state._g2344, out _, out _, out _);
                }
            }
            else
            {
                GlobalUsings.Collect(lines);
            }
        }

        logLines = GlobalContext.IsEnabled;

        var lineIndex = -1;

        while (lineIndex < lines.Count - 1)
        {
            if (AppCore.CancelRequested)
            {
                return "";
            }

            lineIndex++;

            var line = lines[lineIndex];

            // Skip "ignore" entries (lambda-consumed lines) to prevent duplicate processing
            if (line == "ignore")
            {
                continue;
            }

            if (logLines)
            {
                GlobalContext.TraceLine(line, "MainPass.Execute", fileName, isFragment);
            }

            if (lineContext.LeavesOutOrCopies(ref line, output))
            {
                continue;
            }

            // Directive = #If, #Else, #End, etc.
            if (CodeText.StartsWithAtIndex(line, 0, '#', true))
            {
                _g1892.Copyright_LorriVik_g1911(line.TrimStart(), lines, lineIndex, stateStack, ref state, scopeStack);
            }

            state._g2355(ref line, lines, ref lineIndex, output, isFragment, ignoreAppend, lineContext);
        }

        if (!isFragment)
        {
            ConversionState.CurrentLine = "";
        }

        if (logLines)
        {
            GlobalContext.RecordTiming(fileName, System.Environment.TickCount - startTicks, "MP");
        }

        // close the namespace that was opened for the converted code
        if (!ConversionState.IsSnippet && state._g2352 && Options.CSharpConversionOptions.UseCSharpDefaultNamespaceAsVBRootNamespace && _g2629.Copyright_LorriVik_g2136._g2633.Length > 0)
        {
            output.Append("\r\nEnd Namespace");
        }

        return output.ToString();
    }
}
