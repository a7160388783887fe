/*
 * Fallback bot that adds no commands, so its side never moves.
 */
using System.Collections.Generic;
using GridClient;

namespace GridBot
{
    class StayBot : Bot
    {
        public override void getNextCommands(List<MovementCommand> movementCommands, Field field)
        {
            
        }
    }
}
