/*
 * A finite state machine over an enum of states: each state is an object registered for its value
 * (AddState); SwitchState leaves the current state (Exit) and enters the next (Enter), or, asked
 * for the state it is in without force, only re-initialises it (ReInit). A state may switch the
 * machine again from Enter. Execute runs the current state. BaseState is a state working on a
 * context object of its owner (the button, the core loop, the player's micro AI).
 */
using System.Collections.Generic;

public class FiniteStateMachine<TState>
{
    public interface IState
    {
        FiniteStateMachine<TState> StateMachine { get; set; }
        void Enter();
        void Exit();
        void Execute(float deltaTime);
        void ReInit();
    }

    private readonly Dictionary<TState, IState> mStates = new Dictionary<TState, IState>();

    /// <summary>
    /// The state being run; null before the first switch and after a switch to an unregistered
    /// state.
    /// </summary>
    protected IState _currentState;

    public FiniteStateMachine()
    {
    }

    public TState CurrentStateType { get; private set; }

    public TState PreviousStateType { get; private set; }

    public void AddState(TState stateType, IState state)
    {
        state.StateMachine = this;
        mStates[stateType] = state;
    }

    /// <summary>
    /// Enters the state the machine starts in.
    /// </summary>
    public void SetStartState(TState stateType)
    {
        SwitchState(stateType, true);
    }

    public virtual void SwitchState(TState nextStateType, bool force = false)
    {
        if (!force && _currentState != null && EqualityComparer<TState>.Default.Equals(CurrentStateType, nextStateType))
        {
            _currentState.ReInit();
            return;
        }

        var previous = _currentState;
        _currentState = null;
        PreviousStateType = CurrentStateType;
        if (previous != null)
            previous.Exit();

        IState next;
        mStates.TryGetValue(nextStateType, out next);
        CurrentStateType = nextStateType;
        _currentState = next;
        if (next == null)
        {
            Log.w("{0}: no state {1}", GetType().Name, nextStateType);
            return;
        }

        next.Enter();
    }

    public void Execute(float deltaTime)
    {
        if (_currentState != null)
            _currentState.Execute(deltaTime);
    }
}

public abstract class BaseState<TContext, TState> : FiniteStateMachine<TState>.IState
{
    protected TContext _context;

    protected BaseState(TContext context)
    {
        _context = context;
    }

    public FiniteStateMachine<TState> StateMachine { get; set; }

    public virtual void Enter()
    {
    }

    public virtual void Exit()
    {
    }

    public virtual void Execute(float deltaTime)
    {
    }

    /// <summary>
    /// Called when the machine is switched to the state it is already in.
    /// </summary>
    public virtual void ReInit()
    {
    }
}
