/*
 * Stores a string name paired with a long number, both set through the constructor.
 */
using UnityEngine;

public class BetLog{
    public long number;
    public string name = string.Empty;
    public BetLog(string _name, long _number)
    {
        name = _name;
        number = _number;
    }
}
