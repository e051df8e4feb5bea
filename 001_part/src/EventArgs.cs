/*
 * Payload for util callbacks such as button clicks: a util name string and an eEventType.
 */
using System;

public class EventArgs
{
    public String szUtilName;
    public eEventType eEvent;
}
