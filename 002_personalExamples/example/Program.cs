/*
 * Plays a match between a bot that moves its larger cells in random directions and a bot that
 * feeds the cell below each large cell. It prints the board count and the winner, then saves the
 * match's stream as replay.txt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GridClient;

namespace GridClient.Example
{
    /// <summary>Every cell over 20 sends a third of itself in a random direction.</summary>
    class RandomBot : GridBot.Bot
    {
        Random random = new Random();

        public override void getNextCommands(List<MovementCommand> movementCommands, Field field)
        {
            foreach (Cell cell in field.GetMyCells())
            {
                // Next(6) yields 0 to 5, one value per direction. A third rounds down, so a cell
                // of 21 sends 7.
                if (cell.Population > 20)
                    movementCommands.Add(new MovementCommand(cell.Coordinate, (MovementCommand.Direction)random.Next(6), cell.Population / 3));
            }
        }
    }

    /// <summary>Every cell over 100 feeds the cell below it, looked up by its coordinate.</summary>
    class FeedDownBot : GridBot.Bot
    {
        public override void getNextCommands(List<MovementCommand> movementCommands, Field field)
        {
            foreach (Cell cell in field.GetMyCells())
            {
                // The modulo keeps the row on the 50-row board, wrapping row 49 to row 0.
                Cell below = field.GetCellByCoordinate(cell.Coordinate.X, (cell.Coordinate.Y + 1) % 50);
                // Only cells over 100 send half, and only when the cell below holds fewer of the
                // bot's own units. An enemy or empty cell below counts as 0.
                if (cell.Population > 100 && field.GetMyPopulation(below) < cell.Population)
                    movementCommands.Add(new MovementCommand(cell.Coordinate, MovementCommand.Direction.DownLeft, cell.Population / 2));
            }
        }
    }

    class Program
    {
        static void Main()
        {
            Game game = new Game(new RandomBot(), new FeedDownBot());
            Console.WriteLine("Boards recorded: " + game.fields.Count);
            Console.WriteLine("Winner: bot " + game.win);
            File.WriteAllBytes("replay.txt", game.CreateGameStream().ToArray());
            Console.WriteLine("Replay written to replay.txt");
        }
    }
}
