/*
 * A handler told the new value of something that changed (a setting, a typed command, a camera).
 */
public delegate void ValueChangedDelegate<T>(T value);
