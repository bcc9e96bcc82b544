// Snippets that the Free Edition does not convert: two that only the licensed editions convert, and two that are never
// converted here. fSnippetConversion compares the source with these texts before a conversion.
internal static class SampleSnippets
{
    public static string LicensedOnlySampleA()
    {
        return "// Licensed editions only: iterators\r\npublic IEnumerable<int> Numbers()\r\n{\r\n\tyield return 1;\r\n}";
    }

    public static string LicensedOnlySampleB()
    {
        return "// Licensed editions only: async methods\r\npublic async Task Wait()\r\n{\r\n\tawait Task.Delay(1);\r\n}";
    }

    public static string RestrictedSampleA()
    {
        return "// Not converted: pointers\r\nunsafe void Clear(int* p)\r\n{\r\n\t*p = 0;\r\n}";
    }

    public static string RestrictedSampleB()
    {
        return "// Not converted: stack allocation\r\nunsafe void Buffer()\r\n{\r\n\tint* p = stackalloc int[10];\r\n}";
    }

    public static string UnavailableResult()
    {
        return "' This sample is not available in the Free Edition of " + AppCore.CurrentProductName + ".";
    }
}
