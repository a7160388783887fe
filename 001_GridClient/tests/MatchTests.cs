/*
 * Drives whole matches through the Game constructor with scripted bots, then checks the boards
 * recorded in fields and the winner in win. ScriptBot counts its calls and hands each call's
 * zero-based number to a test delegate, so a test can act only on a bot's first call. On the
 * recorded short[,] boards, bot1's cells are positive and bot2's negative, and Total relies on
 * this to sum one side. Bot1 is called first, so board 1 follows bot1's first turn and board 2
 * follows bot2's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading;
using GridClient;
using Xunit;
using Direction = GridClient.MovementCommand.Direction;

// The jobs that both parts share. This file is compiled into each part's test project, against that part.
namespace GridClient.Tests
{
    /// <summary>A test's bot: hands each call, with its number, to the test's own play.</summary>
    public class ScriptBot : GridBot.Bot
    {
        public int calls;
        readonly Action<List<MovementCommand>, Field, int> play;

        public ScriptBot(Action<List<MovementCommand>, Field, int> play = null)
        {
            this.play = play;
        }

        public override void getNextCommands(List<MovementCommand> movementCommands, Field field)
        {
            // Post-increment makes the first call number 0. With no delegate the bot adds no
            // commands, so its cells stay put.
            int call = calls++;
            play?.Invoke(movementCommands, field, call);
        }
    }

    public class MatchTests
    {
        /// <summary>Every cell of the board, reached from one of them through GetCellByDirection.</summary>
        public static IEnumerable<Cell> AllCells(Field field, Cell from)
        {
            // Covers a 50 by 50 board by stepping x times Right and then y times DownLeft from the
            // start cell, relying on moves wrapping at the edges.
            for (int x = 0; x < 50; x++)
                for (int y = 0; y < 50; y++)
                    yield return field.GetCellByDirection(field.GetCellByDirection(from, Direction.Right, x), Direction.DownLeft, y);
        }

        public static Cell Enemy(Field field, Cell mine)
        {
            // Population is positive for either side, so ownership comes from BelongToMe. First
            // throws if no enemy cell is populated.
            return AllCells(field, mine).First(c => c.Population > 0 && !field.BelongToMe(c));
        }

        static int Total(short[,] board, int sign)
        {
            // Summing only the values whose sign matches gives one side's total, positive for bot1
            // and negative for bot2.
            return board.Cast<short>().Where(v => Math.Sign(v) == sign).Sum(v => v);
        }

        [Fact]
        public void MatchPlaysTheBotsByTurnsAndTheLargerTotalWins()
        {
            // bot1 splits its cell once: two cells grow past one capped cell.
            var splitter = new ScriptBot((commands, field, call) =>
            {
                // Half of the starting 100 goes right, giving bot1 two cells of 50 against bot2's
                // single cell.
                if (call == 0) commands.Add(new MovementCommand(field.GetMyCells()[0].Coordinate, Direction.Right, 50));
            });
            var still = new ScriptBot();

            var game = new Game(splitter, still);

            // Neither side falls low enough to end the match early, so it runs its full length:
            // 2000 boards and 1000 calls per bot.
            Assert.Equal(2000, game.fields.Count);
            Assert.Equal(new short[] { -100, 100 }, game.fields[0].Cast<short>().Where(v => v != 0).OrderBy(v => v));
            Assert.Equal(1000, splitter.calls);
            Assert.Equal(1000, still.calls);
            Assert.Equal(1, game.win);
        }

        [Fact]
        public void MatchEndsOnceOneSideHoldsFourOrFewer()
        {
            // bot1 walks its whole stack onto the enemy's cell.
            var chaser = new ScriptBot((commands, field, call) =>
            {
                Cell mine = field.GetMyCells()[0];
                Cell enemy = Enemy(field, mine);
                // Steps right until the enemy's column is reached, then down-left, which keeps the
                // column, until the stacks meet.
                Direction direction = enemy.Coordinate.X != mine.Coordinate.X ? Direction.Right : Direction.DownLeft;
                commands.Add(new MovementCommand(mine.Coordinate, direction, mine.Population));
            });

            var game = new Game(chaser, new ScriptBot());

            Assert.InRange(game.fields.Count, 2, 200);
            // No recorded board shows a side at 4 or fewer, so the board that ends the match is
            // not kept.
            Assert.All(game.fields, board => Assert.True(Total(board, 1) > 4 && Total(board, -1) < -4));
        }

        [Fact]
        public void BotReadsItsOwnCellsAndNeighboursThatWrap()
        {
            var seen = new List<string>();
            Action<List<MovementCommand>, Field, int> read = (commands, field, call) =>
            {
                if (call > 0) return;
                Cell mine = field.GetMyCells().Single();
                Cell enemy = Enemy(field, mine);
                // X steps left reach column 0, so one more Left must wrap to 49.
                Cell leftEdge = field.GetCellByDirection(mine, Direction.Left, mine.Coordinate.X);
                Cell top = field.GetCellByDirection(mine, Direction.UpRight, mine.Coordinate.Y + 1);
                var opposites = new[] { Direction.Left, Direction.Right, Direction.UpLeft, Direction.DownRight, Direction.UpRight, Direction.DownLeft };
                // The opposites are listed in pairs, so i ^ 1 swaps 0 with 1, 2 with 3 and 4 with
                // 5. Each step followed by its opposite must come back to the same cell.
                bool back = opposites.Select((d, i) => field.GetCellByDirection(field.GetCellByDirection(mine, d), opposites[i ^ 1])).All(c => c == mine);
                bool far = field.GetCellByDirection(mine, Direction.DownRight, 3) == field.GetCellByDirection(field.GetCellByDirection(field.GetCellByDirection(mine, Direction.DownRight), Direction.DownRight), Direction.DownRight);
                seen.Add(string.Join(" ", mine.Population, field.GetMyPopulation(mine), field.BelongToMe(mine), enemy.Population, field.GetMyPopulation(enemy),
                    field.GetCellByDirection(leftEdge, Direction.Left).Coordinate.X, top.Coordinate.Y, top.Coordinate.X == mine.Coordinate.X, back, far));
            };

            new Game(new ScriptBot(read), new ScriptBot(read));

            // Bot1 reads the first board, where both cells hold 100; bot2 reads after one turn,
            // where both hold 110. GetMyPopulation of the enemy's cell is 0 although its
            // Population is not. UpRight taken Y+1 times wraps to row 49 without changing the
            // column.
            Assert.Equal(new[] { "100 100 True 100 0 49 49 True True True", "110 110 True 110 0 49 49 True True True" }, seen);
        }

        /// <summary>Plays a match in which each bot makes the given moves on its first call, noting the cell it moved from.</summary>
        static Game PlayFirstMoves(List<Point> from, Action<List<MovementCommand>, Field, Cell> moves)
        {
            Action<List<MovementCommand>, Field, int> play = (commands, field, call) =>
            {
                // Only the first call moves. Since bot1 is called first, from[0] is bot1's start
                // cell and from[1] is bot2's.
                if (call > 0) return;
                Cell mine = field.GetMyCells()[0];
                from.Add(mine.Coordinate);
                moves(commands, field, mine);
            };
            return new Game(new ScriptBot(play), new ScriptBot(play));
        }

        /// <summary>The cell at a point and its left and right neighbours, left first.</summary>
        static int[] Row(short[,] board, Point at)
        {
            // Adding 49 before the modulo makes the left neighbour of x = 0 column 49 instead of a
            // negative index.
            return new int[] { board[(at.X + 49) % 50, at.Y], board[at.X, at.Y], board[(at.X + 1) % 50, at.Y] };
        }

        [Fact]
        public void MoveTakesTheCountToTheNeighbourAndCellsGrow()
        {
            var from = new List<Point>();
            var game = PlayFirstMoves(from, (commands, field, mine) =>
            {
                commands.Add(new MovementCommand(mine.Coordinate, Direction.Right, 40));
                commands.Add(new MovementCommand(mine.Coordinate.X, mine.Coordinate.Y, Direction.Left, 60));
            });

            // bot1 moved on turn 1 (board 1), bot2 moved its 110 on turn 2 (board 2), each in its own row; cells then grow by 1.1.
            Assert.Equal(new[] { 66, 0, 44 }, Row(game.fields[1], from[0]));
            // Bot2's 110 less 40 and 60 leaves 10, which grows to 11. Its 40 and 60 become 44 and
            // 66, negative because they are bot2's.
            Assert.Equal(new[] { -66, -11, -44 }, Row(game.fields[2], from[1]));

            // Many moves of 1 from one cell in a turn: each is taken once, and the cell is left empty every time.
            var emptied = new List<Point>();
            var mover = new ScriptBot((commands, field, call) =>
            {
                Cell mine = field.GetMyCells().OrderByDescending(c => c.Population).First();
                emptied.Add(mine.Coordinate);
                // Enumerable.Repeat adds the same command object Population times, each moving 1
                // to the right, so together they ask for exactly the whole cell.
                commands.AddRange(Enumerable.Repeat(new MovementCommand(mine.Coordinate, Direction.Right, 1), mine.Population));
            });
            game = new Game(mover, new ScriptBot());
            // Bot1's call number k is followed by board 2k+1, and only as many calls as bot1 has
            // boards are checked. An emptied cell stays 0 after growth.
            Assert.All(emptied.Take(game.fields.Count / 2), (at, call) => Assert.Equal(0, game.fields[2 * call + 1][at.X, at.Y]));
        }

        [Fact]
        public void MoveSkipsCommandsThatBreakTheRules()
        {
            var from = new List<Point>();
            var game = PlayFirstMoves(from, (commands, field, mine) =>
            {
                // A zero count, a negative count, a start cell held by the enemy and a start cell
                // the bot does not own are each skipped without blocking the valid moves.
                commands.Add(new MovementCommand(mine.Coordinate, Direction.Right, 0));
                commands.Add(new MovementCommand(mine.Coordinate, Direction.Right, -5));
                commands.Add(new MovementCommand(Enemy(field, mine).Coordinate, Direction.Right, 1));
                commands.Add(new MovementCommand(field.GetCellByDirection(mine, Direction.Right).Coordinate, Direction.Right, 1));
                // 120 in all from a cell of 100 (110 for bot2): one of the two is skipped.
                commands.Add(new MovementCommand(mine.Coordinate, Direction.Right, 60));
                // The first 60 is taken, leaving 40 (50 for bot2), so this second 60 asks for more
                // than is left.
                commands.Add(new MovementCommand(mine.Coordinate, Direction.Right, 60));
            });

            // The valid 60 went right and 40 stayed; they grow to 66 and 44, and the left
            // neighbour is untouched.
            Assert.Equal(new[] { 0, 44, 66 }, Row(game.fields[1], from[0]));
            Assert.Equal(new[] { 110, -110 }, new[] { Total(game.fields[1], 1), Total(game.fields[1], -1) });
            // Bot2 kept 50 of its 110, which grows to 55, and its 60 grows to 66. Each side's
            // total still equals a plain grown 110 and 121.
            Assert.Equal(new[] { 0, -55, -66 }, Row(game.fields[2], from[1]));
            Assert.Equal(new[] { 121, -121 }, new[] { Total(game.fields[2], 1), Total(game.fields[2], -1) });
        }

        [Fact]
        public void BothSidesGrowAlikeUpToTheCapAndATieGoesToBot2()
        {
            var game = new Game(new ScriptBot(), new ScriptBot());

            Assert.All(game.fields, board => Assert.Equal(Total(board, 1), -Total(board, -1)));
            Assert.Equal(new[] { 100, 110, 120, 131 }, game.fields.Take(4).Select(board => Total(board, 1)));
            // Both sides end at 1000, the cap, so the tie decides the match.
            Assert.Equal(1000, Total(game.fields.Last(), 1));
            Assert.Equal(2, game.win);
        }

        [Fact]
        public void FailingBotsAreReplacedByStayBotAndTheMatchGoesOn()
        {
            bool aborted = false;
            var thrower = new ScriptBot((commands, field, call) => { throw new InvalidOperationException(); });
            var hanger = new ScriptBot((commands, field, call) =>
            {
                // The bot never returns, so the Game has to give up on it. Setting aborted shows
                // the sleep was broken off and the finally block ran.
                try { Thread.Sleep(Timeout.Infinite); }
                finally { aborted = true; }
            });

            var game = new Game(thrower, hanger);

            // One call each shows that neither failing bot is asked again, yet the match still
            // reaches at least 2000 boards.
            Assert.Equal(1, thrower.calls);
            Assert.Equal(1, hanger.calls);
            Assert.True(aborted);
            Assert.True(game.fields.Count >= 2000);
            // The match goes on from the board it had: with no moves, neither side's total ever drops.
            Assert.All(game.fields.Skip(1).Zip(game.fields, (board, before) => Total(board, 1) >= Total(before, 1) && Total(board, -1) <= Total(before, -1)), Assert.True);
            Assert.Equal(2, game.win);
        }
    }
}
