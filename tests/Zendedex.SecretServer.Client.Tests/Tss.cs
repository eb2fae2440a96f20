using System.Diagnostics;

namespace Zendedex.SecretServer.Client.Tests
{
    /// <summary>
    /// Runs the built tss as a user would, with its configuration and keys in a folder of its own
    /// </summary>
    public sealed class Tss : IDisposable
    {
        public static readonly string Root = FindRoot();

        public static readonly string Configuration = Path.GetFileName(Path.GetDirectoryName(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)));

        public static readonly string Dll = Built("src/Zendedex.SecretServer.Client", "tss.dll");

        private readonly string _directory = Directory.CreateTempSubdirectory("tss-test-").FullName;

        public (int ExitCode, string Output, string Error) Run(params string[] args)
        {
            return RunWith(null, args.Append("-q").ToArray());
        }

        public (int ExitCode, string Output, string Error) RunWith(string input, params string[] args)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            info.ArgumentList.Add(Dll);
            foreach (var arg in args.Concat(new[] { "-cd", Path.Combine(_directory, "config"), "-kd", Path.Combine(_directory, "keys") }))
            {
                info.ArgumentList.Add(arg);
            }

            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(input ?? string.Empty);
                process.StandardInput.Close();

                if (!process.WaitForExit(30000))
                {
                    process.Kill(true);
                    throw new TimeoutException("tss " + string.Join(" ", args) + " did not end");
                }

                return (process.ExitCode, output.Result, error.Result);
            }
        }

        public static string Built(string project, string fileName)
        {
            return Path.Combine(Root, project, "bin", Configuration, "net10.0", fileName);
        }

        public void Dispose()
        {
            Directory.Delete(_directory, true);
        }

        private static string FindRoot()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(directory.FullName, "tss.slnx")))
            {
                directory = directory.Parent;
            }
            return directory.FullName;
        }
    }
}
