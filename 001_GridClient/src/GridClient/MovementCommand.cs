/*
 * One order to move count troops from the From cell one step in a direction, applied by
 * Field.NextTurn.
 */
using System.Linq;
using System.Drawing;

namespace GridClient
{
    public class MovementCommand
    {
        public Point From;
        public Direction direction;
        public int count;

        public MovementCommand(int xFrom, int yFrom, Direction direction, int count)
        {
            // Point is a struct held in a field, so its X and Y can be set in place.
            From.X = xFrom;
            From.Y = yFrom;
            this.direction = direction;
            this.count = count;
        }

        public MovementCommand(Point from, Direction direction, int count)
        {
            this.From = from;
            this.direction = direction;
            this.count = count;
        }
        /// <summary>
        /// Directions are mapped to board offsets by Field.GetCellByDirection.
        /// </summary>
        public enum Direction
        {
            Left = 0,
            Right = 1,
            UpLeft = 2,
            UpRight = 3,
            DownLeft = 4,
            DownRight = 5
        }

    }
}
