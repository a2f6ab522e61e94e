using UnityEngine;

namespace Client.Control
{
    /// <summary>
    /// Simple gesture recognizer handler.
    /// </summary>
    public interface ISingleFingerGestureRecognizerHandler
    {
        /// <summary>
        /// Tap gesture occured.
        /// </summary>
        /// <param name="recognizer">Recognizer instance.</param>
        /// <param name="pos">Tap position.</param>
        void OnTap(SingleFingerGestureRecognizer recognizer, Vector2 pos);

        /// <summary>
        /// Hold gesture occured.
        /// </summary>
        /// <param name="recognizer">Recognizer instance.</param>
        /// <param name="pos">The touch current position</param>
        void OnHoldBegan(SingleFingerGestureRecognizer recognizer, Vector2 pos);

        /// <summary>
        /// Hold gesture update occured
        /// </summary>
        /// <param name="recognizer">Recognizer instance.</param>
        /// <param name="pos">The touch current position</param>
        void OnHoldUpdate(SingleFingerGestureRecognizer recognizer, Vector2 pos);

        /// <summary>
        /// Hold gesture occured.
        /// </summary>
        /// <param name="recognizer">Recognizer instance.</param>
        /// <param name="pos">The touch current position</param>
        void OnHoldEnded(SingleFingerGestureRecognizer recognizer, Vector2 pos);

        /// <summary>
        /// Pan gesture began
        /// </summary>
        void OnPanBegan(SingleFingerGestureRecognizer recognizer, Vector2 pos);

        /// <summary>
        /// Pan gesture update
        /// </summary>
        /// <param name="recognizer"></param>
        /// <param name="pos">The touch current position</param>
        void OnPanUpdate(SingleFingerGestureRecognizer recognizer, Vector2 pos);

        /// <summary>
        /// Pan gesture ended
        /// </summary>
        /// <param name="recognizer"></param>
        /// <param name="pos">The touch current position</param>
        void OnPanEnded(SingleFingerGestureRecognizer recognizer, Vector2 pos);
    }
}
