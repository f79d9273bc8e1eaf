namespace Helpers;

/// <summary>Shared helpers imported with 'using static Helpers.Common' (no members are used from it).</summary>
internal static class Common
{
}
