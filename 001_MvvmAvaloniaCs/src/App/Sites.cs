// Web addresses of the maker, Dorbevo Software Solutions.
internal static class Sites
{
    internal const string HomePageUrl = "https://www.dorbevo.com";
}
