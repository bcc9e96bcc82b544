using System;

// The copyright line of the licence text.
internal static class CopyrightInfo
{
    private const int FirstReleaseYear = 2004;

    internal static string CopyrightYearRange(ProductKind product)
    {
        return FirstReleaseYear + "-" + DateTime.Today.Year;
    }
}
