/*
 * Base for players: each turn, fill the given list with move commands.
 */
using System.Collections.Generic;
using GridClient;

namespace GridBot
{
    public abstract class Bot
    {
        public abstract void getNextCommands(List<MovementCommand> movementCommands, Field field);
    }
}
