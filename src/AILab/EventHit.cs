/*
 * Holds an event's ActionType and the short target that Emotion and Voice branch on.
 */
using UnityEngine;

namespace AILab
{
    public class EventHit
    {
        public short target;
        public ActionType type;
        public EventHit(ActionType typ, short t)
        {
            target = t;
            type = typ;
        }
    }
}
