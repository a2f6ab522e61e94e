/*
 * Unity component that exposes a trigger and a nested serializable data object for inspector
 * editing.
 */
using System;
using UnityEngine;
using TASystem;

[Serializable]
public class CheckInternal
{
    /// <summary>
    /// The private string is still stored and shown by Unity because of SerializeField.
    /// </summary>
    [SerializeField]
    private string someString;

    public int someInt;
}

public class CheckSystem : MonoBehaviour
{
    public TATrigger trigger = new TATrigger();

    public CheckInternal check = new CheckInternal();
}
