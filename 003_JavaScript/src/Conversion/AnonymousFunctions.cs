// Lambdas and C# anonymous methods on a line (called by the line converter).
internal static class AnonymousFunctions
{
    public static void ConvertLambdas(ref string line, bool checkLineStart) => LambdaConverter.ConvertLambda(ref line, checkLineStart, null);

    // "delegate (int x) { ... }" and "delegate { ... }" are written as lambdas ("(int x) => { ... }"), which the later steps
    // convert as such (the multi-line lambda step, then LambdaConverter.ConvertLambda).
    public static void ConvertAnonymousMethods(ref string line)
    {
        int index = -1;
        while ((index = CodeText.IndexOfWordOutsideLiterals(line, "delegate", index + 1, true)) > -1)
        {
            int afterKeyword = index + "delegate".Length;
            char next = CodeText.NextNonWhitespaceChar(line, afterKeyword);
            if (next == '(')
            {
                int openIndex = line.IndexOf('(', afterKeyword);
                int closeIndex = Brackets.FindClosingBracket(line, openIndex);
                if (closeIndex == -1)
                    break;

                line = line.Substring(0, index) + line.Substring(openIndex, closeIndex + 1 - openIndex) + " =>" + line.Substring(closeIndex + 1);
                InlineSingleStatementBody(ref line, CodeText.IndexOfOutsideLiterals(line, "=>", index) + 2);
            }
            else if (next == '{')
            {
                line = line.Substring(0, index) + "() =>" + line.Substring(afterKeyword);
                InlineSingleStatementBody(ref line, CodeText.IndexOfOutsideLiterals(line, "=>", index) + 2);
            }
        }
    }

    // A body of one statement written on the line ("=> { return x; }", "=> { f(); }") becomes an expression body ("=> x", "=> f()").
    private static void InlineSingleStatementBody(ref string line, int bodyStart)
    {
        if (CodeText.NextNonWhitespaceChar(line, bodyStart) != '{')
            return;
        int openIndex = line.IndexOf('{', bodyStart);
        int closeIndex = Brackets.FindClosingBracket(line, openIndex);
        if (closeIndex == -1)
            return;
        string body = line.Substring(openIndex + 1, closeIndex - openIndex - 1).Trim().TrimEnd(';').TrimEnd();
        if (body.Length == 0 || CodeText.IndexOfOutsideLiterals(body, ';', 0) > -1)
            return;
        if (CodeText.IndexOfWordOutsideLiterals(body, CSharpKeywords.Return, 0, false) == 0)
            body = body.Substring(CSharpKeywords.Return.Length).Trim();
        line = line.Substring(0, openIndex) + body + line.Substring(closeIndex + 1);
    }
}
