/*
 * Builds the status texts shown for a code conversion: in progress, cancelled, completed with a
 * line count and elapsed time, and a warning about statements split by preprocessor lines. Each
 * member is computed on access from shared state in AppCore, LanguageInfo and a static field
 * holding the file being processed. The text therefore reflects whatever those hold at the moment
 * it is read.
 */
using System;
using System.Collections.Generic;

namespace Dorbevo
{
    internal static class ConversionMessages
    {
        public static string ConversionInProgress
        {
            get
            {
                return "Code is being converted - please wait ...";
            }
        }

        public static string ConversionCancelled
        {
            get
            {
                // When the static field naming the file being processed is set, the cancel message
                // includes that file; otherwise the plain message is returned.
                if (Copyright_LorriVik_g31._g35 != null)
                {
                    return "The conversion was cancelled (while processing file: " +
                        Copyright_LorriVik_g31._g35 + ").";
                }

                return "The conversion was cancelled.";
            }
        }

        public static string ConversionComplete( int startTickCount, int lineCount )
        {
            if (lineCount > 0)
            {
                // Whole seconds come from integer division of the tick difference. For example, a
                // start of 10000 and a current count of 12500 give 2500 ms, which becomes 2, and
                // the message reads "in 2 seconds". Anything under 1000 ms gives 0, and the time
                // is left out.
                int seconds = (Environment.TickCount - startTickCount) / 1000;
                if (seconds == 0)
                {
                    return "The conversion to " + LanguageInfo.TargetLanguageName + " is complete. " +
                        AppCore.CurrentProductName + " converted " + lineCount.ToString() +
                        " lines of code.";
                }
                else
                {
                    return "The conversion to " + LanguageInfo.TargetLanguageName + " is complete. " +
                        AppCore.CurrentProductName + " converted " + lineCount.ToString() +
                        " lines of code in " + seconds.ToString() +
                        ((seconds > 1) ? (" seconds") : (" second")) + ".";
                }
            }

            // Reached for a line count of zero or less, regardless of the elapsed time.
            return "No lines of code were converted.";
        }

        public static string InterruptedStatementsMessage
        {
            get
            {
                IReadOnlyList<string> statements = AppCore.InterruptedStatements;

                if (statements.Count > 0)
                {
                    string message;
                    if (statements.Count == 1)
                    {
                        message = "The conversion input contains a statement interrupted by a preprocessor statement." + "\r\n" +
                            "This cannot be handled by " + AppCore.CurrentProductName + "." + "\r\n" +
                            "Modify this statement so that it is not interrupted by a preprocessor statement and try the " +
                            "conversion again.";
                    }
                    else
                    {
                        message = "The conversion input contains statements interrupted by preprocessor statements." + "\r\n" +
                            "These cannot be handled by " + AppCore.CurrentProductName + "." + "\r\n" +
                            "Modify these statements so that they are not interrupted by preprocessor statements and try the " +
                            "conversion again.";
                    }

                    // The file list is indexed in step with the statement list, so it must have at
                    // least as many entries. An empty file name skips the File line for that
                    // statement.
                    IReadOnlyList<string> files = AppCore.InterruptedStatementFiles;

                    for (int i = 0; i < statements.Count; i++)
                    {
                        if (files[i].Length > 0)
                        {
                            message += "\r\n" + "\r\n" + "File: " + files[i];
                        }

                        message += "\r\n" + "The original statement starts with:";

                        // display at most 100 characters of each defective statement
                        if (statements[i].Length < 100)
                        {
                            message += "\r\n" + statements[i] + "...";
                        }
                        else
                        {
                            message += "\r\n" + statements[i].Substring( 0, 100 ) +
                                "...";
                        }
                    }

                    return message;
                }

                // An empty string means there is nothing to report, so callers can test its Length
                // before showing anything.
                return "";
            }
        }

    }
}
