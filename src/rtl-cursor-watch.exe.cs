using System;
using System.IO;
using System.Management.Automation;
using System.Management.Automation.Language;
using System.Management.Automation.Runspaces;
using System.Threading;

internal static class RtlCursorWatchHost
{
    [STAThread]
    private static int Main(string[] args)
    {
        // Exit code 1 means a missing argument, a malformed path or no such file, and 2 means
        // setting up the runspace or running the script threw.
        if (args == null || args.Length < 1)
            return 1;
        string scriptPath;
        try
        {
            scriptPath = Path.GetFullPath(args[0]);
        }
        catch
        {
            return 1;
        }
        if (!File.Exists(scriptPath))
            return 1;
        try
        {
            InitialSessionState iss = InitialSessionState.CreateDefault();
            using (Runspace rs = RunspaceFactory.CreateRunspace(iss))
            {
                // The apartment state is set before Open so the script runs on an STA thread.
                rs.ApartmentState = ApartmentState.STA;
                rs.Open();
                // Gives the script its own full path and folder through these variables.
                rs.SessionStateProxy.SetVariable("PSCommandPath", scriptPath);
                rs.SessionStateProxy.SetVariable("PSScriptRoot", Path.GetDirectoryName(scriptPath));
                using (PowerShell ps = PowerShell.Create())
                {
                    ps.Runspace = rs;
                    // Dot-sources the script with its path escaped inside single quotes, so a
                    // quote in the path cannot end the string.
                    ps.AddScript(". '" + CodeGeneration.EscapeSingleQuotedStringContent(scriptPath) + "'", false);
                    // Output is discarded, and non-terminating errors do not throw, so they still
                    // yield exit code 0.
                    ps.Invoke();
                }
            }
            return 0;
        }
        catch
        {
            return 2;
        }
    }
}
