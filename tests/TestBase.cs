using System;
using System.IO;
using ConfigurationAuto;
using Xunit;

// The log file is shared by every action: two writers at once fail under Mono.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AutomationFramework.Tests
{
    /// <summary>Points Configuration at a fresh temporary folder for each test.</summary>
    public abstract class TestBase : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        protected TestBase()
        {
            Directory.CreateDirectory(Dir);
            Configuration.FolderPath = Dir;
            Configuration.LogPath = "log.txt";
            Configuration.ResultPath = "result.rtf";
        }

        protected string Log => File.ReadAllText(Path.Combine(Dir, "log.txt"));

        protected string Report => File.ReadAllText(Path.Combine(Dir, "result.rtf"));

        public void Dispose() => Directory.Delete(Dir, true);
    }
}
