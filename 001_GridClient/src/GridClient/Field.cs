/*
 * Holds a square board of signed troop counts whose edges wrap around, and applies one turn of
 * rules to it. The constructor places armies of 100 and -100 on random squares. NextTurn moves
 * troops by command into a copy, then TurnChange grows or shrinks every cell of that copy. IsEnd
 * and whoWin read the two sides' totals. The turn parity decides which sign the BelongToMe,
 * GetMyCells and GetMyPopulation helpers treat as the current side.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GridClient
{
    public class Field
    {
        /// <summary>
        /// Indexed [x, y]; every Cell points back to its Field, and GetCellByDirection depends on
        /// that link.
        /// </summary>
        Cell[,] cells;
        internal int size;
        internal int turn;
        public Field(int size, int turn)
        {
            this.turn = turn;
            this.size = size;
            cells = new Cell[size, size];
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    cells[i, j] = new Cell(new System.Drawing.Point(i, j), this);
                }
            }
            // The two seeds differ in both x and y, so they never share a square; size must be at
            // least 2 or these loops never end.
            Random r = new Random();
            int xposA = r.Next(0, size);
            int xposB = r.Next(0, size);
            int yposA = r.Next(0, size);
            int yposB = r.Next(0, size);
            while (xposB == xposA)
            {
                xposB = r.Next(0, size);
            }
            while (yposB == yposA)
            {
                yposB = r.Next(0, size);
            }
            cells[xposA, yposA] = new Cell(new System.Drawing.Point(xposA, yposA), this, 100);
            cells[xposB, yposB] = new Cell(new System.Drawing.Point(xposB, yposB), this, -100);
        }

        internal Field GetCopy()
        {
            // The constructor seeds random armies, but the loop overwrites every cell, so only the
            // copied values remain and each new Cell links to the copy.
            Field results = new Field(size, turn);
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    results.cells[i, j] = new Cell(new System.Drawing.Point(i, j), results, cells[i, j].value);
                }
            }
            return results;
        }

        internal Field GetCopy(int turn)
        {
            // Same as GetCopy but with a given turn, so a bot's copy has the parity of its own
            // side.
            Field results = new Field(size, turn);
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    results.cells[i, j] = new Cell(new System.Drawing.Point(i, j), results, cells[i, j].value);
                }
            }
            return results;
        }

        internal static short[,] GetValues(Field field)
        {
            short[,] result = new short[field.size, field.size];
            for (int i = 0; i < field.size; i++)
            {
                for (int j = 0; j < field.size; j++)
                {
                    // Convert.ToInt16 throws on any value outside the short range.
                    result[i, j] = Convert.ToInt16(field.cells[i, j].value);
                }
            }
            return result;
        }

        internal bool IsEnd()
        {
            int countplus = 0, countminus = 0;
            foreach (Cell cell in cells)
            {
                if (cell.value > 0) countplus += Math.Abs(cell.value);
                if (cell.value < 0) countminus += Math.Abs(cell.value);
            }

            // The game ends once either side's total troops fall to 4 or fewer.
            return (countminus <= 4) || (countplus <= 4);
        }

        internal int whoWin()
        {
            int countplus = 0, countminus = 0;
            foreach (Cell cell in cells)
            {
                if (cell.value > 0) countplus += cell.value;
                if (cell.value < 0) countminus += Math.Abs(cell.value);
            }
            // Returns 2 (negative, even-turn side) when its total is at least the positive total,
            // so a tie goes to 2; otherwise 1.
            return (countminus >= countplus) ? 2 : 1;
        }
        internal Field NextTurn(List<MovementCommand> movementCommands, int player, int turn)
        {
            Field copy = GetCopy();
            // A degree of 1 runs the commands one at a time, so shared cells are never updated at
            // the same moment.
            Parallel.ForEach(movementCommands, new ParallelOptions { MaxDegreeOfParallelism = 1 }, movementCommand =>
            {
                if (movementCommand.count <= 0) return;
                // From must lie inside the board or indexing throws.
                Cell fromCopy = copy.cells[movementCommand.From.X, movementCommand.From.Y];
                // Checks read the original field, which is also decremented, so commands from one
                // cell can't spend more than it started with, and troops arriving this turn
                // (written only to the copy) can't move again.
                Cell from = this.cells[movementCommand.From.X, movementCommand.From.Y];
                // The target is looked up from the copy's cell, so arrivals land in the copy;
                // entering an enemy cell adds signed counts, e.g. 30 into -50 leaves -20.
                Cell to = this.GetCellByDirection(fromCopy, movementCommand.direction);
                // Game passes turn % 2, so 1 is the odd-turn positive side and 0 the even-turn
                // negative side.
                if (player == 1)
                {
                    // The cell must hold the player's sign and at least count troops, otherwise
                    // the command is skipped.
                    if (from.value < movementCommand.count) return;
                    if (from.value <= 0) return;
                    fromCopy.value -= movementCommand.count;
                    from.value -= movementCommand.count;
                    to.value += movementCommand.count;
                }
                if (player == 0)
                {
                    if (Math.Abs(from.value) < movementCommand.count) return;
                    if (from.value >= 0) return;
                    fromCopy.value += movementCommand.count;
                    from.value += movementCommand.count;
                    to.value -= movementCommand.count;
                }
            });
            TurnChange(copy);
            copy.turn = turn;
            return copy;
        }

        /// <summary>
        /// Acts only on the argument, not on this field.
        /// </summary>
        internal void TurnChange(Field field)
        {
            foreach (Cell cell in field.cells)
            {
                if (cell.Population <= 100)
                {
                    // Cells of 100 or fewer grow by 10% and are rounded, e.g. 50 becomes 55; zero
                    // stays zero.
                    cell.value = (int)Math.Round(cell.value * 1.1);
                }
                else
                {
                    if (cell.Population > 100)
                    {
                        // Growth slows as the cell fills: at 450 the factor is 1.1 - 0.04 = 1.06,
                        // giving 477; at 1000 it is about 1.011, and the result is clamped to
                        // 1000.
                        cell.value = (int)Math.Round(cell.value * (-0.08 * cell.Population / (900.0) + 1.1));
                    }
                    if (cell.value > 1000)
                    {
                        cell.value = 1000;
                    }
                    if (cell.value < -1000)
                    {
                        cell.value = -1000;
                    }
                }
            }
        }

        public Cell GetCellByDirection(Cell cell, MovementCommand.Direction direction)
        {
            // Six neighbours: UpRight and DownLeft change only Y, UpLeft and DownRight change both
            // coordinates together; adding size before % keeps the -1 step non-negative, so the
            // edges wrap.
            switch (direction)
            {
                case MovementCommand.Direction.Left:
                    // The lookup uses cell.field, not this, so the result comes from the same
                    // field as the given cell.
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
                // Any value outside the six directions yields null.
                default:
                    return null;
            }
        }

        public Cell GetCellByDirection(Cell cell, MovementCommand.Direction direction, int dist)
        {
            // Same mapping as above but dist steps away; dist must not exceed size, or the sum can
            // stay negative and the index goes out of range.
            switch (direction)
            {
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
       
        public bool BelongToMe(Cell cell)
        {
            // On an odd turn positive cells are the current side's, on an even turn negative ones;
            // a negative odd turn gives -1 from %, which reaches the throw.
            if (this.turn % 2 == 1) return cell.value > 0;
            else if (this.turn % 2 == 0) return cell.value < 0;
            else throw new Exception("turn % 2 != 1|0 я не понимаю как");
        }

        public List<Cell> GetMyCells()
        {
            List<Cell> myCells = new List<Cell>();
            foreach (Cell cell in cells)
            {
                // Empty cells are never included; cells come in array order, x outer and y inner.
                if ((turn % 2 == 1 && cell.value > 0) || (turn % 2 == 0 && cell.value < 0)) myCells.Add(cell);
            }
            return myCells;
        }

        public int GetMyPopulation(Cell cell)
        {
            // Returns the cell's size if it belongs to the current side, else 0.
            if (turn % 2 == 1)
            {
                if (cell.value > 0) return Math.Abs(cell.value);
            }
            if (turn % 2 == 0)
            {
                if (cell.value < 0) return Math.Abs(cell.value);
            }
            return 0;
        }
    }
}
