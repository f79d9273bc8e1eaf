// The kinds of conversion issue that the progress log (ConversionProgress) writes as converter comments;
// the comment text is the name split into words.
internal enum ConversionIssueKind
{
    None,
    IncludeFileNotFound,
    NoEquivalentToTheFollowingMacro,
    NoEquivalentToVolatileVariables,
    DefineConstantDefinedInDifferentWays,
    LockGuardBlock,
    MostDeclSpecModifiersCannotBeConverted,
    NoNeedToExportTemplateClasses,
    NoNeedToImportTemplateClasses,
    StaticLocalVariable,
    StaticLocalVariableMoved
}
