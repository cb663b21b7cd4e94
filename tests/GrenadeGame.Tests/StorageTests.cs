/*
 * Checks the high score storage against a temporary folder: a first load writes five empty rows,
 * added totals are kept highest first with the lowest one dropped, and an unreadable file is
 * replaced. Each load or added score is followed by two Update calls before the file is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrenadeGame.Camera;
using Xunit;

namespace GrenadeGame.Tests
{
    public class StorageTests
    {
        [Fact]
        public void HighScoresStartWithFiveEmptyRowsSortInHigherTotalsAndDropLowerOnes()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", folder);
            try
            {
                Storage storage = new Storage(new InputHelper());
                List<PlayerData> shown = null;
                storage.OnLoad += scores => shown = scores;
                storage.Load();
                storage.Update();
                storage.Update();
                Assert.Equal(Enumerable.Repeat("Empty", 5), RunTests.Rows(folder).Select(row => (string)row.Element("name")));
                Assert.Equal(5, shown.Count);

                // Six totals go into five rows: after the first five, the rows hold 500, 400, 300,
                // 200 and 100, and 50 is below the lowest, so it is dropped.
                foreach (int total in new[] { 300, 500, 100, 400, 200, 50 })
                {
                    storage.AddScore(total);
                    storage.Update();
                    storage.Update();
                }
                Assert.Equal(new[] { 500, 400, 300, 200, 100 }, RunTests.Rows(folder).Select(row => (int)row.Element("score")));
                Assert.All(RunTests.Rows(folder), row => Assert.Equal("SidMart Employee", (string)row.Element("name")));

                // An unclosed root makes the file unreadable; a new Storage given 600 without a
                // Load must start over from empty rows that have score 0.
                File.WriteAllText(Directory.GetFiles(folder, "GoonyScores.xml", SearchOption.AllDirectories)[0], "<ArrayOfPlayerData>");
                storage = new Storage(new InputHelper());
                storage.OnLoad += scores => shown = scores;
                storage.AddScore(600);
                storage.Update();
                storage.Update();
                Assert.Equal(new[] { 600, 0, 0, 0, 0 }, RunTests.Rows(folder).Select(row => (int)row.Element("score")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", null);
            }
        }
    }
}
