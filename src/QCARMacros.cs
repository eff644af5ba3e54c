/// <summary>
/// Holds one string constant, PLATFORM_DLL, set to "__Internal".
/// </summary>
struct QCARMacros
{
    public const string PLATFORM_DLL = "__Internal";
}
