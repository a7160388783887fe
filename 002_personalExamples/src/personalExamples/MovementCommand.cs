using System.Drawing;

namespace GridClient
{
    /// <summary>
    /// Запросы движения клеток.
    /// </summary>
    public class MovementCommand
    {
        /// <summary>
        /// Координата откуда движется клетка
        /// </summary>
        public Point From;
        /// <summary>
        /// Вариант направления.
        /// </summary>
        public enum Direction
        {
            /// <summary>
            /// In Field.GetCellByDirection, Left and Right change x, UpRight and DownLeft only y,
            /// UpLeft and DownRight both; edges wrap.
            /// </summary>
            Left,       //влево
            Right,      //вправо
            UpLeft,     //вперед левее
            UpRight,    //вперед правее
            DownLeft,   //назад левее
            DownRight   //назад правее
        }
        /// <summary>
        /// Направление так как на данный момент клетки могут двигаться только вперё и назад влево и вправо, то псотроено так.
        /// </summary>
        public Direction MoveDirection;
        /// <summary>
        /// количество перемещаемых
        /// </summary>
        public int count;

        /// <summary>
        /// Создание запроса на движение из координат и количество.
        /// </summary>
        /// <param name="xFrom"> х на поле, откуда перемещаем </param>
        /// <param name="yFrom"> у  на поле, откуда перемещаем</param>
        /// <param name="count"> количество отправляемых на перемещение</param>
        public MovementCommand(int xFrom, int yFrom, Direction moveDirection, int count){
            // From is a Point field, so its X and Y can be set in place.
            From.X = xFrom;
            From.Y = yFrom;
            MoveDirection = moveDirection;
            this.count = count;
        }
        /// <summary>
        /// Создание запроса на движение  из координаты и количество.
        /// </summary>
        /// <param name="from"> координата, откуда перемещаем </param>
        /// <param name="count"> количество отправляемых на перемещение</param>
        public MovementCommand(Point from, Direction moveDirection, int count)
        {
            // count must be positive and at most what the source cell holds, or Field.NextTurn
            // skips the command.
            From = from;
            MoveDirection = moveDirection;
            this.count = count;
        }
    }
}
