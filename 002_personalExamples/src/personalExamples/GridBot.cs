using System.Collections.Generic;
using GridClient;

namespace GridBot {
    /// <summary>
    /// Класс, скелет, пример, шаблон бота.
    /// </summary>
    abstract public class Bot {

        //Основной метод. Бот вычисляет и заносит команды передвижения в список запросов
        abstract public void getNextCommands(List<MovementCommand> movementCommands, Field field);
    }

    /// <summary>
    /// Бот, который ничего не делает
    /// </summary>
    class StayBot : Bot {
        /// <summary>
        /// Adds no commands; stands in for a bot that throws or runs out of time.
        /// </summary>
        public override void getNextCommands(List<MovementCommand> movementCommands, Field field) {

        }
    }
}
