using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Starts the game through the example's scenes with a fresh save folder, and plays typed commands.
    public abstract class Game : IDisposable
    {
        /// <summary>
        /// Each instance gets its own folder, so one test's saves never reach another.
        /// </summary>
        protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid().ToString("N"));

        protected Game()
        {
            // Set before the first load, so the save manager reads and writes in this test's
            // folder.
            Environment.SetEnvironmentVariable("PROGRAM_SAVE_DIR", saveDir);
            Engine.Reset();
            // Dispose turns this back on.
            Engine.realTime = false;
            DataSaveManager.Load();
            Engine.Reset(); // the GameData that loading made for the day's quests: the scene makes its own with the other managers
            // Errors left over from loading or an earlier test would fail NoErrors.
            Program.Errors.Clear();
        }

        // The save as a test wants it before the scene starts.
        protected static PlayerSaveData Player => DataSaveManager.playerSaveData;

        protected void Start(string scene) => Program.Start(scene);

        // Runs the commands (one a line) and returns the screen after them.
        protected string Play(string commands)
        {
            foreach (var line in commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0)) Program.Run(line);
            return Program.Show();
        }

        protected static void NoErrors() => Assert.Empty(Program.Errors);

        /// <summary>
        /// Engine, the ads switch and the purchase switch are static and shared by every test, so
        /// each is put back for the next one. Tests run one at a time for the same reason.
        /// </summary>
        public virtual void Dispose()
        {
            Engine.Reset();
            Engine.realTime = true;
            LORRIRIXFramework.AdsManager.rewardVideoReady = true;
            Purchaser.approvePurchases = false;
            Environment.SetEnvironmentVariable("PROGRAM_SAVE_DIR", null);
            // Deleted last, after the variable is cleared, with everything under it.
            if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
        }
    }
}
