// Lambdas and C# anonymous methods on a line (called by the line converter).
internal static class AnonymousFunctions
{
    public static void ConvertLambdas(ref string line, bool checkLineStart) => LambdaConverter.ConvertLambda(ref line, checkLineStart, null);

    // "delegate (int x) { ... }" and "delegate { ... }" are written as lambdas ("(int x) => { ... }") and converted as such.
    public static void ConvertAnonymousMethods(ref string line)
    {
        bool found = false;
        int index = -1;
        while ((index = _g1465._g1507(line, "delegate", index + 1, true)) > -1)
        {
            int afterKeyword = index + "delegate".Length;
            char next = _g1465._g1520(line, afterKeyword);
            if (next == '(')
            {
                int openIndex = line.IndexOf('(', afterKeyword);
                int closeIndex = _g327._g332(line, openIndex);
                if (closeIndex == -1)
                    break;

                line = line.Substring(0, index) + line.Substring(openIndex, closeIndex + 1 - openIndex) + " =>" + line.Substring(closeIndex + 1);
                found = true;
            }
            else if (next == '{')
            {
                line = line.Substring(0, index) + "() =>" + line.Substring(afterKeyword);
                found = true;
            }
        }

        if (found)
            LambdaConverter.ConvertLambda(ref line, false, null);
    }
}
