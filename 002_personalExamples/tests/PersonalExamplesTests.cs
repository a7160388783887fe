/*
 * Checks two Game features beyond the shared match tests: looking cells up by coordinate, and the
 * text stream a finished match writes.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using GridClient;
using Xunit;

// What this part has beside the jobs of 001_GridClient/tests/MatchTests.cs.
namespace GridClient.Tests
{
    public class PersonalExamplesTests
    {
        [Fact]
        public void BotFindsCellsByCoordinate()
        {
            var seen = new List<bool>();
            var reader = new ScriptBot((commands, field, call) =>
            {
                if (call > 0) return;
                Cell mine = field.GetMyCells()[0];
                Cell enemy = MatchTests.Enemy(field, mine);
                // Both GetCellByCoordinate overloads must return the very cells the bot already
                // holds, and (0, 49) must resolve to that coordinate.
                seen.Add(field.GetCellByCoordinate(mine.Coordinate) == mine);
                seen.Add(field.GetCellByCoordinate(enemy.Coordinate.X, enemy.Coordinate.Y) == enemy);
                seen.Add(field.GetCellByCoordinate(0, 49).Coordinate == new System.Drawing.Point(0, 49));
            });

            new Game(reader, new ScriptBot());

            Assert.Equal(new[] { true, true, true }, seen);
        }

        [Fact]
        public void GameStreamHoldsEveryBoardAsText()
        {
            var game = new Game(new ScriptBot(), new ScriptBot());

            string text = new StreamReader(game.CreateGameStream()).ReadToEnd();

            string[] boards = text.Split(new[] { ";\n" }, System.StringSplitOptions.None);
            // Every board ends with ";\n", so splitting leaves one empty piece after the last
            // board.
            Assert.Equal(game.fields.Count + 1, boards.Length);
            Assert.Equal("", boards.Last());
            foreach (int k in new[] { 0, game.fields.Count - 1 })
            {
                // Lines are split on '\n' and values on '|'. Cast on the 2D board runs through the
                // last index fastest, so each line must hold one x column's 50 values.
                short[][] rows = boards[k].TrimEnd('\n').Split('\n').Select(row => row.Split('|').Select(short.Parse).ToArray()).ToArray();
                Assert.Equal(50, rows.Length);
                Assert.All(rows, row => Assert.Equal(50, row.Length));
                Assert.Equal(game.fields[k].Cast<short>(), rows.SelectMany(row => row));
            }
        }
    }
}
