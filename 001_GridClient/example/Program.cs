/*
 * Runs one match between two sample bots, then prints how many boards the match recorded and which
 * bot won. The Game constructor plays the whole match, so its results can be read straight after
 * it. SpreadBot pushes half of each large cell into a neighbour it does not own. MarchBot moves
 * every one of its cells right by its whole population each turn.
 */
using System;
using System.Collections.Generic;
using GridClient;

namespace GridClient.Example
{
    /// <summary>Sends half of every cell over 10 to the first neighbour that is not its own.</summary>
    class SpreadBot : GridBot.Bot
    {
        public override void getNextCommands(List<MovementCommand> movementCommands, Field field)
        {
            foreach (Cell cell in field.GetMyCells())
            {
                if (cell.Population <= 10) continue;
                // Directions are tried in enum order, and the first neighbour the bot does not own
                // gets half the cell, rounded down: a cell of 11 sends 5. A cell ringed by its own
                // cells sends nothing.
                foreach (MovementCommand.Direction direction in Enum.GetValues(typeof(MovementCommand.Direction)))
                {
                    if (field.BelongToMe(field.GetCellByDirection(cell, direction))) continue;
                    movementCommands.Add(new MovementCommand(cell.Coordinate, direction, cell.Population / 2));
                    break;
                }
            }
        }
    }

    /// <summary>Keeps one stack and marches it to the right, a cell a turn.</summary>
    class MarchBot : GridBot.Bot
    {
        public override void getNextCommands(List<MovementCommand> movementCommands, Field field)
        {
            foreach (Cell cell in field.GetMyCells())
            {
                movementCommands.Add(new MovementCommand(cell.Coordinate.X, cell.Coordinate.Y, MovementCommand.Direction.Right, cell.Population));
            }
        }
    }

    class Program
    {
        static void Main()
        {
            Game game = new Game(new SpreadBot(), new MarchBot());
            Console.WriteLine("Boards recorded: " + game.fields.Count);
            Console.WriteLine("Winner: bot " + game.win);
        }
    }
}
