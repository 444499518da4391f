// Runs a game scenario in a fresh process of this test assembly (the game keeps static state, so CCGame.Init
// runs once a process), each with its own save folder; Main is the child's side.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit;

public static class Fresh
{
    /// <summary>
    /// In-process tests (the rules) save into a folder of their own too.
    /// </summary>
    [ModuleInitializer]
    internal static void UseOwnSaveFolder()
    {
        // Set only when unset, so a child started by Run keeps the folder its parent gave it.
        if (Environment.GetEnvironmentVariable("GAME_SAVE_DIR") == null)
        {
            Environment.SetEnvironmentVariable("GAME_SAVE_DIR", NewSaveDir());
        }
    }

    public static int Main(string[] args)
    {
        // Run joins the type's full name and the method name with a dot, so the last dot separates
        // them.
        int dot = args[0].LastIndexOf('.');
        MethodInfo body = typeof(Fresh).Assembly.GetType(args[0].Substring(0, dot))
            .GetMethod(args[0].Substring(dot + 1), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            body.Invoke(null, null);
            return 0;
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine(e.InnerException);
            return 1;
        }
    }

    /// <summary>
    /// Runs body in a new process with the save folder given (a new one by default); fails when it fails.
    /// </summary>
    public static void Run(Action body, string saveDir = null)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(typeof(Fresh).Assembly.Location);
        // body must be a named static method: the child finds it by its type and name and calls it
        // with no instance.
        start.ArgumentList.Add(body.Method.DeclaringType.FullName + "." + body.Method.Name);
        start.Environment["GAME_SAVE_DIR"] = saveDir ?? NewSaveDir();
        using (Process child = Process.Start(start))
        {
            // Standard error is read in the background while output is read to the end, so neither
            // full pipe can stall the child.
            var log = child.StandardError.ReadToEndAsync();
            string output = child.StandardOutput.ReadToEnd();
            child.WaitForExit();
            // Only the last 3000 characters of the log go into the failure message.
            string tail = log.Result.Substring(Math.Max(0, log.Result.Length - 3000));
            Assert.True(child.ExitCode == 0, output + "\n--- end of the game's log:\n" + tail);
        }
    }

    public static string NewSaveDir()
    {
        return Directory.CreateTempSubdirectory("game-save-").FullName;
    }
}
