/*
 * Condition subclass holding one int; it inherits immediate matching on activation.
 */
using TASystem;

public class CheckFirstCondition : TACondition
{
    public int checkFirstCondition;
}
