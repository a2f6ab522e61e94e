/*
 * Extends the scroll rect with two behaviours. Setting ResetScroll during a drag restarts the drag
 * from the pointer's current position. OnScrollStop fires once the scroll has come to rest after a
 * drag ends. After release, CheckPositionUpdate is scheduled every update and unschedules itself
 * when it fires. A new drag cancels any pending check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Client.Core;

public class ResetableScrollRect : ScrollRect
{
    private Action _onScrollStop = delegate { };

    /// <summary>
    /// The handler is removed before it is added, so subscribing the same handler twice still calls
    /// it once per stop.
    /// </summary>
    public event Action OnScrollStop
    {
        add
        {
            _onScrollStop -= value;
            _onScrollStop += value;
        }
        remove
        {
            _onScrollStop -= value;
        }
    }

    private bool _resetScroll;

    public bool ResetScroll
    {
        get { return _resetScroll; }
        set { _resetScroll = value; }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        _resetScroll = false;

        MonoSingleton<Director>.Instance.Scheduler.Unschedule(CheckPositionUpdate, false);

        base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (_resetScroll)
        {
            // Ending and restarting the drag makes the base class record the current pointer and
            // content positions as the new drag origin.
            OnEndDrag(eventData);
            OnBeginDrag(eventData);

            _resetScroll = false;
        }

        base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        // Unscheduling first keeps only one update check registered.
        MonoSingleton<Director>.Instance.Scheduler.Unschedule(CheckPositionUpdate, false);
        MonoSingleton<Director>.Instance.Scheduler.ScheduleUpdate(CheckPositionUpdate, 0f);
    }

    private void CheckPositionUpdate()
    {
        if (horizontal || vertical)
        {
            // A disabled axis counts as stopped. For example, on a horizontal-only rect,
            // velocity.y is ignored and the event fires when |velocity.x| is at most
            // Mathf.Epsilon.
            if ((!horizontal || Math.Abs(velocity.x) <= Mathf.Epsilon) && (!vertical || Math.Abs(velocity.y) <= Mathf.Epsilon))
            {
                _onScrollStop();
                MonoSingleton<Director>.Instance.Scheduler.Unschedule(CheckPositionUpdate, false);
            }
        }
    }
}
