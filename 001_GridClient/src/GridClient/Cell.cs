/*
 * One board square with its coordinate, its owning field and a signed value; the sign marks the
 * side holding it and Population gives its size.
 */
using System;
using System.Drawing;

namespace GridClient
{
    public class Cell
    {
        internal Point coordinate;
        internal Field field;
        /// <summary>
        /// Positive for the odd-turn side, negative for the even-turn side, zero when empty.
        /// </summary>
        internal int value = 0;

        internal Cell(Point coordinate, Field field)
        {
            this.coordinate = coordinate;
            this.field = field;
        }
        internal Cell(Point coordinate, Field field, int value)
        {
            this.coordinate = coordinate;
            this.field = field;
            this.value = value;
        }
 

        public int Population
        {
            get
            {
                return Math.Abs(value);
            }
        }

        public Point Coordinate
        {
            get
            {
                return coordinate;
            }
        }
    }
}
