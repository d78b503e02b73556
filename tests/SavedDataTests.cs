/*
 * Checks what the game reads from and writes to its save folder. It uses drivers built with false,
 * whose main menu shows no TRIAL MODE text. Write and Read serialize settings and high-score
 * tables as XML directly at the paths SavedFile gives, so files can be prepared before a start and
 * inspected afterwards. Saving is checked by building a second driver on the first one's
 * SaveFolder. Setting StorageDevice.Device.IsConnected to false covers the missing-device case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace PokerSquares
{
    public class SavedDataTests
    {
        static void Write(string path, object data)
        {
            // File.Create fails if the folder does not exist, so the folder is created first. The
            // serializer is built for the runtime type of data.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(data.GetType()).Serialize(stream, data);
            }
        }

        static T Read<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        [Fact]
        public void StartReadsTheSavedSettingsAndTablesAndDropsOld30DayEntries()
        {
            GameDriver d = new GameDriver(false);
            Write(d.SavedFile("settings.xml"), new Settings { musicLevel = 2, soundEffectsLevel = 9, computerLevel = ComputerLevel.Hard, winScoreUK = 65 });
            HighScoreTables tables = new HighScoreTables();
            // The entries are assigned into the returned arrays, so the arrays must be the tables'
            // own storage for the written file to hold them.
            HighScoreEntry[] allTime = tables.getHighScoreTable(HighScoreTime.ALL_TIME, ScoringSystem.UK, -1);
            HighScoreEntry[] thirtyDays = tables.getHighScoreTable(HighScoreTime.THIRTY_DAYS, ScoringSystem.UK, -1);
            // An entry 40 days old stays in the all-time table but is older than thirty days,
            // while the 3-day-old "New" entry is still in range.
            allTime[0] = new HighScoreEntry(90, DateTime.Today.AddDays(-40), "Old");
            thirtyDays[0] = new HighScoreEntry(90, DateTime.Today.AddDays(-40), "Old");
            thirtyDays[1] = new HighScoreEntry(30, DateTime.Today.AddDays(-3), "New");
            Write(d.SavedFile("highscorestables.xml"), tables);

            d.ToMainMenu();
            // Saved levels 2 and 9 become volumes of 0.2 and 0.9.
            Assert.Equal(0.2f, AudioEngine.Volumes["Music"]);
            Assert.Equal(0.9f, AudioEngine.Volumes["Default"]);
            Assert.Contains("GameMusic", AudioEngine.CuesPlayed);
            Assert.DoesNotContain("TRIAL MODE", GameDriver.Strings());

            d.Press(Keys.Down, Keys.Enter);
            Assert.Equal(new[] { "90", "Old" }, GameDriver.Strings().Skip(1).Take(2));
            d.Press(Keys.Q);
            // Q switches to the thirty-day table, where the old 90 is gone and 30 by "New" heads
            // it.
            Assert.Equal(new[] { "30", "New", "Scoring System:" }, GameDriver.Strings().Skip(1).Take(3));
            d.Press(Keys.Escape, Keys.Down, Keys.Enter);
            // On the options screen, strings 2, 9, 11 and 13 hold the computer level, music level,
            // effects level and UK win score.
            Assert.Equal(new[] { "Hard", "2", "9", "65" }, new[] { 2, 9, 11, 13 }.Select(i => GameDriver.Strings()[i]));
        }

        [Fact]
        public void LeavingOptionsSavesTheSettingsForTheNextStart()
        {
            GameDriver d = new GameDriver(false).ToMainMenu();
            d.Press(Keys.Down, Keys.Down, Keys.Enter, Keys.Right, Keys.Up, Keys.Left, Keys.Escape);
            // The wait ends only once the settings file exists and no dialog is pending.
            d.Until(() => File.Exists(d.SavedFile("settings.xml")) && d.Get<List<DialogMessage>>("messagesToShow").Count == 0);
            // The presses leave the UK win score at 45.
            Assert.Equal(45, Read<Settings>(d.SavedFile("settings.xml")).winScoreUK);

            // The second driver shares the first's SaveFolder, so it starts from the file just
            // written.
            GameDriver next = new GameDriver(false, d.SaveFolder).ToMainMenu();
            next.Press(Keys.Down, Keys.Down, Keys.Enter);
            Assert.Equal(new[] { "Easy", "45" }, new[] { 2, 13 }.Select(i => GameDriver.Strings()[i]));
        }

        [Fact]
        public void ANewHighScoreIsSavedForTheNextStart()
        {
            GameDriver d = new GameDriver(false).ToMainMenu().StartGame((Microsoft.Xna.Framework.PlayerIndex?)null);
            Assert.Empty(d.Get<List<DialogMessage>>("messagesToShow"));
            foreach (Coordinate c in GameDriver.Snake())
            {
                d.Place(null, c.i, c.j);
            }
            int score = d.Players()[0].Hand.getScore(ScoringSystem.UK);
            // The wait ends once the tables file exists and the ranking message is queued.
            // Frames(1) then draws that message.
            d.Until(() => File.Exists(d.SavedFile("highscorestables.xml")) && d.Get<List<DialogMessage>>("messagesToShow").Count == 1);
            d.Frames(1);
            Assert.Contains("Guest 0 score of " + score + " ranked 1st", GameDriver.Strings());

            GameDriver next = new GameDriver(false, d.SaveFolder).ToMainMenu();
            next.Press(Keys.Down, Keys.Enter);
            Assert.Equal(new[] { "" + score, "Guest 0" }, GameDriver.Strings().Skip(1).Take(2));
        }

        [Fact]
        public void ARemovedDeviceIsReportedAndLaterSavesSaySo()
        {
            GameDriver d = new GameDriver(false).ToMainMenu();
            StorageDevice.Device.IsConnected = false;
            d.Frames(2);
            Assert.Contains("Storage Device Disconnected!", GameDriver.Strings());
            d.Press(Keys.Enter);
            d.Press(Keys.Down, Keys.Down, Keys.Enter, Keys.Escape);
            Assert.Contains("Settings Not Saved!", GameDriver.Strings());
            Assert.Contains("Storage Device is No Longer Connected", GameDriver.Strings());
            // With the device off, the options change is reported as not saved and no file
            // appears.
            Assert.False(File.Exists(d.SavedFile("settings.xml")));
        }

        [Fact]
        public void TheTrialGameWritesNothing()
        {
            GameDriver d = new GameDriver().ToMainMenu();
            // Options are changed and a full trial game is played, yet the save folder is never
            // created.
            d.Press(Keys.Down, Keys.Down, Keys.Enter, Keys.Right, Keys.Escape, Keys.Enter, Keys.Up, Keys.Up);
            d.StartGame((Microsoft.Xna.Framework.PlayerIndex?)null);
            foreach (Coordinate c in GameDriver.Snake())
            {
                d.Place(null, c.i, c.j);
            }
            Assert.Contains("High Scores not saved in Trial Mode", GameDriver.Strings());
            Assert.False(Directory.Exists(d.SaveFolder));
        }
    }
}
