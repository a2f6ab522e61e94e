/*
 * Dispatches responses for one meta command to handlers keyed by subcommand. A subclass registers
 * at most one success and one fail handler per subcommand, and other objects register local
 * handlers per subcommand and owner, at most one per owner. Handle and HandleFail call the
 * subclass handler first and then every local handler, and return true if anything ran. While
 * local handlers for a subcommand are running, mHandlingSubCommand names it, and register or
 * remove calls for that subcommand are queued. They are applied after the loop, removals before
 * additions, so the list being enumerated is never changed mid-loop.
 */
using System.Collections.Generic;
using MetaGame;
using Shared.BinarySerializer;

namespace Meta.Client.Network
{
    public abstract class AbstractHandler
    {
        private Dictionary<int, successHandlerDelegate> mSuccessHandlers;
        private Dictionary<int, failHandlerDelegate> mFailHandlers;

        /// <summary>
        /// Holds one OverridedHandlers entry per owner for each subcommand, called in the order
        /// added.
        /// </summary>
        private Dictionary<int, List<OverridedHandlers>> mOverrideHandlers;
        private List<KeyValuePair<int, INetworkResponseListener>> _deferredUnregisterLocalHandler;
        private List<KeyValuePair<int, KeyValuePair<INetworkResponseListener, responseResultHandlerDelegate>>> _deferredRegisterLocalHandler;

        /// <summary>
        /// Holds -1 while no local dispatch is running; otherwise it holds the subcommand whose
        /// list is being enumerated.
        /// </summary>
        private int mHandlingSubCommand = -1;

        public AbstractHandler(IMetaNetwork net)
        {
            Network = net;
        }

        protected IMetaNetwork Network { get; private set; }

        public virtual bool Handle(MetaCommand command, byte subCommand, IDataStruct response, int requestId)
        {
            var result = false;
            var handler = GetHandler(subCommand);
            if (handler != null)
            {
                if (Log.IsActive)
                {
                }
                handler(response);
                result = true;
            }

            // Local handlers get Error.Success on this path, and they run even when no subclass
            // handler exists.
            result |= TryProcessLocalHandlers(subCommand, Error.Success, response);
            return result;
        }

        public virtual bool HandleFail(MetaCommand command, byte subCommand, Error code, IDataStruct response, int requestId)
        {
            bool result = false;
            var handler = GetFailHandler(subCommand);
            if (handler != null)
            {
                if (Log.IsActive)
                {
                    // Fail responses are logged as warnings only when a subclass fail handler
                    // exists and logging is active.
                    Log.w("Handle: {0}.{1}.{2}, result - {3}", command, MetaNetwork.GetSubCommandName(command, subCommand), requestId, code);
                }
                handler(code, response);
                result = true;
            }
            result |= TryProcessLocalHandlers(subCommand, code, response);
            return result;
        }


        protected void RegisterHandler(int subCommand, successHandlerDelegate handler)
        {
            if (handler == null)
            {
                Log.e("{0} handler must be not null", subCommand);
                return;
            }

            if (mSuccessHandlers == null)
            {
                mSuccessHandlers = new Dictionary<int, successHandlerDelegate>();
            }

            // A second registration is rejected with an error log, and the first handler stays.
            if (mSuccessHandlers.ContainsKey(subCommand))
            {
                Log.e("{0} handler already exist", subCommand);
                return;
            }

            mSuccessHandlers.Add(subCommand, handler);
        }

        protected void RegisterFailHandler(int subCommand, failHandlerDelegate handler)
        {
            if (handler == null)
            {
                Log.e("{0} fail handler must be not null", subCommand);
                return;
            }

            if (mFailHandlers == null)
            {
                mFailHandlers = new Dictionary<int, failHandlerDelegate>();
            }

            if (mFailHandlers.ContainsKey(subCommand))
            {
                Log.e("{0} fail handler already exist", subCommand);
                return;
            }

            mFailHandlers.Add(subCommand, handler);
        }

        protected class OverridedHandlers
        {
            public INetworkResponseListener owner;
            public responseResultHandlerDelegate handler;

            /// <summary>
            /// handler stays null until Set is called, which RegisterLocalCommandHandler does right
            /// after creating the entry.
            /// </summary>
            public OverridedHandlers(INetworkResponseListener owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Replaces any earlier handler of the same owner; the log names the new handler's
            /// method.
            /// </summary>
            public void Set(responseResultHandlerDelegate handler)
            {
                if (this.handler != null)
                {
                    Log.e("Handler redefinition. Owner: {0}, Handler name: {1}", owner.GetType(), handler.Method.Name);
                }
                this.handler = handler;
            }
        }

        public bool RegisterLocalCommandHandler(int subCommand, INetworkResponseListener owner, responseResultHandlerDelegate handler)
        {
            if (owner == null || handler == null)
            {
                // This is the only path that returns false; a null owner or handler registers
                // nothing.
                Log.e("{0} owner or handler must be not null", subCommand);
                return false;
            }

            if (mOverrideHandlers == null)
            {
                mOverrideHandlers = new Dictionary<int, List<OverridedHandlers>>();
            }

            // Adding to the list now would change it during enumeration in
            // TryProcessLocalHandlers, which makes List throw. The call still returns true, though
            // the handler only takes effect after the current dispatch.
            if (mHandlingSubCommand >= 0 && mHandlingSubCommand == subCommand)
            {
                DeferredRegisterLocal(subCommand, owner, handler);
                return true;
            }
            List<OverridedHandlers> list;
            if (!mOverrideHandlers.TryGetValue(subCommand, out list))
            {
                list = new List<OverridedHandlers>();
                mOverrideHandlers.Add(subCommand, list);
            }

            OverridedHandlers ownerHandler = null;
            foreach (var h in list)
            {
                // Owners are compared by reference, so the same owner registering again replaces
                // its handler instead of adding a second entry.
                if (h.owner == owner)
                {
                    ownerHandler = h;
                    break;
                }
            }
            if (ownerHandler == null)
            {
                ownerHandler = new OverridedHandlers(owner);
                list.Add(ownerHandler);
            }
            ownerHandler.Set(handler);

            return true;
        }

        /// <summary>
        /// A null owner matches any owner, and subCommand 0 matches every subcommand. At most one
        /// matching entry is removed per subcommand, and emptied lists stay in the dictionary.
        /// </summary>
        public void RemoveLocalCommandHandler(INetworkResponseListener owner = null, int subCommand = 0)
        {
            if (mOverrideHandlers == null)
            {
                return;
            }

            foreach (var i in mOverrideHandlers)
            {
                if (subCommand == 0 || subCommand == i.Key)
                {
                    foreach (var j in i.Value)
                    {
                        if (owner == null || j.owner == owner)
                        {
                            // Uses > 0 while register uses >= 0.
                            if (mHandlingSubCommand > 0 && i.Key == mHandlingSubCommand)
                            {
                                DeferredUnregisterLocal(owner, i.Key);
                                break;
                            }
                            // Breaking right after Remove stops the enumeration over i.Value from
                            // continuing on a changed list.
                            i.Value.Remove(j);
                            break;
                        }
                    }
                }
            }
        }

        bool TryProcessLocalHandlers(int subCommand, Error code, IDataStruct response)
        {
            var result = false;
            if (mOverrideHandlers == null)
            {
                return result;
            }

            List<OverridedHandlers> list = null;
            mOverrideHandlers.TryGetValue(subCommand, out list);

            if (list == null)
            {
                return result;
            }
            // Set before the loop so that handlers registering or unregistering for this same
            // subcommand get deferred.
            mHandlingSubCommand = subCommand;

            foreach (var item in list)
            {
                if (item.handler != null)
                {
                    item.handler(code, response);
                    result = true;
                }
            }

            mHandlingSubCommand = -1;
            // Removals run before additions, so a handler that removes itself and registers again
            // during dispatch ends up registered. Example: during dispatch of 7, owner X calls
            // RemoveLocalCommandHandler(X, 7) and then RegisterLocalCommandHandler(7, X, h2). Both
            // are deferred, X's entry is removed here, and X then ends with h2.
            ProcessDeferredUnregisterLocal();
            ProcessDeferredRegisterLocal();

            return result;
        }

        void ProcessDeferredUnregisterLocal()
        {
            if (mOverrideHandlers == null || mOverrideHandlers.Count == 0 ||
                _deferredUnregisterLocalHandler == null || _deferredUnregisterLocalHandler.Count == 0)
            {
                return;
            }

            // Each pending pair removes the first entry whose owner matches, where a null owner
            // matches the first entry of any owner. The subcommand's list is dropped once it is
            // empty.
            for (int i = 0; i < _deferredUnregisterLocalHandler.Count; i++)
            {
                var cmd = _deferredUnregisterLocalHandler[i].Key;
                List<OverridedHandlers> list = null;
                mOverrideHandlers.TryGetValue(cmd, out list);

                if (list != null)
                {
                    foreach (var item in list)
                    {
                        var owner = _deferredUnregisterLocalHandler[i].Value;
                        if (owner == null || item.owner == owner)
                        {
                            list.Remove(item);
                            break;
                        }
                    }

                    // Unlike the immediate removal path, the deferred one deletes emptied lists.
                    if (list.Count == 0)
                    {
                        mOverrideHandlers.Remove(cmd);
                    }
                }
            }

            _deferredUnregisterLocalHandler.Clear();
        }

        void DeferredRegisterLocal(int subCommand, INetworkResponseListener owner, responseResultHandlerDelegate handler)
        {
            if (_deferredRegisterLocalHandler == null)
            {
                _deferredRegisterLocalHandler = new List<KeyValuePair<int, KeyValuePair<INetworkResponseListener, responseResultHandlerDelegate>>>();
            }

            // An identical subcommand, owner and handler is queued only once; delegates compare
            // equal when they have the same target and method. Different handlers from one owner
            // are all queued and applied in order, so the last one wins.
            foreach (var item in _deferredRegisterLocalHandler)
            {
                if (item.Key == subCommand)
                {
                    if (item.Value.Key == owner)
                    {
                        if (item.Value.Value == handler)
                        {
                            return;
                        }
                    }
                }
            }

            _deferredRegisterLocalHandler.Add(new KeyValuePair<int, KeyValuePair<INetworkResponseListener, responseResultHandlerDelegate>>(subCommand,
                new KeyValuePair<INetworkResponseListener, responseResultHandlerDelegate>(owner, handler)));
        }

        void DeferredUnregisterLocal(INetworkResponseListener owner, int subCommand)
        {
            if (_deferredUnregisterLocalHandler == null)
            {
                _deferredUnregisterLocalHandler = new List<KeyValuePair<int, INetworkResponseListener>>();
            }

            // A pair that is already pending is not queued twice.
            foreach (var item in _deferredUnregisterLocalHandler)
            {
                if (item.Key == subCommand && item.Value == owner)
                {
                    return;
                }
            }

            _deferredUnregisterLocalHandler.Add(new KeyValuePair<int, INetworkResponseListener>(subCommand, owner));
        }

        void ProcessDeferredRegisterLocal()
        {
            if (_deferredRegisterLocalHandler == null || _deferredRegisterLocalHandler.Count == 0)
            {
                return;
            }

            foreach (var item in _deferredRegisterLocalHandler)
            {
                // mHandlingSubCommand is back at -1 here, so each call registers directly instead
                // of deferring again.
                RegisterLocalCommandHandler(item.Key, item.Value.Key, item.Value.Value);
            }

            _deferredRegisterLocalHandler.Clear();
        }

        /// <summary>
        /// Returns null when no success handler dictionary exists yet or the subcommand has no
        /// entry.
        /// </summary>
        successHandlerDelegate GetHandler(int subCommand)
        {
            successHandlerDelegate handler = null;
            if (mSuccessHandlers != null && mSuccessHandlers.TryGetValue(subCommand, out handler))
            {
                if (handler == null)
                {
                }
            }

            return handler;
        }

        failHandlerDelegate GetFailHandler(int subCommand)
        {
            failHandlerDelegate handler = null;

            if (mFailHandlers != null && mFailHandlers.TryGetValue(subCommand, out handler))
            {
                if (handler == null)
                {

                }
            }

            return handler;
        }

        /// <summary>
        /// Does nothing here; a subclass can override it.
        /// </summary>
        public virtual void Stop()
        {
        }

        /// <summary>
        /// Success handlers get only the response, while fail and local handlers also get the
        /// result code.
        /// </summary>
        public delegate void successHandlerDelegate(IDataStruct response);

        public delegate void failHandlerDelegate(Error code, IDataStruct response);

        public delegate void responseResultHandlerDelegate(Error code, IDataStruct response);

    }

}
