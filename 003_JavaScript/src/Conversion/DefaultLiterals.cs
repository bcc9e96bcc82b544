// Default value written for a declared type that has no specific VB default literal.
internal static class DefaultLiterals
{
    public const string Fallback = "Nothing";
}
