/*
 * Plays a whole match inside the constructor on a 50x50 field. The first bot moves on odd turns
 * and the second on even turns, until IsEnd holds or turn 2000 is passed. A short[,] snapshot is
 * stored before each move, and the winner code is stored in win. Each bot call runs on its own
 * thread with a 5-second limit. A bot that throws or times out is replaced by StayBot for the rest
 * of the match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GridBot;
using System.Threading;

namespace GridClient
{
    public class Game
    {
        Bot firstBot;
        Bot secondBot;
        int turn = 1;
        /// <summary>
        /// Snapshots are added before each turn's moves, so the final board is not included.
        /// </summary>
        public List<short[,]> fields;
        public int win;

        public Game(Bot bot1, Bot bot2)
        {
            firstBot = bot1;
            secondBot = bot2;
            fields = new List<short[,]>();
            createGame();
        }

        private void createGame()
        {
            Field field = new Field(50, turn);
            while (!field.IsEnd() && !(turn > 2000))
            {
                fields.Add(Field.GetValues(field));
                List<MovementCommand> movementCommands = new List<MovementCommand>();
                // Keeps the field's parity in step with the side about to move.
                field.turn = turn;
                if (turn % 2 == 1)
                {
                    ThreadStart job = new ThreadStart(() => { 
                        try
                        {
                            // The bot gets a copy, so only commands in the shared list affect the
                            // real field.
                            firstBot.getNextCommands(movementCommands, field.GetCopy(turn));
                        }
                        catch
                        {
                            // Commands the bot added before throwing stay in the list and are
                            // still applied.
                            this.firstBot = new StayBot();
                            this.firstBot.getNextCommands(movementCommands, field.GetCopy(turn));
                        }
                    });
                    Thread thread = new Thread(job);
                    thread.Start();
                    // On timeout, any commands the aborted bot already added also remain.
                    if (!thread.Join(5000))
                    {
                        thread.Abort();
                        this.firstBot = new StayBot();
                        this.firstBot.getNextCommands(movementCommands, field.GetCopy(turn));
                    }
                }
                else
                {
                    ThreadStart job = new ThreadStart(() =>
                    {
                        try
                        {
                            secondBot.getNextCommands(movementCommands, field.GetCopy(turn));
                        }
                        catch
                        {
                            this.secondBot = new StayBot();
                            this.secondBot.getNextCommands(movementCommands, field.GetCopy(turn));
                        }
                    });
                    Thread thread = new Thread(job);
                    thread.Start();
                    if (!thread.Join(5000))
                    {
                        thread.Abort();
                        this.secondBot = new StayBot();
                        this.secondBot.getNextCommands(movementCommands, field.GetCopy(turn));
                    }
                }
                // NextTurn returns a new field and also lowers source cells in the old one.
                field = field.NextTurn(movementCommands, turn % 2, turn);
                turn += 1;
            }
            WhoWin(field);
        }

        internal void WhoWin(Field f)
        {
            win = f.whoWin();
        }
    }
}
