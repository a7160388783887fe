using System;
using System.Drawing;

namespace GridClient
{
    /// <summary>
    /// Клетка, координата, сила. 
    /// </summary>
    public class Cell
    {
        /// <summary>
        /// Координата.
        /// </summary>
        internal Point coordinate;
        /// <summary>
        /// Ссылка на поле, которое содержит клетку.
        /// </summary>
        internal Field field;
        /// <summary>
        /// Сила клетки.
        /// </summary>
        internal int value = 0;

        /// <summary>
        /// Magnitude of value. The sign marks the owner: positive belongs to the odd-turn player,
        /// negative to the even-turn player, zero to nobody.
        /// </summary>
        public int Population {
            get {
                return Math.Abs(value);
            }
        } 
        public Point Coordinate {
            get {
                return coordinate;
            }
        }

        internal Cell(Point coordinate, Field field) {
            this.coordinate = coordinate;
            this.field = field;
        }
        internal Cell(Point coordinate, Field field, int value) {
            this.coordinate = coordinate;
            this.field = field;
            this.value = value;
        }
    }
}
