/*
 * Defines a single constant, the C-family line-comment marker "//".
 */
namespace CPlusToPythonLogic;

internal static class Snippets
{
    public const string CommentPrefix = "//";
}
