using static Log;
using System.Text;
using UnityEngine;

namespace Common
{
    namespace LogConsumers
    {
        /// <summary>
        /// A log consumer that prints log text to the Unity Logger.
        /// </summary>
        public class UnityLogConsumer : ILogConsumer
        {
            /// <summary>
            /// Gets whether or not this log consumer is optional.
            /// </summary>
            public bool IsOptional { get { return false; } }

            /// <summary>
            /// Logs a message, along with an associated callstack.
            /// </summary>
            /// <param name="text">The message text.</param>
            /// <param name="severity">The message severity.</param>
            /// <param name="stack">The stack trace.</param>
            public void Message(string text, Severity severity, string[] stack)
            {
                if (stack.Length > 0)
                {
                    mStringBuilder.AppendLine(text);
                    for (int i = 0; i < stack.Length; i++)
                    {
                        mStringBuilder.AppendLine(stack[i]);
                    }

                    text = mStringBuilder.ToString();
                    mStringBuilder.Length = 0;
                }

                switch (severity)
                {
                    case Severity.Error:
                        Debug.LogError(text);
                        break;
                    case Severity.Warning:
                        Debug.LogWarning(text);
                        break;
                    case Severity.Info:
                        Debug.Log(text);
                        break;
                    case Severity.Debug:
                        Debug.Log(text);
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Increments the reference count.
            /// </summary>
            void ILogConsumer.AddRef() { }

            /// <summary>
            /// Decrements the reference count.
            /// </summary>
            void ILogConsumer.Release() { }

            /// <summary>
            /// A cached string builder for formatting log messages.
            /// </summary>
            private readonly StringBuilder mStringBuilder = new StringBuilder();
        }
    }
}
