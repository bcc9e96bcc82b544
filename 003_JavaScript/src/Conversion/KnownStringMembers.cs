using System.Collections.Generic;

// Final pass: members known to return a String, so a "+" next to them is a concatenation ("&" in VB).
internal static class KnownStringMembers
{
    // parameterless methods returning String (matched as "Name()")
    public static IEnumerable<string> StringMethods { get; } = new[]
    {
        "ToString", "ToUpper", "ToLower", "ToUpperInvariant", "ToLowerInvariant", "Trim", "TrimStart", "TrimEnd",
        "ToShortDateString", "ToLongDateString", "ToShortTimeString", "ToLongTimeString", "ReadToEnd", "ReadLine", "Normalize"
    };

    // properties and constants of type String
    public static IEnumerable<string> StringProperties { get; } = new[]
    {
        "String.Empty", "string.Empty", "vbCrLf", "vbNewLine", "vbCr", "vbLf", "vbTab", "vbNullString", "vbNullChar", "vbBack", "vbFormFeed", "vbVerticalTab",
        "Environment.MachineName", "Environment.UserName", "Environment.CurrentDirectory"
    };
}
