using Client.Core;

namespace Client.CoreLoop
{
    /// <summary>
    /// Интерфейс состояния <see cref="CoreLoop" />
    /// </summary>
    public interface ICoreLoopState
    {
        /// <summary>
        /// Обновление состояния раз в кадр.
        /// </summary>
        /// <param name="deltaTime">Время в секундах, прошедших с момента последнего кадра.</param>
        void Update(float deltaTime);

        /// <summary>
        /// Обновление состояния с фиксированным временем обновления.
        /// Данный метод вызывается только при наличии для него определения.
        /// </summary>
        /// <param name="fixedDeltaTime">Время в секундах, прошедших с момента последнего кадра.</param>
        void FixedUpdate(float fixedDeltaTime);

        /// <summary>
        /// Нажата кнопка возврата назад.
        /// </summary>
        void HandleBackAction();
    }
}
