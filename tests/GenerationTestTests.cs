/*
 * Drives the generation test tool and inspects the cache files it writes under the session's save
 * folder. Prepare opens the tool with a hero in place, picks the floors, and types the iterations
 * and seed. arCaches lists the cache files, and liLogged collects the Unity log lines raised while
 * commands run. Together they let tests match the tool's comparison messages. The tests compare
 * caches line by line and edit one on disk to force a mismatch. They also open a second session on
 * the same save folder to see the chosen folder kept.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The dungeon generation test tool (floors and spells chosen, the seed and the number of iterations typed;
    /// each iteration generates the floors and writes its cache, which is compared with the one before), its folder
    /// and its manual diff.
    /// </summary>
    public class GenerationTestTests
    {
        private const string c_strUI = "GenerationTest/TestUI";

        /// <summary>
        /// The tool's scene with Catacombs and Sanctum chosen, the iterations and seed typed.
        /// </summary>
        private static void Prepare(Session _session, int _iIterations, string _strSeed = "R2")
        {
            // All floors are selected, then the first FloorSelectionElement(Clone) is removed. The
            // later checks find no Crypt lines in the caches.
            _session.Run("hero Hero 5 5 1", "generationtest", "click " + c_strUI + "/SelectAllFloors", "click " + c_strUI + "/Floors/FloorSelectionElement(Clone)/Remove",
                "type " + c_strUI + "/Iterations " + _iIterations, "type " + c_strUI + "/Seed " + _strSeed);
        }

        private static string[] arCaches(string _strFolder)
        {
            // Searches subfolders too and sorts by full path as strings, so a _10 file would sort
            // before _2.
            return Directory.GetFiles(_strFolder, "DungeonGenerationData_*.txt", SearchOption.AllDirectories).OrderBy(_str => _str).ToArray();
        }

        /// <summary>
        /// What the game logs while the lines run.
        /// </summary>
        private static List<string> liLogged(Session _session, params string[] _arLines)
        {
            List<string> liMessages = new List<string>();
            // Keeps every message in arrival order, not only the tool's, so callers search the
            // list for the line they expect.
            Application.LogCallback onLog = (_strMessage, _strStackTrace, _eType) => liMessages.Add(_strMessage);
            Application.logMessageReceived += onLog;
            _session.Run(_arLines);
            Application.logMessageReceived -= onLog;
            return liMessages;
        }

        [Fact]
        public void TwoIterationsOfTwoFloorsWriteEqualCaches()
        {
            using Session session = new Session();
            Prepare(session, 2);
            session.Run("click " + c_strUI + "/BtnStartTestProcess");
            // Right after starting, the progress text already reports iteration 1 at floor 2 of 2.
            Assert.Contains("Iteration: 1 of 2\n Dungeon Floor Number: 2 of 2", session.Run("show " + c_strUI + "/ProgressDescription"));
            Assert.NotNull(session.Shown(c_strUI + "/InProgress"));

            // Three more frames finish the second iteration. The tool logs that cache _1 compared
            // equal, and the in-progress marker goes.
            Assert.Contains(liLogged(session, "frames 3"), _str => _str.EndsWith("DungeonGenerationData_1.txt. Result: Equal = True"));
            Assert.Null(session.Shown(c_strUI + "/InProgress"));
            // The local array shadows the helper of the same name, so the helper is called through
            // the class name.
            string[] arCaches = GenerationTestTests.arCaches(Path.Combine(session.strSaveFolder, "GenerationTest"));
            // One cache is written per iteration, giving two files.
            Assert.Equal(2, arCaches.Length);
            string[] arLines = File.ReadAllLines(arCaches[0]);
            Assert.Equal(arLines, File.ReadAllLines(arCaches[1]));
            // the floors chosen, their drops predetermined anew for each floor, their bosses not met before in the run
            Assert.DoesNotContain(arLines, _str => _str.StartsWith("Crypt"));
            // The text after the colon of each floor's first line matches across floors. The boss
            // lines differ, so a boss is not repeated within the run.
            Assert.Equal(arLines.First(_str => _str.StartsWith("Catacombs 1 ")).Split(':')[1], arLines.First(_str => _str.StartsWith("Sanctum 1 ")).Split(':')[1]);
            Assert.NotEqual(arLines.First(_str => _str.StartsWith("Catacombs boss")).Split(':')[1], arLines.First(_str => _str.StartsWith("Sanctum boss")).Split(':')[1]);
        }

        [Fact]
        public void ACacheChangedOnDiskComparesRedAndStopsTheTest()
        {
            using Session session = new Session();
            Prepare(session, 4);
            session.Run("click " + c_strUI + "/BtnStartTestProcess", "frames 3");
            // After three frames the comparison result is coloured green.
            Assert.Contains("RGBA(0.000, 1.000, 0.000, 1.000)", session.Shown(c_strUI + "/ComparisonResult"));

            // Cache 2's Sanctum boss line is rewritten on disk. Comparing cache 3 against it then
            // logs Equal = False and stops the test before its fourth iteration, and the result
            // colour changes from green.
            session.Run("frames 2", "editcache 2 Sanctum boss: Wraith");
            Assert.Contains(liLogged(session, "frames 2"), _str => _str.EndsWith("DungeonGenerationData_3.txt. Result: Equal = False"));
            Assert.Null(session.Shown(c_strUI + "/InProgress"));
            Assert.Contains("RGBA(0.000, 0.000, 0.000, 1.000)", session.Shown(c_strUI + "/ComparisonResult"));
        }

        [Fact]
        public void BadValuesKeepTheTestFromStarting()
        {
            using Session session = new Session();
            session.Run("hero Hero 5 5 1", "generationtest");
            // With no floors or spells chosen, the start button only logs this message.
            Assert.Contains("You have not selected the appropriate amount of either floors or spells.", liLogged(session, "click " + c_strUI + "/BtnStartTestProcess"));

            // "two" is not accepted as an iteration count and leaves the field empty. The seed is
            // typed empty as well.
            session.Run("click " + c_strUI + "/SelectAllFloors", "type " + c_strUI + "/Iterations two", "type " + c_strUI + "/Seed");
            Assert.Contains("text \"\"", session.Shown(c_strUI + "/Iterations/Text"));
            // The to-do list shows the missing amount and seed but not floors, which are selected,
            // and the start button cannot be clicked.
            Assert.NotNull(session.Shown(c_strUI + "/ToDoParent/EnterGenAmount"));
            Assert.NotNull(session.Shown(c_strUI + "/ToDoParent/EnterSeed"));
            Assert.Null(session.Shown(c_strUI + "/ToDoParent/SelectFloors"));
            Assert.Contains("error: nothing at BtnStartTestProcess that can be clicked", session.Run("click " + c_strUI + "/BtnStartTestProcess"));

            // Once both values are valid the to-do list disappears and the start button becomes
            // clickable.
            session.Run("type " + c_strUI + "/Iterations 1", "type " + c_strUI + "/Seed R2");
            Assert.Null(session.Shown(c_strUI + "/ToDoParent"));
            Assert.Contains("button", session.Shown(c_strUI + "/BtnStartTestProcess"));
        }

        [Fact]
        public void TheToolLoadedBehindTheLoadingScreenIsSetUpOnceWhenTheScreenLifts()
        {
            using Session session = new Session();
            // loaded while the benchmark room's loading screen lifts; then back to the main menu behind the screen again
            session.Run("hero Hero 5 6 1", "benchmarkroom", "click BenchmarkRoomUI/EnterRoomButton", "frames 3", "generationtest", "wait 1");
            // The tool lists three spell descriptions once it is set up.
            Assert.Equal(3, session.iCount(c_strUI + "/Spells", "SpellDescription"));
            session.Run("press TogglePause", "click PauseUI/PauseButtons/BackToMainMenuButton");
            for (int i = 0; i < 20; i++)
            {
                // Split yields one more piece than there are matches, so at most 4 pieces means no
                // more than three descriptions. The tool is therefore never set up a second time
                // while the screen lifts.
                Assert.True(session.Run("frames 1", "show " + c_strUI + "/Spells").Split("SpellDescription").Length <= 4);
            }
        }

        [Fact]
        public void TheChosenFolderIsKeptAndTheManualDiffShowsThePickedFiles()
        {
            // Declared outside the first session so the second can open on the same save folder
            // and compare against its files.
            string strSaveFolder, strCache;
            using (Session session = new Session())
            {
                strSaveFolder = session.strSaveFolder;
                Prepare(session, 1);
                // Set File Location is clicked before the run, and the cache is then picked as the
                // first diff file.
                session.Run("click " + c_strUI + "/SetFileLocation", "click " + c_strUI + "/BtnStartTestProcess", "frames 1",
                    "pick DungeonGenerationData_0.txt", "click " + c_strUI + "/SelectDiffFileOne");
                // The run wrote exactly one cache into GenerationCaches, and its path appears as
                // the manual diff's first file.
                strCache = Assert.Single(arCaches(Path.Combine(strSaveFolder, "GenerationCaches")));
                Assert.Contains("text \"" + strCache + "\"", session.Shown(c_strUI + "/ManualDiffFileOne"));
            }
            // The new session opens on the old save folder. Its run adds a second cache beside the
            // first, so the chosen folder was kept.
            using (Session session = new Session(strSaveFolder))
            {
                Prepare(session, 1, "Q7");
                session.Run("click " + c_strUI + "/BtnStartTestProcess", "frames 1");
                Assert.Equal(2, arCaches(Path.Combine(strSaveFolder, "GenerationCaches")).Length);

                // The folder dialog answers the folder of the file picked last.
                string strPicked = arCaches(Path.Combine(strSaveFolder, "GenerationCaches")).Single(_str => _str != strCache);
                // Picking a file and then setting the location moves the output into the picked
                // file's folder. The assertion after this run expects two caches in that folder.
                session.Run("pick DungeonGenerationData_0.txt", "click " + c_strUI + "/SetFileLocation", "click " + c_strUI + "/BtnStartTestProcess", "frames 1");
                Assert.Equal(2, arCaches(Path.GetDirectoryName(strPicked)).Length);
            }
        }
    }
}
