// The phone stand-in as its user holds it: the app runs in a process of its own (`Phone --app <data folder>`,
// which plays the phone through Phone), and `restart` ends that process and starts a new one on the same data
// folder, as Android does when the user closes the app and opens it again: nothing of the old run stays in memory.
// The app's process answers each command with one line "R<json text>" and shows what its stand-ins put on the
// screen as lines "S<json text>" whenever they come.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;

namespace SyneTro.Phone
{
    public class PhoneProcess
    {
        /// <summary>Asks the app's process for its screen, with no command.</summary>
        internal const string ScreenRequest = "\u0005";
        readonly object sync = new object();
        readonly List<string> shown = new List<string>();
        Process process;
        BlockingCollection<string> replies;
        /// <summary>The phone's network, as `offline`/`online` last set it: it outlives the app's process.</summary>
        bool offline;

        public PhoneProcess(string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder);
        }

        public string DataFolder { get; }

        /// <summary>Lines that the app's stand-ins showed on the screen (toasts, loading, files, ...), over all its runs.</summary>
        public event Action<string> Shown;

        public IReadOnlyList<string> ShownLines { get { lock (shown) return shown.ToList(); } }

        public void Start()
        {
            lock (sync)
            {
                var dotnet = Path.GetFullPath(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "..", "..", "..", "dotnet"));
                var info = new ProcessStartInfo(dotnet) { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
                foreach (var arg in new[] { typeof(PhoneProcess).Assembly.Location, "--app", DataFolder })
                    info.ArgumentList.Add(arg);
                if (offline)
                    info.ArgumentList.Add("--offline");
                process = Process.Start(info);
                var mine = replies = new BlockingCollection<string>();
                var output = process.StandardOutput;
                new Thread(() => Read(output, mine)) { IsBackground = true }.Start();
                Reply();
            }
        }

        /// <summary>The user closes the app: its activity stops and its process ends.</summary>
        public void Stop()
        {
            lock (sync)
            {
                if (process == null)
                    return;
                process.StandardInput.WriteLine("quit");
                if (!process.WaitForExit(10000))
                    process.Kill(true);
                process = null;
            }
        }

        public string Screen() { return Ask(ScreenRequest); }

        public string Execute(string command)
        {
            var word = command.Trim();
            if (word == "offline" || word == "online")
                offline = word == "offline";
            if (word != "restart")
                return Ask(command);
            Stop();
            Start();
            return Screen();
        }

        /// <summary>Waits until the screen shows the text, or the time is up.</summary>
        public bool WaitFor(string text, int seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end)
            {
                if (Screen().Contains(text))
                    return true;
                Thread.Sleep(200);
            }
            return false;
        }

        string Ask(string command)
        {
            lock (sync)
            {
                process.StandardInput.WriteLine(command);
                return Reply();
            }
        }

        string Reply()
        {
            try
            {
                return replies.Take();
            }
            catch (InvalidOperationException)
            {
                throw new InvalidOperationException("the app's process has ended");
            }
        }

        void Read(StreamReader output, BlockingCollection<string> mine)
        {
            string line;
            while ((line = output.ReadLine()) != null)
            {
                if (line.Length == 0 || (line[0] != 'R' && line[0] != 'S'))
                    continue;
                var text = JsonSerializer.Deserialize<string>(line.Substring(1));
                if (line[0] == 'R')
                {
                    mine.Add(text);
                    continue;
                }
                lock (shown)
                    shown.Add(text);
                Shown?.Invoke(text);
            }
            mine.CompleteAdding();
        }

        /// <summary>The app's process: plays the phone on the data folder, with the phone's network off when it is offline,
        /// and answers the commands on its input.</summary>
        internal static int Serve(string dataFolder, bool offline)
        {
            var output = new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true };
            // What the app itself prints goes to the error stream, so that it never mixes with the answers.
            Console.SetOut(Console.Error);
            var write = new object();
            void Write(char kind, string text)
            {
                lock (write)
                    output.WriteLine(kind + JsonSerializer.Serialize(text));
            }
            var phone = new Phone(dataFolder);
            phone.Shown += text => Write('S', text);
            if (offline)
                phone.Execute("offline");
            phone.Start();
            Write('R', phone.Screen());
            string command;
            while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
                Write('R', command == ScreenRequest ? phone.Screen() : phone.Execute(command));
            phone.Stop();
            // The app's own threads end with its process.
            Environment.Exit(0);
            return 0;
        }
    }
}
