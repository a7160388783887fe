/*
 * Runs a full match between two bots on a 50×50 Field; the constructor blocks until the game is
 * decided. A worker thread loops over turns, records a snapshot, asks the bot whose turn it is for
 * commands, and applies them. A one-second timer counts down a shared deadline. If the awaited bot
 * overruns, the timer aborts the worker, swaps that bot for StayBot and restarts createGame. The
 * restart continues from the current field and turn. CreateGameStream turns the recorded snapshots
 * into text.
 */
using System.Collections.Generic;
using GridClient;
using System.Timers;
using System.IO;

namespace GridClient {
    public class Game {
        private GridBot.Bot firstBot;
        private GridBot.Bot secondBot;

        public List<short[,]> fields;
        private Field currentField;

        private int timeToEnd = 6;
        private int botWait = 1;
        private int turn = 1;

        public int win = -1;

        public Game(GridBot.Bot bot1, GridBot.Bot bot2) {
            firstBot = bot1;
            secondBot = bot2;
            fields = new List<short[,]>();
            botWait = 1;
            currentField = new Field(50, turn);
            System.Threading.Thread t = new System.Threading.Thread(() => {
                createGame();
            }, 100);
            t.Start();

            // timeToEnd is reset to 6 after each bot answers, so a bot that is still running after
            // about six ticks is replaced. botWait tells the timer which bot is being waited on.
            System.Timers.Timer timerToEnd = new System.Timers.Timer(1000);
            timerToEnd.Elapsed += new ElapsedEventHandler((sender, e) => {
                timeToEnd--;
                if (timeToEnd <= 0) {
                    if (botWait == 1) {
                        t.Abort();
                        firstBot = new GridBot.StayBot();
                        t = new System.Threading.Thread(() => {
                            createGame();
                        });
                        t.Start();
                    }
                    else if (botWait == 2) {
                        t.Abort();
                        secondBot = new GridBot.StayBot();
                        t = new System.Threading.Thread(() => {
                            createGame();
                        });
                        t.Start();
                    }
                }
            });
            timerToEnd.Start();
            // Polls every second until createGame sets win.
            while (win == -1) {
                System.Threading.Thread.Sleep(1000);
            }
            timerToEnd.Stop();
            t.Abort();
        }
        private void createGame() {
            while (!currentField.IsEnd() && turn <= 2000) {
                // The snapshot is the state before this turn's moves, so the state after the final
                // move is never added.
                fields.Add(Field.GetValues(currentField));
                List<MovementCommand> movementCommands = new List<MovementCommand>();
                currentField.turn = turn;
                if (turn % 2 == 1) {
                    try {
                        // Bots receive a copy, so changes they make to the field do not reach
                        // currentField.
                        firstBot.getNextCommands(movementCommands, currentField.GetCopy(turn));
                    } catch {
                        // A bot that throws is replaced with StayBot for the rest of the game.
                        // Commands it added before throwing stay in the list.
                        firstBot = new GridBot.StayBot();
                        firstBot.getNextCommands(movementCommands, currentField.GetCopy(turn));
                    }
                    botWait = 2;
                    timeToEnd = 6;
                } else {
                    try {
                        secondBot.getNextCommands(movementCommands, currentField.GetCopy(turn));
                    } catch {
                        secondBot = new GridBot.StayBot();
                        secondBot.getNextCommands(movementCommands, currentField.GetCopy(turn));
                    }
                    botWait = 1;
                    timeToEnd = 6;
                }
                // turn % 2 gives player 1 (positive cells) on odd turns and player 0 (negative
                // cells) on even turns, matching NextTurn.
                currentField = currentField.NextTurn(movementCommands, turn % 2, turn);
                turn++;
            }
            WhoWin(currentField);
        }
        internal void WhoWin(Field f) {
            win = f.whoWin();
        }
        /// <summary>
        /// Each snapshot row is written as values joined by '|' and ending with "\n", and each
        /// snapshot is followed by ";\n". For example, a 2×2 grid [[1,0],[0,-1]] becomes
        /// "1|0\n0|-1\n;\n".
        /// </summary>
        public MemoryStream CreateGameStream() {
            MemoryStream ms = new MemoryStream();
            using (StreamWriter sw = new StreamWriter(ms)) {
                foreach (short[,] field in fields) {
                    for (int i = 0; i < field.GetLength(0); i++) {
                        sw.Write(field[i, 0]);
                        for(int j = 1; j < field.GetLength(1); j++) {
                            sw.Write("|" + field[i, j]);
                        }
                        sw.Write("\n");
                    }
                    sw.Write(";\n");
                }
                sw.Close();
            }
            // Closing the writer also closes ms, so its bytes are copied into a fresh open stream.
            return new MemoryStream(ms.ToArray());
        }
    }
}
