/*
 * Keeps a square grid of cells whose signed value is both owner and strength: positive values are
 * the first side, negative the second, zero is empty. The constructor seeds one +100 and one -100
 * cell at random. NextTurn copies the grid, applies move commands, then runs TurnChange to grow or
 * shrink every cell and stamps the new turn. The parity of turn decides which sign counts as
 * "mine" in BelongToMe, GetMyCells and GetMyPopulation. Neighbour lookups wrap around the edges,
 * so the grid behaves as a torus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace GridClient
{
    /// <summary>
    /// Игровое поле, состоит из клеток
    /// </summary>
    public class Field
    {
        /// <summary>
        /// Массив клеток
        /// </summary>
        private Cell[,] cells;
        /// <summary>
        /// Размер поля 
        /// </summary>
        internal int size;
        /// <summary>
        /// Текущий ход игрока
        /// </summary>
        internal int turn;
        /// <summary>
        /// Создание игрового поля заданного размера
        /// </summary>
        /// <param name="size"></param>
        public Field(int size, int turn) {
            this.turn = turn;
            this.size = size;
            cells = new Cell[size, size];
            for (int x = 0; x < size; x++) {
                for (int y = 0; y < size; y++) {
                    cells[x, y] = new Cell(new Point(x, y), this);
                }
            }
            // The two seeds get different columns and different rows, so they never share a cell.
            // These re-roll loops only finish when size is at least 2.
            Random r = new Random();
            int firstx = r.Next(0, size);
            int secondx = r.Next(0, size);
            int firsty = r.Next(0, size);
            int secondy = r.Next(0, size);
            while (secondx == firstx) {
                secondx = r.Next(0, size);
            }
            while (secondy == firsty) {
                secondy = r.Next(0, size);
            }
            cells[firstx, firsty] = new Cell(new Point(firstx, firsty), this, 100);
            cells[secondx, secondy] = new Cell(new Point(secondx, secondy), this, -100);
        }

        /// <summary>
        /// The constructor places its own random seeds, but the loop overwrites every cell with the
        /// source values. Each new Cell points back at the copy, so later lookups through
        /// cell.field stay inside the copy.
        /// </summary>
        internal Field GetCopy() {
            Field copy = new Field(size, turn);
            for (int x = 0; x < size; x++) {
                for (int y = 0; y < size; y++) {
                    copy.cells[x, y] = new Cell(new Point(x, y), copy, cells[x, y].value);
                }
            }
            return copy;
        }
        internal Field GetCopy(int turn) {
            Field copy = new Field(size, turn);
            for (int x = 0; x < size; x++) {
                for (int y = 0; y < size; y++) {
                    copy.cells[x, y] = new Cell(new Point(x, y), copy, cells[x, y].value);
                }
            }
            return copy;
        }
        /// <summary>
        /// Flattens the strengths into a short array that Game stores each turn. Convert.ToInt16
        /// throws if a value lies outside the short range.
        /// </summary>
        internal static short[,] GetValues(Field field) {
            short[,] r = new short[field.size, field.size];
            for (int x = 0; x < field.size; x++) {
                for (int y = 0; y < field.size; y++) {
                    r[x, y] = Convert.ToInt16(field.cells[x, y].value);
                }
            }
            return r;
        }

        /// <summary>
        /// The game ends once either side's total strength is 4 or less. For example, totals of 5
        /// and 4 end it.
        /// </summary>
        internal bool IsEnd() {
            int p1 = 0, p2 = 0;
            foreach (Cell c in cells) {
                if (c.value > 0) p1 += Math.Abs(c.value);
                if (c.value < 0) p2 += Math.Abs(c.value);
            }
            return !(p1 > 4 && p2 > 4);
        }
        /// <summary>
        /// Returns 1 only if the positive total is strictly larger, so a tie goes to side 2.
        /// </summary>
        internal int whoWin() {
            int p1 = 0, p2 = 0;
            foreach (Cell c in cells) {
                if (c.value > 0) p1 += c.value;
                if (c.value < 0) p2 += Math.Abs(c.value);
            }
            return p2 >= p1 ? 2 : 1;
        }
        /// <summary>
        /// Each command must be spendable from this field's cell, which is also reduced, so several
        /// commands from one cell cannot together spend more than it held. The target is looked up
        /// from the copy's cell. Adding to it cancels enemy strength: a target of -30 that receives
        /// 50 from player 1 becomes +20. Player 1 moves only positive cells and player 0 only
        /// negative ones. Commands with count 0 or less are skipped.
        /// </summary>
        internal Field NextTurn(List<MovementCommand> movementCommands, int player, int turn) {
            Field copy = this.GetCopy();
            foreach (MovementCommand command in movementCommands) {
                if (command.count <= 0) continue;
                Cell fromCopy = copy.cells[command.From.X, command.From.Y];
                Cell from = cells[command.From.X, command.From.Y];
                Cell to = GetCellByDirection(fromCopy, command.MoveDirection);
                if (player == 1) {
                    if (from.value < command.count) continue;
                    if (from.value <= 0) continue;
                    fromCopy.value -= command.count;
                    from.value -= command.count;
                    to.value += command.count;
                }
                if (player == 0) {
                    if (Math.Abs(from.value) < command.count) continue;
                    if (from.value >= 0) continue;
                    fromCopy.value += command.count;
                    from.value += command.count;
                    to.value -= command.count;
                }
            }
            TurnChange(copy);
            copy.turn = turn;
            return copy;
        }
        /// <summary>
        /// Cells with population up to 100 grow by 10% with Math.Round, for example 50 becomes 55
        /// and 0 stays 0. Larger cells grow by a factor of 1.1 - 0.08*pop/900, which shrinks as pop
        /// rises. For pop 200 that is 1.0822, so 200 becomes 216. For pop 1000 it gives 1011, which
        /// is then clamped to 1000.
        /// </summary>
        internal void TurnChange(Field field) {
            foreach (Cell cell in field.cells) {
                if (cell.Population <= 100) {
                    cell.value = (int)Math.Round(cell.value * 1.1);
                    continue;
                }
                if (cell.Population > 100) {
                    cell.value = (int)Math.Round(cell.value * (-(0.08 * cell.Population / 900) + 1.1));
                }
                if (cell.value > 1000)
                    cell.value = 1000;
                if (cell.value < -1000)
                    cell.value = -1000;
            }
        }

        /// <summary>
        /// Получить ссылку на клетку соседнюю с данной в выбранном направлении
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Cell GetCellByDirection(Cell cell, MovementCommand.Direction direction) {
            // Adding size before % size turns -1 into size-1, so with size 50 a move Left from
            // (0,3) lands on (49,3). The six directions change only X, only Y, or both by the same
            // amount, so each cell has six neighbours. An unknown direction returns null.
            switch (direction) {
                case MovementCommand.Direction.Left:
                    return cell.field.cells[(cell.coordinate.X - 1 + size) % size, cell.coordinate.Y];
                case MovementCommand.Direction.Right:
                    return cell.field.cells[(cell.coordinate.X + 1 + size) % size, cell.coordinate.Y];
                case MovementCommand.Direction.UpLeft:
                    return cell.field.cells[(cell.coordinate.X - 1 + size) % size, (cell.coordinate.Y - 1 + size) % size];
                case MovementCommand.Direction.UpRight:
                    return cell.field.cells[(cell.coordinate.X), (cell.coordinate.Y - 1 + size) % size];
                case MovementCommand.Direction.DownLeft:
                    return cell.field.cells[(cell.coordinate.X), (cell.coordinate.Y + 1 + size) % size];
                case MovementCommand.Direction.DownRight:
                    return cell.field.cells[(cell.coordinate.X + 1 + size) % size, (cell.coordinate.Y + 1 + size) % size];
                default:
                    return null;
            }
        }
        /// <summary>
        /// Adding size once keeps negative offsets valid only while dist is no greater than size
        /// minus the coordinate's distance below zero, so dist should not exceed size.
        /// </summary>
        public Cell GetCellByDirection(Cell cell, MovementCommand.Direction direction, int dist) {
            switch (direction) {
                case MovementCommand.Direction.Left:
                    return cell.field.cells[(cell.coordinate.X - dist + size) % size, cell.coordinate.Y];
                case MovementCommand.Direction.Right:
                    return cell.field.cells[(cell.coordinate.X + dist + size) % size, cell.coordinate.Y];
                case MovementCommand.Direction.UpLeft:
                    return cell.field.cells[(cell.coordinate.X - dist + size) % size, (cell.coordinate.Y - dist + size) % size];
                case MovementCommand.Direction.UpRight:
                    return cell.field.cells[(cell.coordinate.X), (cell.coordinate.Y - dist + size) % size];
                case MovementCommand.Direction.DownLeft:
                    return cell.field.cells[(cell.coordinate.X), (cell.coordinate.Y + dist + size) % size];
                case MovementCommand.Direction.DownRight:
                    return cell.field.cells[(cell.coordinate.X + dist + size) % size, (cell.coordinate.Y + dist + size) % size];
                default:
                    return null;
            }
        }
        /// <summary>
        /// In C#, a negative turn gives a remainder of -1, which reaches the throw.
        /// </summary>
        public bool BelongToMe(Cell cell) {
            if (turn % 2 == 1)
                return (cell.value > 0);
            else if (turn % 2 == 0)
                return (cell.value < 0);
            else
                throw new Exception("turn % 2 != 1|0 я не понимаю как");
        }
        /// <summary>
        /// Uses the same parity rule as BelongToMe; empty cells (value 0) belong to neither side.
        /// </summary>
        public List<Cell> GetMyCells() {
            List<Cell> mycells = new List<Cell>();
            foreach (Cell cell in cells) {
                if ((turn % 2 == 1 && cell.value > 0) || (turn % 2 == 0 && cell.value < 0))
                    mycells.Add(cell);
            }
            return mycells;
        }
        /// <summary>
        /// Returns 0 for empty cells and for cells of the other side.
        /// </summary>
        public int GetMyPopulation(Cell cell) {
            if (turn % 2 == 1) {
                if (cell.value > 0)
                    return Math.Abs(cell.value);
            }
            if (turn % 2 == 0) {
                if (cell.value < 0)
                    return Math.Abs(cell.value);
            }
            return 0;
        }
        public Cell GetCellByCoordinate(Point coordinate) {
            return GetCellByCoordinate(coordinate.X, coordinate.Y);
        }
        /// <summary>
        /// Does not wrap; indexes outside 0..size-1 throw.
        /// </summary>
        public Cell GetCellByCoordinate(int x, int y) {
            return cells[x, y];
        }
    }
}
