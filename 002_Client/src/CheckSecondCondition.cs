/*
 * Condition subclass holding a string and a log severity value.
 */
using TASystem;

public class CheckSecondCondition : TACondition
{
    public string checkSecond;
    public Log.Severity checkEnum;
}
