/*
 * Runs the main per-line conversion, handing each line to a ConversionContext, and can be run
 * recursively on fragments of code. A top-level run first resets shared caches and pre-scans the
 * whole source: declarations, static locals, types and pointer statements. A nested run skips that
 * and reuses a snapshot of the caller's context, passed in through the static nestedContext field.
 * Lines starting with '#' go to DirectiveHandler, which works on a stack of contexts, and switch
 * statements are rewritten in the lines list before the line is processed. After a top-level run,
 * collected declarations are inserted, deferred text is written, and any header is prepended.
 */
using System;
using System.Collections.Generic;
using System.Text;

public static class MainPass
{
    /// <summary>
    /// Set only while ExecuteNested runs and cleared in its finally block, so a later call cannot
    /// pick up a stale snapshot.
    /// </summary>
    private static ConversionContext nestedContext;

    internal static string ExecuteNested(string code, bool resetState = true, ConversionContext parentContext = null, bool isExpression = false)
    {
        try
        {
            // With no parent context, Execute creates and initialises a new context instead.
            nestedContext = parentContext == null ? null : parentContext.Snapshot;
            return Execute(code, true, isExpression, resetState, false, "", null, null, out _, out _);
        }
        finally
        {
            nestedContext = null;
        }
    }

    /// <summary>
    /// foundEntryPoint and usesHelpers start false and are set only by ProcessLine through ref. A
    /// nested run returns the raw output, without the header or deferred text.
    /// </summary>
    public static string Execute(string code, bool isNested, bool isExpression, bool resetState, bool isHeader, string fileName, SymbolTable symbols, ClassScope classScope, out bool foundEntryPoint, out bool usesHelpers)
    {
        foundEntryPoint = false;
        usesHelpers = false;

        int startTime = Environment.TickCount;

        Stack<string> scopeNames = new Stack<string>();

        StringBuilder output = new StringBuilder(code.Length);
        // ProcessLine may point target at another builder through ref. insertPosition tracks where
        // the declarations are later inserted.
        StringBuilder target = output;
        int insertPosition = 0;

        ConversionContext context;

        if (isNested && nestedContext != null)
        {
            context = nestedContext;
        }
        else
        {
            context = new ConversionContext();
            context.Initialize(resetState);
        }

        Stack<ConversionContext> contextStack = new Stack<ConversionContext>();
        Stack<CodeBlock> blockStack = new Stack<CodeBlock>();

        List<string> declarations = new List<string>();
        StringBuilder header = new StringBuilder();

        List<string> lines = TextUtil.SplitLines(code);

        // Pre-scanning and cache clearing happen only for top-level runs, so a nested run keeps
        // the caches built for its enclosing file.
        if (!isNested)
        {
            CodeBlock.Tracker.Reset(false);
            SourceScanner.ScanDeclarations(lines);

            TypeCache.ClearTypes();
            MemberCache.Clear();
            Common.OverloadedOperators.Clear();

            SourceScanner.MoveStaticLocals(lines);
            SourceScanner.ScanTypes(lines);
            PointerStatements.Scan(lines);
        }

        bool tracing = TraceLog.LogPasses;

        int lineIndex = -1;
        while (lineIndex < lines.Count - 1)
        {
            if (AppCore.CancelRequested)
            {
                return "";
            }
            lineIndex++;
            string line = lines[lineIndex];
            if (!(line == "ignore"))
            {
                if (tracing)
                {
                    TraceLog.LogConvertedLine(line, "MainPass.Execute", fileName, isNested);
                }

                if (TextUtil.HasCharAt(line, 0, '#', true))
                {
                    DirectiveHandler.HandleCommentLine(line.TrimStart(), lines, lineIndex, contextStack, ref context, blockStack);
                }

                if (StringHelper.StartsWithWord(line, 0, "switch", true, true))
                {
                    SwitchStatementConverter.Convert(lines, lineIndex);
                    // The switch converter rewrites the lines list, so the current line is read
                    // again and skipped if it became "ignore".
                    if ((line = lines[lineIndex]) == "ignore")
                    {
                        continue;
                    }
                }

                context.ProcessLine(ref line, lines, ref lineIndex, isNested, isExpression, declarations, header, output, ref target, ref insertPosition, isHeader, symbols, contextStack.Count > 0, classScope, scopeNames, ref foundEntryPoint, ref usesHelpers);
            }
        }

        if (!isNested)
        {
            if (declarations.Count > 0)
            {
                // Declarations are inserted at the position IndentationHelper computes in target,
                // and insertPosition is updated through ref.
                DeclarationConverter.InsertDeclarations(declarations, target, IndentationHelper.GetInsertPosition(target), ref insertPosition);
            }
            PostProcessor.WriteDeferred(context, output);
            context.Deferred.WriteTo(output);
        }

        if (!isNested)
        {
            ConversionState.CurrentLine = "";
        }
        if (tracing)
        {
            TraceLog.LogPassTime(fileName, Environment.TickCount - startTime, "MP");
        }

        if (isNested)
        {
            return output.ToString();
        }
        else if (header.Length > 0)
        {
            header.Append("\r\n\r\n");
            if (output.Length > 0)
            {
                return header.ToString() + output.ToString().TrimStart('\r', '\n');
            }
            else if (ConversionState.IsSnippet)
            {
                return header.ToString();
            }
            else
            {
                return "";
            }
        }
        else
        {
            return output.ToString();
        }
    }
}
