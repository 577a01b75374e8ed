/*
 * Pairs an event category with an integer priority; the one-argument constructor sets the priority
 * to 1, and the other takes it as given.
 */
using UnityEngine;

public class EventPriority
{
    
    public EventCategoryName eventCategory;
    public int priorityValue;
    public EventPriority(EventCategoryName _name)
    {
        this.eventCategory = _name;
        this.priorityValue = 1;
    }

    public EventPriority(EventCategoryName _name, int _priority)
    {
        this.eventCategory = _name;
        this.priorityValue = _priority;
    }
}
