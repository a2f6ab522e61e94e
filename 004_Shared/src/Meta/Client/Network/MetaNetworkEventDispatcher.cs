/*
 * Dispatches meta-server responses and serializes queries so that only one query is in flight at a
 * time. AddResponse buffers incoming responses, and service handles them. Each response is routed
 * to the global handler for its command and then matched against the head of the outgoing queue by
 * command, subcommand and request id. A matched or timed-out head is removed, its ClientMessage
 * receives the result, and the next message is sent. A send timestamp is armed after each send and
 * stamped on the next service pass; it drives a forced progress display after 3 seconds and the
 * per-message timeout. A no-op implementation of the same interfaces is also provided.
 */
using Client;
using Client.Network;
using MetaGame;
using Shared.BinarySerializer;
using Shared.Protocol;
using System;
using System.Collections.Generic;
using Utils;

namespace Meta.Client.Network
{
    /// <summary>
    /// Dummy realization
    /// </summary>
    internal class DummyMetaNetworkEventDispatcher : IMetaCommandDispatcher, ICommandHandler
    {
        public DummyMetaNetworkEventDispatcher()
        {
        }

        void ICommandHandler.RegisterGlobalHandler(MetaCommand command, AbstractHandler handler)
        {
        }

        bool ICommandHandler.RegisterLocalCommandHandler(MetaCommand command, byte subCommand, INetworkResponseListener owner, AbstractHandler.responseResultHandlerDelegate handler)
        {
            // Registration always fails in this stub, and every other member does nothing.
            return false;
        }

        void ICommandHandler.RemoveLocalCommandHandlers(INetworkResponseListener owner, MetaCommand command, int subCommand)
        {
        }

        void ICommandHandler.StopHandlers()
        {
        }

        public void AddResponse(MetaMessageResponse wrapper)
        {
        }

        public void Clear()
        {
        }

        public void PushMessage(ClientMessage msg)
        {
        }
    }

    /// <summary>
    /// Обработчик сообщений сервера
    /// </summary>
    public class MetaNetworkEventDispatcher : IMetaCommandDispatcher, ICommandHandler
    {
        /// <summary>
        /// Ответы сервера, ожидающие обработки
        /// </summary>
        private List<MetaMessageResponse> mIncomingResponses = new List<MetaMessageResponse>(32);

        /// <summary>
        /// Очередь отправнных сообщений, которые ожидают ответа
        /// </summary>
        private List<ClientMessage> mMessageQuery = new List<ClientMessage>(32);

        /// <summary>
        /// Обработчики команд
        /// </summary>
        private Dictionary<MetaCommand, AbstractHandler> mEventHandlers = new Dictionary<MetaCommand, AbstractHandler>();

        /// <summary>
        /// Время отправки комманды
        /// </summary>
        private long mSendTime = -1;

        /// <summary>
        /// Праинудительно показать прогресс
        /// </summary>
        private int mForceWaitTimeout = 3000;

        public MetaNetworkEventDispatcher(IMetaNetwork network, IResponseWaiter responseWaiter)
        {
            Network = network;
            ResponseWaiter = responseWaiter;
            StartWaitSendedQuery();
        }

        /// <summary>
        /// Регистрация глобальной обработки комманды
        /// <see cref="ICommandHandler.RegisterGlobalHandler"/>
        /// </summary>
        void ICommandHandler.RegisterGlobalHandler(MetaCommand command, AbstractHandler handler)
        {
            // Only one global handler is allowed per command. A second registration for the same
            // command is refused and logged, and the first one stays.
            if (command == MetaCommand.Undefined)
            {
                Log.e("Network event handler command is undefined");
                return;
            }
            if (mEventHandlers.ContainsKey(command))
            {
                Log.e("Network event handler '{0}' already exists", command);
                return;
            }
            mEventHandlers.Add(command, handler);
        }

        /// <summary>
        /// Остановка всех обработчиком команд
        /// <see cref="ICommandHandler.StopHandlers()"/>
        /// </summary>
        void ICommandHandler.StopHandlers()
        {
            foreach (var item in mEventHandlers)
            {
                // Stops each registered handler, but the handlers stay registered.
                item.Value.Stop();
            }
        }

        /// <summary>
        /// Удалить обработчики для указанного обработчика
        /// <see cref="ICommandHandler.RemoveLocalCommandHandlers"/>
        /// </summary>
        void ICommandHandler.RemoveLocalCommandHandlers(INetworkResponseListener owner, MetaCommand command, int subCommand)
        {
            foreach (var item in mEventHandlers)
            {
                // Undefined acts as a wildcard over all commands, and null handlers are skipped.
                if (command == MetaCommand.Undefined || item.Key == command)
                {
                    if (item.Value != null)
                    {
                        item.Value.RemoveLocalCommandHandler(owner, subCommand);
                    }
                }
            }

            // Queued messages matching the owner lose their callbacks but stay in the queue, so
            // they are still sent and still take their turn.
            foreach (var item in mMessageQuery)
            {
                if (item.IsValidListener(owner, command, subCommand))
                {
                    item.Clear();
                }
            }
        }

        /// <summary>
        /// Регистрация обработчика ответа на комманду
        /// <see cref="ICommandHandler.RegisterLocalCommandHandler"/>
        /// </summary>
        bool ICommandHandler.RegisterLocalCommandHandler(MetaCommand command, byte subCommand, INetworkResponseListener owner, AbstractHandler.responseResultHandlerDelegate handler)
        {
            if (command == MetaCommand.Undefined)
            {
                Log.e("Network event handler command is undefined");
                return false;
            }

            // Local callbacks hang off a global handler, so the command's global handler must be
            // registered first. Otherwise false is returned.
            var target = GetHandler(command);
            if (target == null)
            {
                Log.e("Command handler {0} not found", command);
                return false;
            }

            if (!target.RegisterLocalCommandHandler(subCommand, owner, handler))
            {
                Log.e("Can not register subcommand handler {0}.{1}", command, MetaNetwork.GetSubCommandName(command, subCommand));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Сетевой анализатор комманд
        /// </summary>
        protected IMetaNetwork Network
        { get; private set; }

        /// <summary>
        /// Обработчик таймаутов сервера
        /// </summary>
        protected IResponseWaiter ResponseWaiter
        { get; private set; }

        /// <summary>
        /// Начать ждать состояние - сообщение отправлено
        /// Only for MetaNetwork
        /// </summary>
        public void StartWaitSendedQuery()
        {
            // 0 means armed but not yet stamped: ProcessSendedQueryTimeouts replaces it with the
            // current time on its next run. -1, set by StopWaitSendedQuery, means not waiting.
            mSendTime = 0;
        }

        /// <summary>
        /// Остановить ждать состояние - сообщение отправлено
        /// Only for MetaNetwork
        /// </summary>
        public void StopWaitSendedQuery()
        {
            mSendTime = -1;
        }

        /// <summary>
        /// Статус ждем отправки соответствиного сообщения
        /// Only for MetaNetwork
        /// </summary>
        public bool WaitingSendedQuery
        {
            get
            {
                return mSendTime >= 0;
            }
        }

        private int ToMillisecons(long ticks)
        {
            // For example, 30000000 ticks is 3000 ms.
            return (int)(ticks / TimeSpan.TicksPerMillisecond);
        }

        /// <summary>
        /// Обработчик комманды
        /// </summary>
        public AbstractHandler GetHandler(MetaCommand command)
        {
            if (command == MetaCommand.Undefined)
            {
                Log.e("Network event handler command is undefined");
                return null;
            }

            AbstractHandler result = null;
            // A missing handler is not logged here, only returned as null.
            if (!mEventHandlers.TryGetValue(command, out result))
            {
                return null;
            }

            return result;
        }
        /// <summary>
        /// Добавить ответ для обработки
        /// </summary>
        public void AddResponse(MetaMessageResponse response)
        {
            // Null responses are dropped. Others wait until the next service pass.
            if (response == null)
            {
                return;
            }
            mIncomingResponses.Add(response);
        }

        /// <summary>
        /// Только для мета сервера, отправка очереди
        /// </summary>
        public void PushMessage(ClientMessage msg)
        {
            // The message is appended, and SendNext sends it only if it is now the head. If an
            // earlier head is still waiting, Send returns false and nothing else goes out.
            mMessageQuery.Add(msg);
            SendNext();
        }

        /// <summary>
        /// Only for MetaNetwork
        /// </summary>
        private ClientMessage PopMessage(MetaCommand Command, byte subCommand, int requestId)
        {
            if(mMessageQuery.Count == 0)
            {
                return null;
            }

            var msg = mMessageQuery[0];
            // Only the head can match. A response for any other message, or one nothing asked for,
            // leaves the queue unchanged and returns null.
            if (msg.Command == Command && msg.SubCommand == subCommand && msg.RequestId == requestId)
            {
                mMessageQuery.RemoveAt(0);
                return msg;
            }

            return null;
        }

        /// <summary>
        /// Only for MetaNetwork
        /// </summary>
        private bool SendNext()
        {
            if (mMessageQuery.Count == 0)
            {
                return false;
            }

            var msg = mMessageQuery[0];
            // Send returns false for a head that was already sent or has an undefined command.
            // Such a head stays in place and the timer is not re-armed.
            if (!msg.Send())
            {
                return false;
            }

            // Re-arms the timer for the new head. Its clock starts on the next service pass.
            StartWaitSendedQuery();

            return true;
        }

        /// <summary>
        /// Очистить все ожидания
        /// </summary>
        public void Clear()
        {
            // Callbacks of all queued messages are dropped without being invoked, and then the
            // queue is emptied.
            StopWaitSendedQuery();
            mIncomingResponses.Clear();
            foreach (var item in mMessageQuery)
            {
                item.Clear();
            }
            mMessageQuery.Clear();
        }

        /// <summary>
        /// Обработчик ожиданий
        /// </summary>
        public void service()
        {
            // handle responses
            ProcessIncomingCommands();

            // handle timeout
            ProcessSendedQueryTimeouts();
        }

        /// <summary>
        /// Обработчик таймаутов
        /// </summary>
        private void ProcessSendedQueryTimeouts()
        {
            // With an empty queue the timer is left as it is. A later PushMessage that sends
            // re-arms it.
            if (!WaitingSendedQuery || mMessageQuery.Count == 0)
            {
                return;
            }
            var now = DateTime.Now.Ticks;

            // The first pass after a send stamps the start time, so elapsed time is counted from
            // this service pass rather than from the send itself.
            if (mSendTime == 0)
            {
                mSendTime = now;
            }

            var msg = mMessageQuery[0];
            var ms = ToMillisecons(now - mSendTime);
            // A head queued without progress gets the waiter shown once 3000 ms have passed, using
            // its own timeout. Setting ShowProgress keeps it from being shown a second time.
            if (!msg.ShowProgress && ms >= mForceWaitTimeout)
            {
                msg.ShowProgress = true;
                ResponseWaiter.Show(
                      ResponseWaiter.GetMessageWaiterName(msg.Command, msg.SubCommand, msg.RequestId)
                    , "Waiting for server response"
                    , msg.Timeout
                    , null
                );
            }
            // Example: a 10 second timeout drops the head at 10000 ms, hands it its unanswered
            // state through HandleResponse, and sends the next one.
            if (msg.Timeout > 0 && ms >= (msg.Timeout * 1000))
            {
                // The head is removed before its callback runs, so a callback that pushes a new
                // message finds it at the front of the queue.
                mMessageQuery.RemoveAt(0);
                msg.HandleResponse(msg.ResponseState, null);
                SendNext();
            }
        }

        /// <summary>
        /// Обработчик ответа с сервера
        /// </summary>
        private void ProcessIncomingCommands()
        {
            // Responses are handled in arrival order, and the buffer is emptied after the loop.
            if (mIncomingResponses.Count > 0)
            {
                foreach (var command in mIncomingResponses)
                {
                    HandleCommand(command);
                }
                mIncomingResponses.Clear();
            }
        }

        /// <summary>
        /// Обработчик ответа с сервера
        /// </summary>
        private void HandleCommand(MetaMessageResponse command)
        {
            // The waiter for this command, subcommand and request id is hidden before any handler
            // runs, whether or not a handler exists.
            ResponseWaiter.Hide(ResponseWaiter.GetMessageWaiterName(command.Command, command.SubCommand, command.RequestId));
            // Any state other than Success is routed to HandleFail, along with the same data.
            var isWarning = command.State != Error.Success;
            var handler = GetHandler(command.Command);
            try
            {
                if (handler != null)
                {
                    Log.i("Response from server: {0}.{1}.{2}", command, MetaNetwork.GetSubCommandName(command.Command, command.SubCommand), command.RequestId );
                    if (isWarning)
                    {
                        handler.HandleFail(command.Command, command.SubCommand, command.State, command.Data, command.RequestId);
                    }
                    else
                    {
                        handler.Handle(command.Command, command.SubCommand, command.Data, command.RequestId);
                    }
                }
            }
            catch (Exception e)
            {
                // A throwing handler is logged and does not prevent the queue head from being
                // matched below.
                Log.wtf(string.Format("Exception while handle command {0}", command.Command), e);
            }

            // Matching happens even when no global handler is registered, so the query's own
            // callback still receives the state and data.
            var msg = PopMessage(command.Command, command.SubCommand, command.RequestId);
            if (msg != null)
            {
                msg.HandleResponse(command.State, command.Data);
            }

            // This runs after every response, matched or not. It sends only when the current head
            // has not been sent yet.
            SendNext();
        }
    }
}
